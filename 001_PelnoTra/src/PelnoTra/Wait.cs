/*
 * Holding state that makes sure the idle loop is playing and stays in place, since CheckTransImp
 * returns its own id.
 */
using PelroTo;
using Common;



namespace PelnoTra
{
    public class Wait : EntityFState
    {
        protected const string AnimName_Idle = "idle";

        public Wait()
            : base(EntityState.Wait)
        {
        }

        protected override bool OnEnable()
        {
            string s = bww.animation.GetCurrentPlayingAnimation();
            // The clip is only started when something else is playing, so a running idle loop is
            // not restarted.
            if (s != AnimName_Idle)
            {
                bww.Play(AnimName_Idle, UnityEngine.WrapMode.Loop);
            }
            return true;
        }
        protected override void OnDisable()
        {
        }
        protected override bool OnInit(object param)
        {

            return base.OnInit(param);
        }
        protected override void OnDestroy()
        {
        }

        protected override uint CheckTransImp(float _dt)
        {
            return this.m_id;
        }
    }
}
