using scene;
using UnityEngine;

namespace drataVio.map
{
    /// <summary>
    /// The map view: its camera hands it the taps that are no drag.
    /// </summary>
    public class MapController : MonoBehaviour
    {
        public void ProcessTouch(GameObject go)
        {
            var happening = go.transform.GetComponentInParent<HappeningRegionController>();
            if (happening)
            {
                happening.HandleClick();
            }
        }
    }
}
