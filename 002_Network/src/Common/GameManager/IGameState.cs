/*
 * Base class for one game state with empty hooks the scene calls: Enter, Suspend, Resume and Leave
 * on stack changes, the transition hooks each frame until they return true, and OnUpdate each
 * frame while Running, where returning false starts the state's exit.
 */
namespace Common.GameManager
{
    public class IGameState
    {
        #region Constructor
        public IGameState()
        {
        }
        #endregion

        #region GameState_API
        public virtual void LoadState() { }
        public virtual void ReleaseState() { }
		public virtual void Enter(StateCue cue) { }
		public virtual void Suspend(StateCue cue) { }
		public virtual void Resume(StateCue cue) { }
		public virtual void Leave(StateCue cue) { }
        public virtual bool OnUpdate(float deltaTime) { return true; }
        public virtual bool OnRender() { return true; }
        public virtual bool OnProcessTransitionIn(float dt) { return true; }
        public virtual bool OnProcessTransitionOut(float dt) { return true; }
        #endregion
    }
}
