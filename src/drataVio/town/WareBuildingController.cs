/*
 * Shows a ware building's icon once its stored wares exceed 1% of the town's maximum production of
 * its resource. The icon is rotated to suit the building and colored by the town's stock of that
 * resource against its maximum.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;

namespace drataVio.town
{
    public class WareBuildingController : BuildingController
    {
        public WaresIcon waresIcon;

        public void AdjustWaresIcon(string buildingType)
        {
            var building = Models.town.buildings[buildingType];
            var resourceType = building.GetCon().resource;
            double maxProduction = Models.town.maxProduction[resourceType];
            // For example, with a maximum production of 500, the icon appears once the building
            // holds more than 5.
            waresIcon.SetActive(building.wares > 0.01 * maxProduction);
            waresIcon.transform.localScale = Vector3.one;
            waresIcon.AdjustRotation(building);
            waresIcon.AdjustColor(Models.town.wares[resourceType], Models.town.maxWares[resourceType]);
        }
    }
}
