/*
 * Empty components that mark pages: an event page and a boss details page for each of three
 * events.
 */
using UnityEngine;

namespace prefabs.specialEvents
{
    // The pages that the town's event objects open.
    public class XmasEventPage : MonoBehaviour { }
    public class XmasBossDetailsPage : MonoBehaviour { }
    public class EasterEventPage : MonoBehaviour { }
    public class EasterBossDetailsPage : MonoBehaviour { }
    public class HalloweenEventPage : MonoBehaviour { }
    public class HalloweenBossDetailsPage : MonoBehaviour { }
}
