// Stand-in for the game's servers, on loopback (127.0.0.1) only: the server list over HTTP in the
// JSON form GameLauncher.ServerListLauncher reads (the same HTTP port takes CrashReporter's posts
// and only logs them), the login server and one game server line. They speak the client's own
// framing (Network.MessageFrame) and message classes, answer the messages of the login path from
// what the client sent, and keep accounts and the players created in memory until the process
// ends. Nothing here is the real servers' logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Network;
using Network.Messages;

namespace GameServerStandIn
{
    public partial class Servers : IDisposable
    {
        public const string Host = "127.0.0.1";

        class Account
        {
            public ulong id;
            public string name;
            public string identity;
            public List<UserPlayerData> players = new List<UserPlayerData>();
        }

        readonly object m_lock = new object();
        readonly Dictionary<string, Account> m_accountsByName = new Dictionary<string, Account>();
        readonly Dictionary<ulong, Account> m_accounts = new Dictionary<ulong, Account>();
        readonly List<Connection> m_inWorld = new List<Connection>();
        readonly List<Connection> m_open = new List<Connection>();
        readonly List<TcpListener> m_listeners = new List<TcpListener>();
        ulong m_nextRoleID = 10001;
        volatile bool m_stopped;

        public int httpPort { get; private set; }
        public int loginPort { get; private set; }
        public int gamePort { get; private set; }
        /// <summary>The map a new player starts on, and where it stands there.</summary>
        public uint firstMapID = 1001;
        public float firstX = 64f;
        public float firstY = 64f;
        /// <summary>Where every line of what the servers do goes.</summary>
        public Action<string> log = Console.WriteLine;

        public string serverListURL => string.Format("http://{0}:{1}/serverlist", Host, httpPort);

        /// <summary>What the stand-in keeps for one player (each area's file adds its part).</summary>
        public partial class PlayerState
        {
            public UserPlayerData data;
        }

        readonly Dictionary<ulong, PlayerState> m_states = new Dictionary<ulong, PlayerState>();
        readonly Dictionary<Type, Action<Connection, BaseMessage>> m_handlers = new Dictionary<Type, Action<Connection, BaseMessage>>();
        /// <summary>Run once for a new player's starting state, and each time a player has loaded a map (before GS2U_PlayerInitEnd).</summary>
        readonly List<Action<PlayerState>> m_newPlayer = new List<Action<PlayerState>>();
        readonly List<Action<Connection>> m_enterWorld = new List<Action<Connection>>();

        public Servers()
        {
            RegisterItems();
            RegisterMissions();
            RegisterSocial();
            RegisterShops();
            RegisterFight();
            RegisterCompanions();
            RegisterSystem();
            RegisterArena();
        }

        // Each area's file registers the requests it answers.
        partial void RegisterItems();
        partial void RegisterMissions();
        partial void RegisterSocial();
        partial void RegisterShops();
        partial void RegisterFight();
        partial void RegisterCompanions();
        partial void RegisterSystem();
        partial void RegisterArena();
        partial void ServeFile(string method, string path, string range, ref byte[] body, ref string status);

        /// <summary>Answers the client's message T with handle (a player in the world is on the connection).</summary>
        void Handle<T>(Action<Connection, T> handle) where T : BaseMessage
        {
            m_handlers[typeof(T)] = (c, m) => handle(c, (T)m);
        }

        /// <summary>The state kept for the connection's player.</summary>
        PlayerState State(Connection c)
        {
            lock (m_lock)
            {
                return m_states[c.player.m_roleID];
            }
        }

        /// <summary>The connections of the players in the world.</summary>
        List<Connection> InWorld()
        {
            lock (m_lock)
            {
                return new List<Connection>(m_inWorld);
            }
        }

        /// <summary>A property change of the connection's player, its four lists empty for the caller to fill.</summary>
        static GS2U_PropSync PropSync(Connection c)
        {
            return new GS2U_PropSync { m_code = c.player.m_roleID, m_ints = new PropInt_List(), m_int64s = new PropInt64_List(), m_floats = new PropFloat_List(), m_strs = new List<PropString>() };
        }

        /// <summary>
        /// Listens on the three ports (0: any free one; the game line's port travels as a 16-bit
        /// signed value, so 0 there means the first free one from 17002 up).
        /// </summary>
        public void Start(int http, int login, int game)
        {
            TcpListener h = Listen(http);
            TcpListener l = Listen(login);
            TcpListener g = game != 0 ? Listen(game) : null;
            for (int p = 17002; g == null && p <= short.MaxValue; ++p)
            {
                try { g = Listen(p); }
                catch (SocketException) { }
            }
            httpPort = ((IPEndPoint)h.LocalEndpoint).Port;
            loginPort = ((IPEndPoint)l.LocalEndpoint).Port;
            gamePort = ((IPEndPoint)g.LocalEndpoint).Port;
            Accept(h, "http", ServeHttp);
            Accept(l, "login", c => c.Run(OnLoginMessage));
            Accept(g, "game", c => c.Run(OnGameMessage));
            log(string.Format("server list: {0}", serverListURL));
            log(string.Format("login server: {0}:{1}", Host, loginPort));
            log(string.Format("game server line 1: {0}:{1}", Host, gamePort));
        }

        TcpListener Listen(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            lock (m_lock)
            {
                m_listeners.Add(listener);
            }
            return listener;
        }

        void Accept(TcpListener listener, string name, Action<Connection> serve)
        {
            Thread thread = new Thread(() =>
            {
                while (!m_stopped)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    Connection c = new Connection(client, name, this);
                    lock (m_lock)
                    {
                        m_open.Add(c);
                    }
                    Thread t = new Thread(() =>
                    {
                        try { serve(c); }
                        catch (Exception e) { log(string.Format("{0}: {1}", name, e.Message)); }
                        finally { Closed(c); }
                    });
                    t.IsBackground = true;
                    t.Start();
                }
            });
            thread.IsBackground = true;
            thread.Name = name;
            thread.Start();
        }

        void Closed(Connection c)
        {
            c.Close();
            lock (m_lock)
            {
                m_inWorld.Remove(c);
                m_open.Remove(c);
            }
        }

        public void Dispose()
        {
            m_stopped = true;
            lock (m_lock)
            {
                foreach (TcpListener l in m_listeners)
                {
                    l.Stop();
                }
                m_listeners.Clear();
                foreach (Connection c in m_open)
                {
                    c.Close();
                }
            }
        }

        // ---- server list (HTTP) ----

        /// <summary>The server list as GameLauncher.ServerListLauncher and LoginModuleEx read it: one open server, the login server here.</summary>
        public string ServerListJson()
        {
            return "{\"error_code\":\"P1111\",\"white_key\":\"\",\"data\":{\"list\":[{" +
                "\"serverid\":\"1\",\"name\":\"1_127.0.0.1\",\"status\":\"open\",\"label\":\"new\"," +
                "\"ip\":\"" + Host + "\",\"port\":\"" + loginPort + "\",\"version\":\"1\"," +
                "\"open_time\":\"2026-01-01 00:00:00\",\"white_key\":\"\"}]}}";
        }

        void ServeHttp(Connection c)
        {
            // One request a connection: the request line and headers, then the answer, then close.
            StreamReader reader = new StreamReader(c.stream, Encoding.ASCII);
            string requestLine = reader.ReadLine();
            string line;
            int length = 0;
            string range = null;
            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                {
                    int.TryParse(line.Substring(15).Trim(), out length);
                }
                else if (line.StartsWith("Range:", StringComparison.OrdinalIgnoreCase))
                {
                    range = line.Substring(6).Trim();
                }
            }
            string[] parts = (requestLine ?? string.Empty).Split(' ');
            string path = parts.Length > 1 ? parts[1] : string.Empty;
            int query = path.IndexOf('?');
            path = query < 0 ? path : path.Substring(0, query);
            // GET /serverlist: the list; POST /report: a crash report (CrashReporter), only logged.
            bool list = parts[0] == "GET" && path == "/serverlist";
            bool report = parts[0] == "POST" && path == "/report";
            if (report)
            {
                char[] form = new char[length];
                int read = 0;
                int n;
                while (read < length && (n = reader.Read(form, read, length - read)) > 0)
                {
                    read += n;
                }
                log(string.Format("http: crash report, {0} bytes", read));
            }
            bool found = list || report;
            byte[] body = Encoding.UTF8.GetBytes(list ? ServerListJson() : found ? "ok" : "not found");
            string status = found ? "200 OK" : "404 Not Found";
            if (!found)
            {
                // The resource update's files (System.cs).
                ServeFile(parts[0], path, range, ref body, ref status);
            }
            string head = string.Format("HTTP/1.1 {0}\r\nContent-Type: {1}\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
                status, list ? "application/json; charset=utf-8" : "text/plain", body.Length);
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            c.stream.Write(headBytes, 0, headBytes.Length);
            c.stream.Write(body, 0, body.Length);
            c.stream.Flush();
            log(string.Format("http: {0} -> {1}", requestLine, status.Substring(0, 3)));
        }

        // ---- login server ----

        void OnLoginMessage(Connection c, BaseMessage msg)
        {
            U2LS_Login_Normal login = msg as U2LS_Login_Normal;
            if (login != null)
            {
                LS2U_LoginResult result = new LS2U_LoginResult();
                string name = (login.m_platformAccount ?? string.Empty).Trim();
                if (name.Length == 0)
                {
                    result.m_result = (sbyte)Login_LS_Result.LoginResultSearchFail;
                }
                else
                {
                    Account account;
                    lock (m_lock)
                    {
                        if (!m_accountsByName.TryGetValue(name, out account))
                        {
                            account = new Account();
                            account.id = (ulong)m_accounts.Count + 1;
                            account.name = name;
                            m_accountsByName.Add(name, account);
                            m_accounts.Add(account.id, account);
                        }
                        // A new key each login: the game server lets in only the latest one.
                        account.identity = Guid.NewGuid().ToString("N");
                        result.m_accountID = account.id;
                        result.m_identity = account.identity;
                    }
                    c.account = account.id;
                }
                log(string.Format("login: account \"{0}\" (device {1}, protocol {2}, sign {5}) -> {3}, account id {4}",
                    name, login.m_deviceId, login.m_versionPro, (Login_LS_Result)result.m_result, result.m_accountID, login.m_sign));
                c.Send(result);
                return;
            }
            if (msg is U2LS_RequestGSLine)
            {
                if (c.account == 0)
                {
                    log("login: line list asked before login, closing");
                    c.Close();
                    return;
                }
                LS2U_GameLineServerList lines = new LS2U_GameLineServerList();
                GameServerInfo line = new GameServerInfo();
                line.m_lineid = 1;
                line.m_name = "1";
                line.m_ip = Host;
                line.m_port = (short)gamePort;
                line.m_state = (sbyte)GameServer_State.GameServer_State_Running;
                lines.m_gameServers = new List<GameServerInfo> { line };
                log(string.Format("login: line list -> line 1 at {0}:{1}", Host, gamePort));
                c.Send(lines);
            }
        }

        // ---- game server ----

        void OnGameMessage(Connection c, BaseMessage msg)
        {
            switch (msg)
            {
                case U2GS_HeartBeat beat:
                    {
                        GS2U_HeartBeatAck ack = new GS2U_HeartBeatAck();
                        ack.m_time = 10;
                        ack.m_version = beat.m_version + 1;
                        c.Send(ack);
                        return;
                    }
                case U2GS_HeartBeatReal _:
                    return;
                case U2GS_RequestLogin req:
                    {
                        Account account;
                        List<UserPlayerData> players = null;
                        lock (m_lock)
                        {
                            if (m_accounts.TryGetValue(req.m_accountID, out account) && account.identity == req.m_key)
                            {
                                players = new List<UserPlayerData>(account.players);
                            }
                        }
                        if (players == null)
                        {
                            log(string.Format("game: login of account {0} with a key the login server did not give, refused", req.m_accountID));
                            GS2U_MsgBoxTips tips = new GS2U_MsgBoxTips();
                            tips.m_code = -2;
                            c.Send(tips);
                            return;
                        }
                        c.account = account.id;
                        GS2U_UserPlayerList list = new GS2U_UserPlayerList();
                        list.m_info = players;
                        log(string.Format("game: account {0} logged in, {1} player(s)", account.id, players.Count));
                        c.Send(list);
                        return;
                    }
            }
            if (c.account == 0)
            {
                log(string.Format("game: {0} before login, ignored", msg.GetId()));
                return;
            }
            switch (msg)
            {
                case U2GS_RequestCreatePlayer create:
                    {
                        GS2U_CreatePlayerResult result = new GS2U_CreatePlayerResult();
                        string name = (create.m_name ?? string.Empty).Trim();
                        lock (m_lock)
                        {
                            if (name.Length == 0 || Named(name) != null)
                            {
                                // The handler shows the ErrorCode's text: the name exists.
                                result.m_errorCode = (int)GameLogic.ErrorCode.RoleCreateNameExist;
                            }
                            else if (TableValue("player_desc", (int)create.m_career) == null)
                            {
                                // A career the player_desc table has no row of (no card picked: -1).
                                result.m_errorCode = (int)GameLogic.ErrorCode.RoleCreateFailed;
                            }
                            else
                            {
                                UserPlayerData p = new UserPlayerData();
                                p.m_roleID = m_nextRoleID++;
                                p.m_name = name;
                                p.m_level = 1;
                                p.m_career = create.m_career;
                                p.m_mapID = firstMapID;
                                p.m_oldMapID = firstMapID;
                                p.m_visible_equips = new List<visibleEquip>();
                                p.m_fashionList = new List<ushort>();
                                p.m_refine_levels = new List<refineLevel>();
                                m_accounts[c.account].players.Add(p);
                                PlayerState state = new PlayerState();
                                state.data = p;
                                state.x = firstX;
                                state.y = firstY;
                                m_states[p.m_roleID] = state;
                                foreach (Action<PlayerState> start in m_newPlayer)
                                {
                                    start(state);
                                }
                                result.m_errorCode = 1;
                                result.m_roleID = p.m_roleID;
                                c.camp = create.m_camp;
                            }
                        }
                        log(string.Format("game: create player \"{0}\" career {1} -> {2}", name, create.m_career,
                            result.m_roleID != 0 ? "role " + result.m_roleID : result.m_errorCode == (int)GameLogic.ErrorCode.RoleCreateFailed ? "no such career" : "name taken"));
                        c.Send(result);
                        return;
                    }
                case U2GS_RequestDeletePlayer delete:
                    {
                        // The player goes from the account's list; the handler drops it from the
                        // panel's list by the role id answered (0: not this account's, nothing shown).
                        GS2U_DeletePlayerResult result = new GS2U_DeletePlayerResult();
                        lock (m_lock)
                        {
                            if (m_accounts[c.account].players.RemoveAll(x => x.m_roleID == delete.m_roleID) > 0)
                            {
                                result.m_roleID = delete.m_roleID;
                            }
                        }
                        log(string.Format("game: delete player role {0} -> {1}", delete.m_roleID, result.m_roleID != 0 ? "deleted" : "not this account's"));
                        c.Send(result);
                        return;
                    }
                case U2GS_SelPlayerEnterGame enter:
                    {
                        UserPlayerData p;
                        lock (m_lock)
                        {
                            p = m_accounts[c.account].players.Find(x => x.m_roleID == enter.m_roleID);
                        }
                        if (p == null)
                        {
                            log(string.Format("game: enter with role {0}, not this account's", enter.m_roleID));
                            GS2U_SelPlayerResult refused = new GS2U_SelPlayerResult();
                            refused.m_result = -1;
                            c.Send(refused);
                            return;
                        }
                        c.player = p;
                        // A player who left the game on an instance (a copy, an arena) enters the map it came from,
                        // at the entry point, which is kept as its position.
                        p.m_mapID = p.m_oldMapID;
                        PlayerState s = State(c);
                        s.x = firstX;
                        s.y = firstY;
                        Any_ChangeMap map = new Any_ChangeMap();
                        map.m_mapId = p.m_mapID;
                        map.m_x = firstX;
                        map.m_y = firstY;
                        log(string.Format("game: role {0} \"{1}\" enters map {2} at ({3}, {4})", p.m_roleID, p.m_name, p.m_mapID, firstX, firstY));
                        c.Send(map);
                        return;
                    }
                case U2GS_LoadedMap _:
                    {
                        // The client has loaded the map: now the player itself, then the end of its data.
                        UserPlayerData p = c.player;
                        if (p == null)
                        {
                            return;
                        }
                        GS2U_PlayerBaseInfo info = new GS2U_PlayerBaseInfo();
                        info.m_baseInfo = new RoleBaseInfo();
                        info.m_baseInfo.m_code = p.m_roleID;
                        info.m_baseInfo.m_roleID = p.m_roleID;
                        info.m_baseInfo.m_name = p.m_name;
                        info.m_baseInfo.m_x = firstX;
                        info.m_baseInfo.m_y = firstY;
                        info.m_baseInfo.m_level = (short)p.m_level;
                        // The exp kept, and the exp the level needs (player_base's row of the level and career).
                        info.m_baseInfo.m_exp = State(c).exp;
                        info.m_baseInfo.m_maxExp = (uint)Number("player_base", (int)p.m_level, (int)p.m_career, "Exp");
                        info.m_baseInfo.m_camp = c.camp;
                        info.m_baseInfo.m_career = p.m_career;
                        info.m_baseInfo.m_hp_per = 100;
                        info.m_baseInfo.m_cur_hp = 100;
                        info.m_baseInfo.m_max_hp = 100;
                        info.m_baseInfo.m_moneys = State(c).MoneyList();
                        info.m_baseInfo.m_visible_equips = p.m_visible_equips;
                        info.m_baseInfo.m_refine_levels = p.m_refine_levels;
                        log(string.Format("game: role {0} loaded map {1}, in the world", p.m_roleID, p.m_mapID));
                        c.Send(info);
                        foreach (Action<Connection> enter in m_enterWorld)
                        {
                            enter(c);
                        }
                        c.Send(new GS2U_PlayerInitEnd());
                        lock (m_lock)
                        {
                            if (!m_inWorld.Contains(c))
                            {
                                m_inWorld.Add(c);
                            }
                        }
                        return;
                    }
                case U2GS_ChatInfo chat:
                    {
                        if (c.player == null)
                        {
                            return;
                        }
                        GS2U_Chatinfo said = new GS2U_Chatinfo();
                        said.m_channel = chat.m_channel;
                        said.m_senderID = c.player.m_roleID;
                        said.m_senderCode = c.player.m_roleID;
                        said.m_senderName = c.player.m_name;
                        said.m_content = chat.m_content;
                        List<Connection> to = new List<Connection>();
                        lock (m_lock)
                        {
                            foreach (Connection other in m_inWorld)
                            {
                                // A private line (a receiver named) goes to the receiver and back to the sender.
                                if (chat.m_receiverID == 0 || other == c || other.player.m_roleID == chat.m_receiverID)
                                {
                                    to.Add(other);
                                }
                            }
                        }
                        log(string.Format("game: chat channel {0} from \"{1}\" to {2} player(s): {3}", chat.m_channel, c.player.m_name, to.Count, chat.m_content));
                        foreach (Connection other in to)
                        {
                            other.Send(said);
                        }
                        return;
                    }
            }
            Action<Connection, BaseMessage> handler;
            if (c.player != null && m_handlers.TryGetValue(msg.GetType(), out handler))
            {
                handler(c, msg);
            }
            else
            {
                log(string.Format("game: {0} not answered by the stand-in", msg.GetId()));
            }
        }
    }

    /// <summary>One client connection: frames in with MessageFrame, messages out framed the same way.</summary>
    public class Connection
    {
        readonly TcpClient m_client;
        readonly string m_name;
        readonly Servers m_servers;
        readonly object m_sendLock = new object();

        public readonly NetworkStream stream;
        public ulong account;
        public sbyte camp;
        public UserPlayerData player;

        public Connection(TcpClient client, string name, Servers servers)
        {
            m_client = client;
            m_client.NoDelay = true;
            m_name = name;
            m_servers = servers;
            stream = client.GetStream();
        }

        /// <summary>Reads frames until the client closes, handing each message the stand-in reads to handle.</summary>
        public void Run(Action<Connection, BaseMessage> handle)
        {
            MessageFrame frame = new MessageFrame();
            byte[] buffer = new byte[8192];
            int count;
            while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                frame.Append(buffer, 0, count);
                MessageData data;
                while ((data = frame.Next()) != null)
                {
                    MessageType id = (MessageType)data.id;
                    BaseMessage msg;
                    using (BinaryReader r = new BinaryReader(new MemoryStream(data.data, 0, (int)data.dataSize)))
                    {
                        msg = Wire.Read(id, r);
                    }
                    if (msg == null)
                    {
                        m_servers.log(string.Format("{0}: {1} ({2}) not served by the stand-in", m_name, id, data.id));
                        continue;
                    }
                    handle(this, msg);
                }
            }
            m_servers.log(string.Format("{0}: connection closed", m_name));
        }

        public void Send(BaseMessage msg)
        {
            byte[] frame;
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(ms))
            {
                Wire.Write(w, msg);
                w.Flush();
                frame = MessageFrame.Pack((ushort)msg.GetId(), ms.GetBuffer(), (int)ms.Length);
            }
            lock (m_sendLock)
            {
                try
                {
                    stream.Write(frame, 0, frame.Length);
                }
                catch (Exception e)
                {
                    m_servers.log(string.Format("{0}: send {1}: {2}", m_name, msg.GetId(), e.Message));
                }
            }
        }

        public void Close()
        {
            m_client.Close();
        }
    }
}
