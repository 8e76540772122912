/*
 * Routes queued and passive actions into an ActionCmdQueue tied to the host character instead of
 * straight into the base queue. Each Update first calls Process. Process lets the queue work
 * against this controller, clears the queue's input, and runs imp.Execute when imp holds commands,
 * all before the base update.
 */
namespace PelnoTra
{
    public class QActionCmdController : PelroTo.ActionCmdController
    {
        protected Character m_host;
        protected ActionCmdQueue m_handler;

        public QActionCmdController(Character host)
        {
            m_host = host;
            m_handler = new ActionCmdQueue(host);
        }

        public Character host
        { get { return m_host; } }

        public override bool IsActionExecuting()
        {
            // m_imp.TrimHead() runs before the base check. The controller counts as busy while the
            // base reports execution or m_handler still holds commands.
            m_imp.TrimHead();
            return base.IsActionExecuting() || m_handler.Count > 0;
        }

        public override int GetActionNum()
        {
            return m_imp.GetCmdNum() + m_handler.Count;
        }

        public override bool QueuePassiveAction(PelroTo.ActionCmd act)
        {
            m_handler.QueuePassiveAction(act);
            return true;
        }

        /// <summary>
        /// Sends the command to the base queue and bypasses m_handler, unlike QueueAction below.
        /// </summary>
        public bool QueueActionImmediately(PelroTo.ActionCmd act)
        {
            return base.QueueAction(act);
        }

        public override bool QueueAction(PelroTo.ActionCmd act)
        {
            // Always returns true; the command is held in m_handler rather than the base queue.
            m_handler.QueueAction(act);
            return true;
        }

        protected virtual void OnProcess(float dt)
        {
            m_handler.Process(this, dt);
        }

        public override bool StopAction()
        {
            return base.StopAction();
        }

        public void Clear()
        {
            base.Clear();
            m_handler.ClearInput();
        }

        public void Process(float dt)
        {
            if (imp != null)
            {
                OnProcess(dt);
                m_handler.ClearInput();
                if (imp.Count > 0)
                {
                    imp.Execute();
                }
            }
        }

        public override bool Update(float deltaTime)
        {
            Process(deltaTime);
            return base.Update(deltaTime);
        }
    }
}
