/*
 * Keeps the server connection alive with two kinds of beat. An acknowledged beat is sent from
 * Update and then held until the server's ack gives the delay before the next one; the ack also
 * returns a version that the next beat echoes back. A plain beat is sent every 10 seconds by
 * Update, or by a background thread while the application is paused. Round trips of acknowledged
 * beats go into a static queue that latency averages. Initialize must run first, so that acks are
 * handled and pause changes reach this instance.
 */
using System;
using System.Threading;
using UnityEngine;
using Common;
using Common.Collections.Generic;
using Network.Messages;

namespace Network
{
    public class Heartbeater
    {
        /// <summary>
        /// Tick in milliseconds after which Update sends the next plain beat. It is set at
        /// construction, so the first plain beat goes out about 10 seconds later.
        /// </summary>
        private int m_nextHeartTimeMS = Utils.GetSystemTicksMS();
        private const int Interval = 10 * 1000;
        private bool m_heartbeatAble = true;
        private uint m_heartbeatVersion = 0;
        /// <summary>
        /// Realtime second at which the next acknowledged beat is due. Starting at 0 makes the
        /// first Update send one at once.
        /// </summary>
        private float m_nextTimeInterval = 0.0f;
        private float m_nativeSyncTimer = 0.0f;
        private int m_lastBeatTicksMS = 0;
        private bool m_heartBackGroundRun = false;
        private Thread heartThread;

        private static Heartbeater m_heartbeat = null;
        private static readonly DateTime TimeBegin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Holds the last completed round trips, at most four, because the fifth ack drops the
        /// oldest record first. The queue is static, so latency can read it without an instance.
        /// </summary>
        private static Queue<BeatTimePair> m_beatRecords = new Queue<BeatTimePair>();
        /// <summary>
        /// Beat still waiting for its ack; a begin of -1 means no beat is outstanding.
        /// </summary>
        private BeatTimePair m_curBeat = new BeatTimePair() { begin = -1, end = -1 };

        /// <summary>
        /// Average round trip in whole milliseconds, or 0 when nothing is recorded. A record whose
        /// end is before its begin adds nothing to the total but still counts in the divisor.
        /// Example: trips of 40, 60 and 50 ms give 150 / 3 = 50.
        /// </summary>
        public static int latency
        {
            get
            {
                if ( m_beatRecords.Count > 0 )
                {
                    var itor = m_beatRecords.Begin();
                    int totalMS = 0;
                    int count = 0;
                    while ( itor )
                    {
                        int dMS = itor.Value.end - itor.Value.begin;
                        if ( dMS >= 0 )
                        {
                            totalMS += dMS;
                        }
                        count++;
                        itor.Next();
                    }
                    return totalMS / count;
                }
                return 0;
            }
        }                        

        public bool Initialize(bool sharedState = true)
        {
            m_heartbeat = this;
            m_heartbeatAble = true;
            m_lastBeatTicksMS = Utils.GetSystemTicksMS();
            Networker.Instance.Register(MessageType.GS2U_HeartBeatAck, OnGS2U_HeartBeatAck);
            return true;
        }

        public void Uninitialize()
        {
            m_heartbeat = null;
            m_heartbeatAble = false;
            Networker.Instance.UnRegister(MessageType.GS2U_HeartBeatAck, OnGS2U_HeartBeatAck);
            ChangeHeartThread(false);
        }

        public void Update()
        {
            if (!m_heartbeatAble)
            {
                return;
            }

            int curTick = Utils.GetSystemTicksMS();

            if (UnityEngine.Time.realtimeSinceStartup >= m_nextTimeInterval)
            {
                // Parks the timer until an ack sets the next due time, so only one acknowledged
                // beat is in flight at a time.
                m_nextTimeInterval = float.MaxValue;
                // Time since the previous acknowledged beat, used only for logging; 12500 ms is
                // shown as 12.50s.
                int dt = curTick - m_lastBeatTicksMS;
                m_lastBeatTicksMS = curTick;

                U2GS_HeartBeat msgHeartBeat = new U2GS_HeartBeat();
                msgHeartBeat.m_time = (uint)GameTime.GetCurTime;
                msgHeartBeat.m_version = m_heartbeatVersion;
                Networker.Instance.SendMessage(msgHeartBeat);
                m_curBeat.begin = curTick;

                LogTimeDetail( string.Format( "U2GS_HeartBeat <DeltaTime : {0:0.00}s>", dt / 1000f ) );
                Game.Sig.Net.emit_HeartBeatSent();
            }
            
            if (curTick > m_nextHeartTimeMS)
            {
                m_nextHeartTimeMS = curTick + Interval;
                SendHeartMsg();
            }
        }

        /// <summary>
        /// Passing true starts the background sender if none is running. Passing false clears the
        /// flag and drops the reference. The old thread notices either change only after its
        /// current 10-second sleep, and the Thread.CurrentThread check stops it even if a new
        /// thread was started in the meantime.
        /// </summary>
        private void ChangeHeartThread(bool isPause)
        {
            if ( isPause )
            {
                if ( heartThread == null )
                {
                    m_heartBackGroundRun = true;
                    heartThread = new Thread( SyncNativeTimer );
                    heartThread.Name = "Heart Thread";
                    heartThread.Start();
                }
            }
            else if ( heartThread != null )
            {
                m_heartBackGroundRun = false;
                heartThread = null;
            }
        }

        private void SendHeartMsg()
        {
            var hbMsg = new U2GS_HeartBeatReal();
            hbMsg.m_time = (uint)GameTime.GetCurTime;
            Networker.Instance.SendMessageSync( hbMsg );
        }

        private void SyncNativeTimer()
        {
            while ( m_heartBackGroundRun && heartThread == Thread.CurrentThread )
            {
                SendHeartMsg();
                Thread.Sleep( Interval );
            }
        }

        private void LogTimeDetail( string title = null )
        {
            // This log is quick usefull for analysis problem caused by HeartBeat;
            if ( Networker.Instance.logMessageEnable )
            {
                // Logs the server time, read as seconds since the Unix epoch, beside the local
                // clock, and only when message logging is enabled.
                Common.ULogFile.sharedInstance.LogEx( "HeartBeater", "{0}: TimeFromServer:{1}, Now: {2}",
                                                    title ?? "?",
                                                    TimeBegin.AddSeconds( GameTime.GetCurTime ).ToString( "yyyy-MM-dd HH:mm:ss" ),
                                                    DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss" ) );
            }
        }

        /// <summary>
        /// Records the round trip only when a beat is outstanding, so an unsolicited ack adds no
        /// record. Passing the struct to Enqueue copies it, so resetting m_curBeat afterwards
        /// leaves the stored record intact.
        /// </summary>
        private void OnGS2U_HeartBeatAck( BaseMessage msg )
        {
            var ack = msg as GS2U_HeartBeatAck;
            if ( ack != null )
            {
                if ( m_curBeat.begin != -1 )
                {
                    m_curBeat.end = Utils.GetSystemTicksMS();
                    if ( m_beatRecords.Count > 3 )
                    {
                        m_beatRecords.Dequeue();
                    }
                    m_beatRecords.Enqueue( m_curBeat );

                    m_curBeat.begin = -1;
                    m_curBeat.end = -1;
                }

                m_heartbeatVersion = ack.m_version;
                // ack.m_time is taken as the number of seconds to wait before the next
                // acknowledged beat; this restarts the sending that Update parked.
                m_nextTimeInterval = UnityEngine.Time.realtimeSinceStartup + ack.m_time;
                LogTimeDetail("GS2U_HeartBeatAck");
                Game.Sig.Net.emit_HeartBeatReceived();
            }
        }
            
        /// <summary>
        /// Static entry point for pause changes. It does nothing before Initialize has run or after
        /// Uninitialize.
        /// </summary>
        public static void ChangeApplicationPause(bool isPause)
        {
            if (m_heartbeat != null)
                m_heartbeat.ChangeHeartThread(isPause);
        }
 
        private struct BeatTimePair
        {
            public int begin;
            public int end;
        }
    }
}
