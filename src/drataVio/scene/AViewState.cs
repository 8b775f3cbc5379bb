using scene;

namespace drataVio.scene
{
    public interface IViewState
    {
        void Leave(IViewState target);
    }

    /// <summary>
    /// A state of a view: where its camera goes and what entering and leaving it does.
    /// </summary>
    public abstract class AViewState : IViewState
    {
        protected readonly AView view;
        public readonly CameraState cameraState;

        protected AViewState(AView view, CameraState cameraState)
        {
            this.view = view;
            this.cameraState = cameraState;
        }

        public AView GetView()
        {
            return view;
        }

        public void Enter(IViewState origin)
        {
            DoEnter(origin);
        }

        public void Leave(IViewState target)
        {
            DoLeave(target);
        }

        protected abstract void DoEnter(IViewState origin);

        protected abstract void DoLeave(IViewState target);
    }
}
