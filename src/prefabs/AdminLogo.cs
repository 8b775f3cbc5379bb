/*
 * Empty MonoBehaviour component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace prefabs
{
    public class AdminLogo : MonoBehaviour
    {
    }
}
