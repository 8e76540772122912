namespace Common.GameManager
{
    /// <summary>
    /// Runs one game scene at a time. LaunchGameScene only books the next scene; Update switches
    /// to it (the old scene exits, the new one enters) once the new scene's OnProcessTransition
    /// agrees, and then ticks the current scene.
    /// </summary>
    public class IGameSceneManager
    {
        private IGameScene m_currentScene = null;
        private IGameScene m_pendingScene = null;

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// The current scene exits; a booked one is dropped.
        /// </summary>
        public virtual void Uninitialize()
        {
            if (m_currentScene != null)
            {
                m_currentScene._Exit_Internal();
                m_currentScene = null;
            }
            m_pendingScene = null;
        }

        public bool LaunchGameScene(IGameScene scene)
        {
            if (scene == null)
            {
                return false;
            }
            m_pendingScene = scene;
            return true;
        }

        /// <summary>
        /// The scene being ticked; null before the first switch.
        /// </summary>
        public IGameScene GetCurrentTickScene()
        {
            return m_currentScene;
        }

        public virtual bool Update(float deltaTime)
        {
            if (m_pendingScene != null && m_pendingScene.OnProcessTransition())
            {
                IGameScene next = m_pendingScene;
                m_pendingScene = null;
                if (m_currentScene != null && m_currentScene != next)
                {
                    m_currentScene._Exit_Internal();
                }
                m_currentScene = next;
                m_currentScene._Enter_Internal();
            }
            if (m_currentScene == null)
            {
                return false;
            }
            m_currentScene._Update_Internal(deltaTime);
            return true;
        }
    }
}
