using battle;

namespace prefabs.specialEvents
{
    /// <summary>
    /// The battles against an event's boss, fought in the event's own scenery.
    /// </summary>
    public class SpecialEventBattleController : ABattleController
    {
    }
}
