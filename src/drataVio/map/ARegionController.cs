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

    /// <summary>
    /// The coloured area of a region.
    /// </summary>
    public class RegionController : MonoBehaviour
    {
        public Color color { get; private set; }

        public void SetColor(Color color)
        {
            this.color = color;
        }
    }
}
