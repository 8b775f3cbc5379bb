using drataVio.town;
using prefabs.specialEvents;

namespace drataVio.scene
{
    /// <summary>
    /// The scene's controllers, set by App.
    /// </summary>
    public static class Controllers
    {
        public static TownController town;
        public static SpecialEvents specialEvents;
    }
}
