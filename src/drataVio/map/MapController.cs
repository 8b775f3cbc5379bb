using UnityEngine;

namespace drataVio.map
{
    /// <summary>
    /// The map view: shown, it moves its camera to the default state; its camera hands it the
    /// taps that are no drag.
    /// </summary>
    public class MapController : MonoBehaviour
    {
        public MapCameraController cameraController;

        private void OnEnable()
        {
            cameraController.SetState(MapCameraController.STATE_DEFAULT);
        }

        public void ProcessTouch(GameObject go)
        {
            var happening = go.transform.GetComponentInParent<HappeningRegionController>();
            if (happening)
            {
                happening.HandleClick();
            }
        }
    }
}
