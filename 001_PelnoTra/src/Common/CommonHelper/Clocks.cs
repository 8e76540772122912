/*
 * Clocks is a reusable timer with two modes: TimesUp adds up deltas passed in by the caller, while
 * OverTime compares Time.time against the moment SetAlarm ran. Both fire the later delegate when
 * they trip and stop after the first trip when ringOnce is set, and SetAlarm invokes the pre
 * delegate. A separate pair of methods keeps an average FPS.
 */
using UnityEngine;
using Common;

namespace Common.CommonHelper
{
    public class Clocks
    {
        const float _fpsCounterInterval = 0.3f;

        private float m_lifeTime;
        private float m_startTime;
        private float m_elapsedTime;
        private float m_lastInterval;
        private bool m_ringOnce = false;
        private bool m_switch = true;
        private bool m_alarm = false;
        System.Action myPreDelegate;
        System.Action myLaterDelegate;


        public Clocks(float lifeTime, bool ringOnce = false, System.Action preDelegate = null, System.Action laterDelegate = null)
        {
            this.m_lifeTime = lifeTime;
            this.m_ringOnce = ringOnce;
            m_startTime = Time.time;
            myPreDelegate = preDelegate;
            myLaterDelegate = laterDelegate;
        }

        // initial time remaining to alarm
        public float lifeTime
        {
            get { return m_lifeTime; }
        }

        //Time used after last alarm.
        public float Interval
        {
            get { return (Time.time - m_startTime); }
        }

        public float lastInterval
        {
            get { return m_lastInterval; }
        }

        /// <summary>
        /// Works without SetAlarm because the switch starts true. Example: with lifeTime 1 and 2.5
        /// accumulated, lastInterval becomes 2.5 and the remainder is 2.5 - floor(2.5) * 1 = 0.5.
        /// </summary>
        public bool TimesUp( float deltaTime )
        {
            if (this.m_switch)
            {
                m_elapsedTime += deltaTime;

                if (m_elapsedTime > this.m_lifeTime)
                {
                    m_lastInterval = this.m_elapsedTime;
                    this.m_elapsedTime -= Mathf.Floor(this.m_elapsedTime / this.m_lifeTime) * this.m_lifeTime;

                    if (this.m_ringOnce)
                    {
                        this.m_switch = false;
                    }
                    if (myLaterDelegate != null)
                        myLaterDelegate();
                    return true;
                }
                else
                    return false;

            }
            else
                return false;

		}

        public void SetAlarm()
        {
            m_startTime = Time.time;
            m_switch = true;
            m_alarm = true;
            this.m_elapsedTime = 0f;
            if (myPreDelegate != null)
                myPreDelegate();

        }
        public void StopAlarm()
        {
            m_alarm = false;
            m_switch = false;
        }
        public void SetToEnd()
        {
            StopAlarm();
            if (myLaterDelegate != null)
                myLaterDelegate();
        }

        /// <summary>
        /// If it's time up, return true;
        /// </summary>
        /// <returns></returns>
        public bool OverTime()
        {
            // Needs SetAlarm first, since the alarm flag starts false. The start time is not moved
            // when it fires, so without ringOnce it returns true on every later call.
            bool retValue = false;
            if (m_alarm && m_switch)
            {
                float current = Time.time - m_startTime;
                if (current > m_lifeTime)
                {
                    m_lastInterval = current;
                    if (this.m_ringOnce)
                    {
                        this.m_switch = false;
                    }
                    if (myLaterDelegate != null)
                        myLaterDelegate();
                    retValue = true;
                }

            }
            return retValue;
        }

        /// <summary>
        /// Overwrites the time that TimesUp has accumulated, which is 0 by default.
        /// </summary>
        public void ReCount(float  setTime=0)
        {
            m_elapsedTime = setTime;
        }


        private float m_fpsTotalElapsedTime;
        private int m_frames;
        public float fps;
        public void StartCountFPS()
        {
            m_frames = 0;
            m_fpsTotalElapsedTime = 0;
        }
        /// <summary>
        /// Average over all frames since StartCountFPS: 30 frames over 0.6 s gives 50.
        /// </summary>
        public void UpdateFPS(float deltaTime)
        {
            m_frames++;
            m_fpsTotalElapsedTime += deltaTime;
            fps = m_frames / m_fpsTotalElapsedTime;
        }
    }
}
