/*
 * Pet states for the entity state machine: death, mounting, movement and sleeping. When the pet is
 * asleep, Dead and Sleep both play the pet's death effect from its database row and then run a
 * countdown in CheckTransImp; afterwards Dead deletes the pet and Sleep hides its body. Mount and
 * Sleep are entered only while the pet's isSleep flag is set. They stay put by returning their own
 * id and leave once SetOutCondition is called, returning 1; their OnDisable shows the body again
 * and emits the matching exit signal. Move scales the run animation to the pet's movement speed.
 */
using System.Collections.Generic;
using UnityEngine;
using PelroTo.VFX;
using PelroTo;
using Database;

namespace PelnoTra.PetFSM
{
    public class Dead : PelnoTra.Dead
    {
        const string AnimationName = "dead";

        const float ms_dropDownSpeed = 0.5f;

        private const float m_sleepTimeVFXTime = 1.0f;

        static float ms_waitingTime = 1;

        Pet m_hostPet;

        /// <summary>
        /// Time since the dying effect began counting; it is reset in OnDisable, not on enter.
        /// </summary>
        float m_elapsedTime = 0;

        //睡眠死亡gameobject特效隐藏时间
        private float m_sleepTimeVFXTimeMark;

        /// <summary>
        /// Caches the host pet and rearms the one-second sleep countdown on each entry; a sleeping
        /// pet shows the death effect at once instead of sinking.
        /// </summary>
        protected override bool OnEnter()
        {
            var ret = base.OnEnter();

            this.m_hostPet = bww as Pet;
            m_sleepTimeVFXTimeMark = m_sleepTimeVFXTime;
            if (this.m_hostPet != null && this.m_hostPet.isSleep)
            {
                PlaySleepVfx();
            }

            return ret;
        }

        protected override bool OnUpdate(float dt)
        {
            var ret = base.OnUpdate(dt);

            if (this.m_hostPet != null && !this.m_hostPet.isSleep)
            {
                PlayDyingEffect(dt);
            }
            return ret;
        }

        protected override void OnDisable()
        {
            m_elapsedTime = 0;
            base.OnDisable();
        }

        /// <summary>
        /// A sleeping pet stays in this state (own id) while the countdown runs, and PostDelete is
        /// called on every check once the countdown reaches zero. With 0.25 s frames the mark goes
        /// 1.0, 0.75, 0.5, 0.25, 0, and the fifth check deletes. Awake pets use the base
        /// transition.
        /// </summary>
        protected override uint CheckTransImp(float _dt)
        {
            if (this.m_hostPet != null && this.m_hostPet.isSleep)
            {
                //睡眠死亡离场
                if (m_sleepTimeVFXTimeMark <= 0)
                {
                    PostDelete();
                }
                else
                    m_sleepTimeVFXTimeMark -= _dt;

                return m_id;
            }

            return base.CheckTransImp(_dt);
        }

        #region VFX

        /// <summary>
        /// 播放睡眠死亡表象
        /// </summary>
        protected void PlaySleepVfx()
        {
            if (m_hostPet != null)
            {
                string effectPath = null;

                List<string> slotIds = new List<string>();
                List<uint> vfxInstanceIds = new List<uint>();
                // The effect is destroyed after one second and starts after a one-second delay;
                // without a database row the path stays null and the slot list stays empty.
                float timeoutDestroyVFX = 1.00f;
                float delayTime = 1.00f;

                var ruleData = Database.Pet.Get(m_hostPet.id);

                if (ruleData != null)
                {
                    effectPath = ruleData.PetDeathEffect;
                    slotIds.Add(ruleData.DeathSfxSlots);
                }

                VFXHelper.PlayEntitySlotsVFX(m_hostPet, effectPath, slotIds, ref vfxInstanceIds, true, null, timeoutDestroyVFX, delayTime);
            }
        }

        /// <summary>
        /// The body waits one second, then moves down 0.5 units per second of frame time; with a
        /// 0.1 s frame that is 0.05 units per frame.
        /// </summary>
        private void PlayDyingEffect(float deltaTime)
        {
            if (this.m_hostPet != null && this.m_hostPet.transform != null)
            {
                m_elapsedTime += deltaTime;
                if (m_elapsedTime > ms_waitingTime)
                {
                    this.m_hostPet.transform.position += Vector3.down * deltaTime * ms_dropDownSpeed;
                }
            }
        }
        #endregion
    }

    public class Mount : EntityFState
    {
        Pet m_hostPet;
        bool outToMoutState = false;

        public Mount()
            : base(EntityState.Mount)
        { }

        public void SetOutCondition()
        {
            outToMoutState = true;
        }

        /// <summary>
        /// Entry is refused unless the pet is asleep. On success the body object is hidden, the out
        /// flag is cleared and the enter signal is emitted.
        /// </summary>
        protected override bool OnEnable()
        {
            this.m_hostPet = bww as Pet;
            if (this.m_hostPet != null && this.m_hostPet.isSleep)
            {
                HandleBodyForMount(true);
                outToMoutState = false;

                Game.Sig.pet.emit_EnterMountState(m_hostPet);
                return true;
            }
            return false;
        }

        /// <summary>
        /// True hides the body and false shows it; dead pets and pets without a transform are left
        /// as they are.
        /// </summary>
        protected void HandleBodyForMount(bool isMounted)
        {
            if (m_hostPet != null && m_hostPet.transform != null && !m_hostPet.IsDead())
                bww.transform.gameObject.SetActive(!isMounted);
        }

        protected override void OnDisable()
        {
            outToMoutState = false;

            this.HandleBodyForMount(false);

            Game.Sig.pet.emit_ExitMountState(m_hostPet);
        }

        /// <summary>
        /// After SetOutCondition the body is shown again and 1 is returned instead of this state's
        /// id.
        /// </summary>
        protected override uint CheckTransImp(float _dt)
        {
            if (outToMoutState)
            {
                this.HandleBodyForMount(false);
                return 1;
            }
            else
                return m_id;
        }
    }

    public class Move : PelnoTra.Move
    {
        const float KMountAnimtionSpeed = 7.0f;

        Pet m_host = null;

        protected override bool OnEnable()
        {
            m_host = character as Pet;

            return base.OnEnable();
        }

        protected override void OnSyncMoveSpeedAnim()
        {
            Character host = this.character;

            if (host != null)
            {
                if (m_host != null && host.props != null)
                    this.m_runSpeed = host.props.GetBattleProp(AllBattleProp.Movespeed);
                // Animation speed is move speed divided by 7, then scaled by the character's
                // move-animation factor: a move speed of 14 gives 2 before scaling. m_runSpeed is
                // refreshed from the battle props only for pets.
                float speed = this.m_runSpeed / KMountAnimtionSpeed;
                if (m_host.animation != null)
                    m_host.animation.SetCurrentSpeed(speed * character.GetCurrentMoveAnimSpeedScale());
            }
        }
    }

    public class Sleep : EntityFState
    {
        //睡眠死亡gameobject特效隐藏时间
        const float m_sleepTimeVFXTime = 1.2f;

        /// <summary>
        /// Countdown before the body is hidden; it is rearmed to 1.2 s on each entry.
        /// </summary>
        private float m_sleepTimeVFXTimeMark;

        Pet m_hostPet;

        bool outToSleepState = false;

        public Sleep()
            : base(EntityState.Sleep)
        { }

        public void SetOutCondition()
        {
            outToSleepState = true;
        }

        /// <summary>
        /// Entry needs the pet to be asleep. It resets the countdown, clears the out flag, emits
        /// the enter signal and plays the death effect.
        /// </summary>
        protected override bool OnEnable()
        {
            this.m_hostPet = bww as Pet;

            if (m_hostPet.isSleep)
            {
                m_sleepTimeVFXTimeMark = m_sleepTimeVFXTime;
                outToSleepState = false;

                Game.Sig.pet.emit_EnterSleepState(m_hostPet);
                PlaySleepVfx();
                return true;
            }
            return false;
        }

        #region Enter

        protected void PlaySleepVfx()
        {
            string effectPath = null;

            List<string> slotIds = new List<string>();
            List<uint> vfxInstanceIds = new List<uint>();
            float timeoutDestroyVFX = 1.00f;
            float delayTime = 1.00f;

            var ruleData = Database.Pet.Get(m_hostPet.id);

            if (ruleData != null)
            {
                effectPath = ruleData.PetDeathEffect;
                slotIds.Add(ruleData.DeathSfxSlots);
            }

            VFXHelper.PlayEntitySlotsVFX(m_hostPet, effectPath, slotIds, ref vfxInstanceIds, true, null, timeoutDestroyVFX, delayTime);
        }

        protected void HandleTransIntoSleep()
        {
            HandleTransVisual(false);
        }

        #endregion

        #region Exit

        /// <summary>
        /// Leaving sleep restores the body, plays the appear effect and increments the life index,
        /// but only for a live pet with a transform.
        /// </summary>
        protected void HandleTransOutSleep()
        {
            if (m_hostPet != null && m_hostPet.transform != null && !m_hostPet.IsDead())
            {
                HandleTransVisual(true);
                m_hostPet.PlayAppearVFX();
                m_hostPet.IncreaseLifeIndex();
            }
        }

        void HandleTransVisual(bool isVisual)
        {
            if (m_hostPet != null && m_hostPet.transform != null && !m_hostPet.IsDead())
                m_hostPet.transform.gameObject.SetActive(isVisual);
        }

        #endregion

        protected override void OnDisable()
        {
            m_sleepTimeVFXTimeMark = 0;

            HandleTransOutSleep();

            Game.Sig.pet.emit_ExitSleepState(m_hostPet);
        }

        /// <summary>
        /// The out flag takes priority over the countdown. While the pet is asleep the mark drops
        /// by each frame's time; once it reaches zero, the body is hidden on every later check, 1.2
        /// s after entry.
        /// </summary>
        protected override uint CheckTransImp(float _dt)
        {
            if (this.outToSleepState)
            {
                return 1;
            }

            if (this.m_hostPet.isSleep)
            {
                if (m_sleepTimeVFXTimeMark <= 0)
                {
                    HandleTransIntoSleep();
                }
                else
                    m_sleepTimeVFXTimeMark -= _dt;
            }
            return m_id;
        }
    }
}
