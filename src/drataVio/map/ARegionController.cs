using UnityEngine;

namespace drataVio.map
{
    /// <summary>
    /// A region of the map whose area takes the colour of its state.
    /// </summary>
    public abstract class ARegionController : MonoBehaviour
    {
        public RegionController region;
    }
}
