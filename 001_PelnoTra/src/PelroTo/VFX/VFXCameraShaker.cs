/*
 * Shakes a transform by adding the summed offsets of all active shake tasks to a captured rest
 * position on each LateUpdate. AddTask registers a ShakeTask, and when it is the only one in the
 * list it captures the transform's local pose as the rest pose. Each task samples its curve by
 * elapsed time and moves along the up or right direction held by the shaker, or along a random
 * direction. LateUpdate drops finished tasks and restores the pose once none remain, and Finish
 * ends a task early by jumping its time to the end.
 */
namespace PelroTo.VFX
{
    using System.Collections.Generic;
    using UnityEngine;

    public class VFXCameraShaker: MonoBehaviour
    {
        #region Private Variables

        const float DefaultShakeTime = 0.2f;
        const float DefaultShakePower = 1f;

        public Type m_defaultShakeType;

        /// <summary>
        /// Default curve runs 0, 1, 0, -1, 0 over one unit of curve time, which is one full swing
        /// each way.
        /// </summary>
        public AnimationCurve m_defaultShakeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f), new Keyframe(0.5f, 0f), new Keyframe(0.75f, -1f), new Keyframe(1f, 0f));
        public float m_defaultShakeTime = 0.2f;

        public float m_power = 1f;

        Transform m_transform;

        Vector3 m_worldToLocalDirUp = Vector3.up;
        Vector3 m_worldToLocalDirRight = Vector3.right;

        Vector3 m_oriLocalPosition = Vector3.zero;
        Vector3 m_oriLocalScale = Vector3.one;
        Quaternion m_oriLocalRotation = Quaternion.identity;

        List<ShakeTask> m_shakeTaskList;

        #endregion

        #region Public Fields

        /// <summary>
        /// Vertical and Default share the value 0, so they hit the same case in the task's switch;
        /// Punch has no case there and yields a zero offset.
        /// </summary>
        public enum Type
        {
            Vertical = 0,
            Default = 0,
            Horizontal = 1,
            Random = 2,
            Punch = 3,
        }

        public static bool Enabled = true;

        #endregion

        #region Properties

        AnimationCurve defaultShakeCurve
        {
            get
            {
                return this.m_defaultShakeCurve;
            }
        }

        /// <summary>
        /// Curve duration is read from the last keyframe, so keys ending at 1 give 1; an empty
        /// curve falls back to defaultShakeTime.
        /// </summary>
        float defaultCurveTime
        {
            get
            {
                return this.m_defaultShakeCurve.length <= 0? this.defaultShakeTime: this.m_defaultShakeCurve.keys[this.m_defaultShakeCurve.length-1].time;
            }
        }
        /// <summary>
        /// A negative stored time is overwritten with 0.2, so the repair stays in the serialized
        /// field.
        /// </summary>
        float defaultShakeTime
        {
            get
            {
                if(this.m_defaultShakeTime < 0f)
                {
                    this.m_defaultShakeTime = DefaultShakeTime;
                }
                return this.m_defaultShakeTime;
            }
        }
        /// <summary>
        /// A negative stored power is overwritten with 1 in the field itself.
        /// </summary>
        float defaultShakePower
        {
            get
            {
                if(this.m_power < 0f)
                {
                    this.m_power = 1f;
                }
                return this.m_power;
            }
        }

        /// <summary>
        /// Direction for vertical shakes, given in the space localPosition uses; it is refreshed
        /// only in Reset.
        /// </summary>
        public Vector3 localUp
        {
            get
            {
                return m_worldToLocalDirUp;
            }
        }

        public Vector3 localRight
        {
            get
            {
                return m_worldToLocalDirRight;
            }
        }

        /// <summary>
        /// Created on first use; LateUpdate reads the backing field directly and skips work while
        /// it is still null.
        /// </summary>
        List<ShakeTask> shakeTaskList
        {
            get
            {
                if(this.m_shakeTaskList == null)
                {
                    this.m_shakeTaskList = new List<ShakeTask>();
                }
                return this.m_shakeTaskList;
            }
        }

        #endregion

        #region MonoBehaviour

        void Awake()
        {
            this.m_transform = this.transform;
        }

        /// <summary>
        /// Zeroing the local pose first makes this transform's worldToLocalMatrix equal its
        /// parent's, so world up and right come out in the space of localPosition. This overwrites
        /// the current pose, so the caller must restore it afterwards, as OnFinish does.
        /// </summary>
        void Reset()
        {
            this.m_transform.localPosition = Vector3.zero;
            this.m_transform.localRotation = Quaternion.identity;
            this.m_transform.localScale = Vector3.one;
            var matrix = this.transform.worldToLocalMatrix;
            this.m_worldToLocalDirUp = matrix.MultiplyVector(Vector3.up);
            this.m_worldToLocalDirRight = matrix.MultiplyVector(Vector3.right);
        }

        /// <summary>
        /// Runs only when the task count goes from zero to one, so overlapping shakes share one
        /// rest pose.
        /// </summary>
        void OnStart()
        {
            this.m_oriLocalPosition = this.m_transform.localPosition;
            this.m_oriLocalRotation = this.m_transform.localRotation;
            this.m_oriLocalScale = this.m_transform.localScale;
        }

        /// <summary>
        /// Reset refreshes the directions but clobbers the pose, so the pose captured in OnStart is
        /// written back after it.
        /// </summary>
        void OnFinish()
        {
            this.Reset();
            this.m_transform.localPosition = this.m_oriLocalPosition;
            this.m_transform.localRotation = this.m_oriLocalRotation;
            this.m_transform.localScale = this.m_oriLocalScale;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Only the type comes from the caller; time, curve, curve time and power come from the
        /// shared game config.
        /// </summary>
        int AddSimple(Type type)
        {
            var config = Common.UniSingleton<UGameConfig>.Instance;
            var task = new ShakeTask(this);
            task.totalTime = this.m_defaultShakeTime;
            task.type = type;
            task.time = 0f;
            task.totalTime = config.m_cameraShakeTime;
            task.curve = config.m_cameraShakeCurve;
            task.curveTime = config.m_cameraShakeCurveTime;
            task.power = config.m_cameraShakePower;
            return AddTask(task);
        }

        /// <summary>
        /// Ends the first unfinished task with this id by setting its time to totalTime, so the
        /// next LateUpdate drops it; returns false when no live task has that id.
        /// </summary>
        public bool Finish(int id)
        {
            for(int i = 0; i < this.shakeTaskList.Count; i++)
            {
                var item = this.shakeTaskList[i];
                if(id == item.instId && !item.HasFinished())
                {
                    item.time = item.totalTime;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// GenId assigns an id only once per task, so adding the same task again returns the same
        /// id.
        /// </summary>
        public int AddTask(ShakeTask task)
        {
            var id = task.GenId();
            this.shakeTaskList.Add(task);
            if(this.shakeTaskList.Count == 1)
            {
                this.OnStart();
            }
            return id;
        }

        #endregion

        #region Private Methods

        void LateUpdate()
        {
            var deltaTime = Time.smoothDeltaTime;
            if(this.m_shakeTaskList != null && this.m_shakeTaskList.Count > 0)
            {
                // count marks the live region at the front of the list. For [A finished, B, C], C
                // is copied into slot 0, count becomes 2 and i steps back to re-check slot 0, so C
                // and B are updated and the stale tail slot is removed below.
                int count = this.m_shakeTaskList.Count;
                Vector3 pos = Vector3.zero;
                for(int i = 0; i < count; i++)
                {
                    var item = this.m_shakeTaskList[i];
                    if(item.HasFinished())
                    {
                        int last = count - 1;
                        if(i != last)
                        {
                            this.m_shakeTaskList[i] = this.m_shakeTaskList[last];
                        }
                        --count;
                        --i;
                        continue;
                    }
                    Vector3 tmp;
                    item.Update(deltaTime, out tmp);
                    pos += tmp;
                }
                // Offsets are summed, so overlapping tasks stack on the rest pose instead of
                // replacing each other.
                this.m_transform.localPosition = m_oriLocalPosition + pos;

                int finishedCount = this.m_shakeTaskList.Count - count;
                if(finishedCount > 0)
                {
                    this.m_shakeTaskList.RemoveRange(count, finishedCount);
                }

                // Once the last task is gone the transform is put back to the captured rest pose.
                if(this.m_shakeTaskList.Count == 0)
                {
                    this.OnFinish();
                }
            }
        }

        public class ShakeTask 
        {
            /// <summary>
            /// Supplies localUp and localRight at update time.
            /// </summary>
            protected VFXCameraShaker parent;
            internal Type type;
            internal AnimationCurve curve;
            internal float curveTime; //曲线的最大时间
            internal float totalTime; //整个特效的时间
            internal float power = 1f; //震动强度变化系数
            internal float time;
            internal int instId;

            static int _instIdGen;

            public ShakeTask(VFXCameraShaker t)
            {
                this.parent = t;
            }

            /// <summary>
            /// Maps progress to curve time. With time 0.1, totalTime 0.2 and curveTime 1, the curve
            /// is sampled at 0.5 and the value times power becomes the offset length. Time advances
            /// only after sampling, so the first frame reads the curve start.
            /// </summary>
            public void Update(float dt, out Vector3 pos)
            {
                var tmp = Mathf.Clamp(this.time / this.totalTime, 0.0f, 1.0f) * this.curveTime;
                var power = this.curve.Evaluate(tmp) * this.power;
                switch(this.type)
                {
                    case Type.Horizontal:
                        pos = power * this.parent.localRight;
                        break;
                    case Type.Default:
                        pos = power * this.parent.localUp;
                        break;
                    case Type.Random:
                        pos = power * Random.onUnitSphere;
                        break;
                    default:
                        pos = Vector3.zero;
                        break;
                }
                time += dt;
            }

            /// <summary>
            /// A task whose totalTime is 0 or less is finished at once, so LateUpdate removes it
            /// before it is ever updated.
            /// </summary>
            public bool HasFinished()
            {
                return this.time >= this.totalTime;
            }

            /// <summary>
            /// Zero means the task has no id yet. The static counter is shared by all shakers and
            /// the first id it hands out is 1.
            /// </summary>
            public int GenId()
            {
                if(this.instId == 0)
                {
                    this.instId = ++_instIdGen;
                }
                return this.instId;
            }
        }

        #endregion
    }
}
