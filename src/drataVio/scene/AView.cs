using scene;
using UnityEngine;

namespace drataVio.scene
{
    /// <summary>
    /// A view of the scene (the town) with its camera; its states go through Transitions.
    /// </summary>
    public abstract class AView : MonoBehaviour
    {
        protected void Awake()
        {
            DoInit();
        }

        protected abstract void DoInit();

        public abstract ACameraController GetCamera();
    }
}
