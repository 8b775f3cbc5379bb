/*
 * Shows a transport building's ware icon while the transport for its ware type is unloading,
 * colored by the town's stock of that ware relative to its maximum. A null transport hides the
 * icon.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;

namespace drataVio.town
{
    public class TransportBuildingController : BuildingController
    {
        public WaresIcon waresIcon;
        
        public void AdjustTransportIcon(Map.Transport transport)
        {
            if (transport == null)
            {
                waresIcon.SetActive(false);
                return;
            }
            var wareType = transport.wareType;
            waresIcon.SetActive(transport.IsUnloading());
            waresIcon.transform.localScale = Vector3.one;
            // The ware type must be a key in both wares and maxWares, or these lookups throw.
            waresIcon.AdjustColor(Models.town.wares[wareType], Models.town.maxWares[wareType]);
        }
    }
}
