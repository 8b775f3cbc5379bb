using UnityEngine;

/// <summary>
/// In the global namespace so that every file sees it, whatever it imports.
/// </summary>
public static class ComponentExtensions
{
    public static void SetActive(this Component component, bool active = true)
    {
        component.gameObject.SetActive(active);
    }
}
