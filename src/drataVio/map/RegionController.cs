/*
 * Holds the fixed colour palette of the map, a set of region display presets that each carry one
 * colour, and a component that stores the colour last given to a region. In the code here,
 * SetColor only records its value in the color property.
 */
using drataVio.models;
using drataVio.models.types;
using prefabs;
using UnityEngine;

namespace drataVio.map
{
    /// <summary>
    /// Every entry is opaque (alpha 255), and Color32 converts to Color by dividing each channel by
    /// 255. Some entries share values: conqueredRegion, userRegion, conqueredSector and
    /// conqueredByGroup are identical, and happeningActive matches conqueredByOpponent.
    /// </summary>
    public static class MapColors
    {
        public static readonly Color defaultRegion 			= new Color32(  255, 	255, 	255, 	255);
        public static readonly Color conqueredRegion 		= new Color32(   50, 	170, 	242, 	255);
        public static readonly Color outpostRegion 			= new Color32(  242, 	226, 	213, 	255);
        public static readonly Color conqueredOutpostRegion = new Color32(   20, 	100, 	150, 	255);
        public static readonly Color currentRegion 			= new Color32(  120, 	220, 	100, 	255);
        public static readonly Color userRegion 			= new Color32(   50, 	170, 	242, 	255);
        
        public static readonly Color groupWarRegion 		= new Color32(  200, 	155, 	 84, 	255);
        
        public static readonly Color freeSector 			= new Color32(  157, 	157, 	157, 	255);
        public static readonly Color battledSector 			= new Color32(   52, 	229, 	126, 	255);
        public static readonly Color conqueredSector 		= new Color32(   50, 	170, 	242, 	255);
        public static readonly Color conqueredByMe 			= new Color32(   98, 	211, 	255, 	255);
        public static readonly Color conqueredByGroup 		= new Color32(   50, 	170, 	242, 	255);
        public static readonly Color conqueredByOpponent 	= new Color32(  195, 	 95, 	 95, 	255);
        
        public static readonly Color happeningDefault 		= new Color32(  152, 	124, 	124, 	255);
        public static readonly Color happeningWarmup 		= new Color32(  164, 	136, 	  0, 	255);
        public static readonly Color happeningActive  		= new Color32(  195, 	 95, 	 95, 	255);
        public static readonly Color happeningCooldown     	= new Color32(   45, 	 45, 	 45, 	255);
        
        public static readonly Color challengeDefault  	= new Color32(  255, 	255, 	255, 	255);
        public static readonly Color challengeActive   	= new Color32(  227, 	148, 	148, 	255);
    }

    /// <summary>
    /// color has a private setter, so only the initializers of the presets here can set it.
    /// </summary>
    public sealed class RegionDisplayMode
    {
        public static readonly RegionDisplayMode DEFAULT = new RegionDisplayMode
        {
            color = MapColors.defaultRegion,
        };

        public static readonly RegionDisplayMode CONQUERED = new RegionDisplayMode
        {
            color = MapColors.conqueredRegion,
        };

        public static readonly RegionDisplayMode CONQUERED_OUTPOST = new RegionDisplayMode
        {
            color = MapColors.conqueredOutpostRegion,
        };

        public static readonly RegionDisplayMode OUTPOST = new RegionDisplayMode
        {
            color = MapColors.outpostRegion,
        };
        
        public static readonly RegionDisplayMode CURRENT = new RegionDisplayMode
        {
            color = MapColors.currentRegion,
        };
        
        public Color color { get; private set; }
    }

    /// <summary>
    /// The coloured area of a region.
    /// </summary>
    public class RegionController : MonoBehaviour
    {
        public Color color { get; private set; }

        /// <summary>
        /// Overwrites the stored colour with no check, so calling it again with the same value
        /// changes nothing.
        /// </summary>
        public void SetColor(Color color)
        {
            this.color = color;
        }
    }
}
