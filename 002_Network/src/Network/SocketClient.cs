/*
 * Runs one TCP client connection, with connecting and receiving done on a background thread
 * started for each connect attempt while the frame loop polls for results. Received bytes go
 * through a MessageFrame, and each complete MessageData is queued in the receive queue; each
 * status change is queued in the status queue. Both queues and the session counter are guarded by
 * m_lock and emptied by TryReceive and TryTakeStatus. The session number ties each thread to the
 * connect that started it, so after Close or a newer AsyncConnect an old thread stops queueing and
 * leaves the shared state alone. Send writes on the caller's thread under its own lock.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace Network
{
    /// <summary>
    /// One TCP connection. Connecting and receiving run on a background thread; whole frames and
    /// status changes wait in queues until the frame loop takes them (Networker.Update), so
    /// handlers and status callbacks run on the main thread.
    /// </summary>
    public class SocketClient
    {
        public enum Status
        {
            Disconnected,
            Connecting,
            Connected,
        }

        public delegate void NetStatusChanged(Status state);

        private readonly object m_lock = new object();
        private readonly object m_sendLock = new object();
        /// <summary>
        /// Null until the current session's connect finishes; Close, or the receive thread as it
        /// ends, sets it back to null.
        /// </summary>
        private Socket m_socket;
        private volatile Status m_status = Status.Disconnected;
        // Each connect and each close starts a new session; a thread of an older one reports nothing.
        private int m_session = 0;
        /// <summary>
        /// Both queues are plain Queue&lt;T&gt;, so every access goes through m_lock: the
        /// background thread fills them and the poller empties them.
        /// </summary>
        private Queue<MessageData> m_recvQueue = new Queue<MessageData>();
        private Queue<Status> m_statusQueue = new Queue<Status>();

        public Status status
        {
            get { return m_status; }
        }

        public IntPtr handle
        {
            get
            {
                // Read once into a local so the null test and the Handle call see the same socket
                // even if Close or the background thread changes the field in between.
                Socket socket = m_socket;
                return socket != null ? socket.Handle : IntPtr.Zero;
            }
        }

        /// <summary>
        /// Closes any connection and starts connecting to host:port; timeoutMS below 0 waits as
        /// long as the system does.
        /// </summary>
        public void AsyncConnect(string host, int port, int timeoutMS)
        {
            // Closing first, without notify, bumps the session, so a thread still working for an
            // earlier connect finds its session stale and stops without reporting.
            Close(false);
            int session;
            lock (m_lock)
            {
                // The thread captures this session number; Connecting is queued so the poller sees
                // the attempt start.
                session = ++m_session;
                SetStatus(Status.Connecting);
            }
            Thread thread = new Thread(() => Run(host, port, timeoutMS, session));
            thread.IsBackground = true;
            thread.Name = "SocketClient";
            thread.Start();
        }

        private void Run(string host, int port, int timeoutMS, int session)
        {
            Socket socket = null;
            try
            {
                socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
                socket.NoDelay = true;
                IAsyncResult ar = socket.BeginConnect(host, port, null, null);
                // A negative timeout maps to Timeout.Infinite; otherwise e.g. 5000 waits five
                // seconds, and on expiry the throw lands in the catch below, which logs and ends
                // as Disconnected.
                if (!ar.AsyncWaitHandle.WaitOne(timeoutMS < 0 ? Timeout.Infinite : timeoutMS))
                {
                    throw new TimeoutException("connect to " + host + ":" + port + " timed out");
                }
                socket.EndConnect(ar);

                lock (m_lock)
                {
                    // Close or a newer connect ran while this one was connecting; the socket was
                    // never published, so it is closed here and nothing is reported.
                    if (session != m_session)
                    {
                        socket.Close();
                        return;
                    }
                    m_socket = socket;
                    SetStatus(Status.Connected);
                }

                MessageFrame frame = new MessageFrame();
                byte[] buffer = new byte[8192];
                int count;
                // Receive returns 0 when the peer closes the stream normally, which ends the loop;
                // a reset, or Close shutting the socket, throws instead.
                while ((count = socket.Receive(buffer)) > 0)
                {
                    // TCP delivers arbitrary chunks, so bytes gather in the frame until Next can
                    // cut whole messages; one chunk may yield none, one or several.
                    frame.Append(buffer, 0, count);
                    MessageData msg;
                    while ((msg = frame.Next()) != null)
                    {
                        lock (m_lock)
                        {
                            // A stale session drops the message; the Close that changed the
                            // session already took this socket from m_socket and closed it.
                            if (session != m_session)
                            {
                                return;
                            }
                            m_recvQueue.Enqueue(msg);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors from a superseded session are expected, because its socket was closed
                // under it, so only the current session logs.
                if (session == m_session)
                {
                    Common.ULogFile.sharedInstance.LogEx("SocketClient", "{0}:{1} {2}", host, port, e.Message);
                }
            }

            lock (m_lock)
            {
                // Only the current session clears the shared socket and reports Disconnected; the
                // socket is closed either way below.
                if (session == m_session)
                {
                    m_socket = null;
                    SetStatus(Status.Disconnected);
                }
            }
            if (socket != null)
            {
                socket.Close();
            }
        }

        /// <summary>
        /// Must be called with m_lock held, since it writes the status queue that the poller reads.
        /// </summary>
        private void SetStatus(Status s)
        {
            m_status = s;
            m_statusQueue.Enqueue(s);
        }

        /// <summary>
        /// Closes the connection; with notify the change to Disconnected is reported like any
        /// other, without it only status shows it.
        /// </summary>
        public void Close(bool notify)
        {
            Socket socket;
            lock (m_lock)
            {
                ++m_session;
                socket = m_socket;
                m_socket = null;
                // Closing an already disconnected client changes only the session and queues
                // nothing.
                if (m_status != Status.Disconnected)
                {
                    m_status = Status.Disconnected;
                    if (notify)
                    {
                        m_statusQueue.Enqueue(Status.Disconnected);
                    }
                }
            }
            if (socket != null)
            {
                try
                {
                    // Shutdown throws SocketException on a socket that is no longer connected;
                    // that is ignored so the Close still happens, and closing makes a blocked
                    // Receive on the background thread throw, which ends that thread.
                    socket.Shutdown(SocketShutdown.Both);
                }
                catch (SocketException)
                {
                }
                socket.Close();
            }
        }

        public bool Send(byte[] buffer, int offset, int count)
        {
            Socket socket = m_socket;
            if (socket == null)
            {
                return false;
            }
            try
            {
                lock (m_sendLock)
                {
                    // Socket.Send may accept fewer bytes than asked, so this loops until count
                    // reaches 0; m_sendLock stops two callers' bytes from interleaving on the
                    // stream.
                    while (count > 0)
                    {
                        int sent = socket.Send(buffer, offset, count, SocketFlags.None);
                        offset += sent;
                        count -= sent;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Any failure, including a socket that Close disposed after it was read above, is
                // logged and reported as false.
                Common.ULogFile.sharedInstance.LogEx("SocketClient", "send: {0}", e.Message);
                return false;
            }
        }

        public bool TryReceive(out MessageData msg)
        {
            lock (m_lock)
            {
                msg = m_recvQueue.Count > 0 ? m_recvQueue.Dequeue() : null;
            }
            return msg != null;
        }

        public bool TryTakeStatus(out Status s)
        {
            lock (m_lock)
            {
                bool any = m_statusQueue.Count > 0;
                // With nothing queued, s still receives the current status but the result is
                // false, so a caller can read the state without consuming a change.
                s = any ? m_statusQueue.Dequeue() : m_status;
                return any;
            }
        }

        public void ClearRecvQueue()
        {
            lock (m_lock)
            {
                // Drops frames received but not yet taken; the connection and the status queue are
                // left as they are.
                m_recvQueue.Clear();
            }
        }
    }
}
