using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// Window with one building's build row: level, gauge, costs and its upgrade button.
    /// </summary>
    public class BuildingUpgradePage : MonoBehaviour
    {
        public Text titleText;
        public BuildItem item;

        public void SetType(string type)
        {
            item.DeInit();
            var model = Models.town.buildings[type];
            titleText.text = model.GetName();
            item.Init(model);
        }

        private void OnDisable()
        {
            item.DeInit();
        }
    }
}
