/*
 * Empty component that marks a page object and has no fields or behaviour.
 */
using UnityEngine;

namespace prefabs
{
    public class HappeningWarmupPage : MonoBehaviour
    {
    }
}
