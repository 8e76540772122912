/*
 * Lightweight death state: on entry it plays a fixed effect at the origin slot, then after
 * DeleteObjectDelay seconds tears the entity down. Teardown stops all effects, removes the entity
 * from the scene's turn-based controller if there is one, and uninitializes it. The countdown runs
 * in CheckTransImp, which keeps returning its own id. OnDisable triggers the teardown too, and
 * m_emitDelete limits it to once per entry.
 */
using PelroTo;
using PelroTo.VFX;
using Common;
using System.Collections.Generic;
//原位播放完vfx后，播销毁动画
namespace PelnoTra
{
    public class SimpleDead : EntityFState
    {
        private const float DeleteObjectDelay = 0.8f;        
		private const string vfxPath = "eternal/ef_chuansong03";
		private const string slotName = "p_m_origin";

        private bool																m_emitDelete;
        private float																m_deleteDelay = DeleteObjectDelay;

        public SimpleDead()
            : base(EntityState.SimpleDead)
        {
            
        }       

        protected override bool OnEnable()
        {
            m_deleteDelay = SimpleDead.DeleteObjectDelay;
            m_emitDelete = false;

            if (bww == null || 
                bww.animation == null || 
                bww.scene == null)
            {
                // Without an animation component or a scene, the state refuses to enable and no
                // effect is played.
                return false;
            }

			PlayDeadVfx();
            return true;
        }
		protected void PlayDeadVfx()
		{
			if (bww != null && !string.IsNullOrEmpty(vfxPath)) 
			{
				// A single slot is passed, so the effect plays once at the entity's origin slot.
				List<string> slots = new List<string>();
				slots.Add(slotName);
				List<uint> outslotsVfxids = new List<uint>();
				float startRate = 1f;
				float playSpeed = 1f;
				VFXHelper.PlayEntitySlotsVFX(bww, vfxPath, slots, ref outslotsVfxids,true,null, startRate, playSpeed);
			}
		}

        protected override void OnDisable()
        {        	
            PostDelete();
        }
        protected override bool OnInit(object param)
        {
 	        return base.OnInit(param);
        }

        protected override uint CheckTransImp(float _dt)
        {
			// The delay is decremented on each check and teardown fires on the first check after
			// it reaches zero; with dt 0.25 the value goes 0.8, 0.55, 0.3, 0.05, -0.2, so teardown
			// happens on the fifth check.
			if (m_deleteDelay <= 0) 
			{
				PostDelete();
			}
			else
			{
				m_deleteDelay -= _dt;
			} 
			return m_id;
        }

        protected void PostDelete()
        {
            if (!m_emitDelete)
            {
                m_emitDelete = true;

                if (bww != null && bww.vfxPlayer != null)
                {
                    bww.vfxPlayer.StopAll();
                }

                Character c = bww as Character;   
                if (c != null)
                {
                    if (c.scene != null)
                    {
                        TurnBasedMultiplayerController turnbasedMultiController = c.scene.turnbasedMultiController;   //回合场景
                        if (turnbasedMultiController != null)
                            turnbasedMultiController.RemoveActor(bww.code);
                    }
                }

                // Uninitialize runs last, after effects are stopped and the turn-based controller
                // has dropped the entity.
                bww.Uninitialize();
            }
        }        
    }
}
