using drataVio.scene;

namespace scene.transitions
{
    public static class Transitions
    {
        public static IViewState current { get; internal set; }

        /// <summary>
        /// Leaves the current state, moves the view's camera to the new state's camera state and
        /// enters the new state.
        /// </summary>
        public static void PanTo(AViewState state)
        {
            var origin = current;
            Leave(state);
            current = state;
            state.GetView().GetCamera().SetState(state.cameraState);
            state.Enter(origin);
        }

        /// <summary>
        /// Leaves the current state for a view that has none (the map).
        /// </summary>
        public static void Leave(IViewState target = null)
        {
            if (current != null)
            {
                current.Leave(target);
            }
            current = null;
        }
    }
}
