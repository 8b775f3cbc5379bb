using drataVio.models;
using UnityEngine;

namespace prefabs.specialEvents
{
    /// <summary>
    /// The town's scenery for the Halloween, Christmas and Easter events, shown while the user
    /// takes part in the event.
    /// </summary>
    public class SpecialEvents : MonoBehaviour
    {
        public SpecialEvent halloween;
        public SpecialEvent xmas;
        public SpecialEvent easter;

        private void Start()
        {
            Refresh();
        }

        public void Refresh()
        {
            halloween.SetVisible(Models.user.halloweenEvent != null);
            xmas.SetVisible(Models.user.xmasEvent != null);
            easter.SetVisible(Models.user.easterEvent != null);
        }
    }
}
