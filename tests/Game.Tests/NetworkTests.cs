/*
 * Drives the Networker singleton against a loopback socket whose server end the test itself holds.
 * Each test starts a TcpListener and lets Networker connect to it. It then writes framed messages
 * into the accepted socket and reads Networker's output back through a shared MessageFrame.
 * Networker only does work inside Update, so Pump keeps calling it until a condition holds or five
 * seconds pass. Handlers are bound through a NetMessageReg in a using block, so they are unbound
 * before the last assertions run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Network;
using Network.Messages;
using Xunit;

namespace Game.Tests
{
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// Created only by Connect, so Dispose stops it only when a test got that far.
        /// </summary>
        private TcpListener m_listener;
        /// <summary>
        /// The accepted server side of the connection; its Available count tells how many bytes
        /// Networker has written that the test has not yet read.
        /// </summary>
        private TcpClient m_server;
        private NetworkStream m_stream;
        /// <summary>
        /// Keeps bytes read from m_stream across Receive calls, so a frame split over reads, or a
        /// second frame read along with the first, waits for the next call.
        /// </summary>
        private MessageFrame m_frame = new MessageFrame();

        public NetworkTests()
        {
            // xUnit builds a new instance for each test, so each test gets its own Initialize,
            // paired with the Uninitialize in Dispose.
            Networker.Instance.Initialize();
        }

        /// <summary>
        /// Uninitialize runs first; the server socket and the listener are closed only if Connect
        /// created them.
        /// </summary>
        public void Dispose()
        {
            Networker.Instance.Uninitialize();
            if (m_server != null)
            {
                m_server.Close();
            }
            if (m_listener != null)
            {
                m_listener.Stop();
            }
        }

        /// <summary>
        /// Calls Update with zero elapsed time every 5 ms until done returns true or five seconds
        /// pass, then asserts done once more, so a timeout fails the test instead of returning
        /// quietly.
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(5);
            while (!done() && DateTime.UtcNow < end)
            {
                Networker.Instance.Update(0f);
                Thread.Sleep(5);
            }
            Assert.True(done());
        }

        private void Connect()
        {
            // Port 0 lets the OS pick a free port, which is read back from LocalEndpoint before
            // Networker is told where to connect.
            m_listener = new TcpListener(IPAddress.Loopback, 0);
            m_listener.Start();
            Networker.Instance.m_ip = "127.0.0.1";
            Networker.Instance.m_port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            Networker.Instance.AsyncConnect();
            // Blocks until Networker's asynchronous connect reaches the listener; isConnected may
            // only change during a later Update, hence the Pump.
            m_server = m_listener.AcceptTcpClient();
            m_stream = m_server.GetStream();
            Pump(() => Networker.Instance.isConnected);
        }

        private MessageData Receive()
        {
            MessageData msg = null;
            byte[] buffer = new byte[1024];
            // Each poll drains every byte ready on the socket into m_frame, then takes a complete
            // frame if there is one; the ?? keeps a frame already taken from being replaced on a
            // later poll.
            Pump(() =>
            {
                while (m_stream.DataAvailable)
                {
                    int count = m_stream.Read(buffer, 0, buffer.Length);
                    m_frame.Append(buffer, 0, count);
                }
                return (msg = msg ?? m_frame.Next()) != null;
            });
            return msg;
        }

        /// <summary>
        /// Produces only the serialized body; the frame header is added by MessageFrame.Pack in
        /// Send.
        /// </summary>
        private static byte[] Body(BaseMessage msg)
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(ms))
            {
                msg.Serialize(writer);
                writer.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Writes a framed message straight into the socket as the server side; Networker sees it
        /// only on a later Update.
        /// </summary>
        private void Send(ushort id, byte[] body)
        {
            byte[] frame = MessageFrame.Pack(id, body, body.Length);
            m_stream.Write(frame, 0, frame.Length);
        }

        [Fact]
        public void SentMessageReachesServerAndReplyGoesToBoundHandlers()
        {
            Connect();
            Any_ChangeMap bound = null;
            int sentBefore = -1;
            // The handler records how many login bytes the server socket holds at the moment of
            // dispatch; the later check that this is 0 shows the reply was handed out before the
            // kept login was written.
            using (new NetMessageReg(
                NetMessageReg.Bind<Any_ChangeMap>(m => { bound = m; sentBefore = m_server.Available; })))
            {
                // A reply already there is handed out before the Update sends what was kept: an
                // answer to it comes a frame later, when what that frame made has started.
                Any_ChangeMap reply = new Any_ChangeMap();
                reply.m_mapId = 1001;
                reply.m_x = 12.5f;
                reply.m_y = -3f;
                Send((ushort)MessageType.MSG_Any_ChangeMap, Body(reply));
                // The sleep lets the reply reach the client socket before SendMessage takes the
                // login, so the same Update sees both.
                Thread.Sleep(200);
                U2GS_RequestLogin login = new U2GS_RequestLogin();
                login.m_accountID = 42;
                // The non-ASCII character makes the UTF-8 byte count differ from the character
                // count, which the read-back below must handle.
                login.m_key = "key-é";
                login.m_protocolVer = 362;
                Assert.True(Networker.Instance.SendMessage(login));
                Pump(() => bound != null);
                Assert.Equal(0, sentBefore);

                MessageData req = Receive();
                Assert.Equal((ushort)MessageType.MSG_U2GS_RequestLogin, req.id);
                // Fields are read back in the order the login was written: UInt64 account, string
                // key, Int32 protocol version.
                using (BinaryReader reader = new BinaryReader(new MemoryStream(req.data)))
                {
                    Assert.Equal(42UL, MessageSerializer.Read_UInt64(reader));
                    Assert.Equal("key-é", MessageSerializer.Read_String(reader));
                    Assert.Equal(362, MessageSerializer.Read_Int32(reader));
                }
            }

            // Checked after the using block, showing that the object handed to the handler keeps
            // its values after the handler is unbound.
            Assert.Equal(1001u, bound.m_mapId);
            Assert.Equal(12.5f, bound.m_x);
            Assert.Equal(-3f, bound.m_y);
        }

        [Fact]
        public void FrameSplitAcrossReadsAfterAnUnknownIdIsStillDispatched()
        {
            Connect();
            List<uint> maps = new List<uint>();
            using (new NetMessageReg(NetMessageReg.Bind<Any_ChangeMap>(m => maps.Add(m.m_mapId))))
            {
                // ushort.MaxValue serves as an id with no bound handler; its three-byte body has
                // to be skipped by its length without stalling the stream.
                byte[] unknown = MessageFrame.Pack(ushort.MaxValue, new byte[] { 1, 2, 3 }, 3);
                Any_ChangeMap reply = new Any_ChangeMap();
                reply.m_mapId = 7;
                byte[] body = Body(reply);
                byte[] known = MessageFrame.Pack((ushort)MessageType.MSG_Any_ChangeMap, body, body.Length);

                m_stream.Write(unknown, 0, unknown.Length);
                // Only the first four bytes of the known frame follow, so the client holds an
                // incomplete frame through the ten Updates below.
                m_stream.Write(known, 0, 4);
                m_stream.Flush();
                for (int i = 0; i < 10; ++i)
                {
                    Networker.Instance.Update(0f);
                    Thread.Sleep(5);
                }
                // Nothing dispatched yet: neither the unknown frame nor the partial one may reach
                // the handler.
                Assert.Empty(maps);

                // The remaining bytes complete the frame; the final list holding just 7 shows it
                // was dispatched exactly once.
                m_stream.Write(known, 4, known.Length - 4);
                Pump(() => maps.Count > 0);
            }
            Assert.Equal(new List<uint> { 7 }, maps);
        }

        [Fact]
        public void SessionKeyIsAcknowledgedAndThenEncodesBothWays()
        {
            Connect();
            Any_ChangeMap got = null;
            using (new NetMessageReg(NetMessageReg.Bind<Any_ChangeMap>(m => got = m)))
            {
                // GS2U_SessionKey's body: the key as a string, UInt16 length then UTF-8.
                Send((ushort)MessageType.MSG_GS2U_SessionKey, new byte[] { 3, 0, (byte)'k', (byte)'3', (byte)'y' });

                // The ack still goes out under the old (no) key.
                MessageData ack = Receive();
                Assert.Equal((ushort)MessageType.MSG_U2GS_SessionKeyAck, ack.id);
                using (BinaryReader reader = new BinaryReader(new MemoryStream(ack.data)))
                {
                    // The ack body holds two strings: an empty one first, then the key just
                    // received.
                    Assert.Equal(string.Empty, MessageSerializer.Read_String(reader));
                    Assert.Equal("k3y", MessageSerializer.Read_String(reader));
                }

                Any_ChangeMap reply = new Any_ChangeMap();
                reply.m_mapId = 55;
                byte[] body = Body(reply);
                // Each body byte is XORed with the key's bytes in turn, byte i with secret[i % 3],
                // so bytes 0 and 3 both use 'k'; the handler getting map 55 shows the client
                // undoes this with the new key.
                byte[] secret = Encoding.UTF8.GetBytes("k3y");
                for (int i = 0; i < body.Length; ++i)
                {
                    body[i] ^= secret[i % secret.Length];
                }
                Send((ushort)MessageType.MSG_Any_ChangeMap, body);
                Pump(() => got != null);
            }
            Assert.Equal(55u, got.m_mapId);
        }
    }
}
