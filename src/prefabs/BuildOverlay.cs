using UnityEngine;

namespace prefabs
{
    /// <summary>
    /// The build overlay; its children hold the BuildPageItems rows and the decoration page.
    /// </summary>
    public class BuildOverlay : MonoBehaviour
    {
        public void SlideOut()
        {
            gameObject.SetActive(false);
        }
    }
}
