/*
 * Feeds a fixed server-list JSON text to ServerListLauncher and checks whether parsing succeeded,
 * which servers it exposes, and the announcement. The text holds an open server with an id, a
 * closed server and an entry with no id, and only the first is expected to be listed. The second
 * test changes just the error code to show that a parsed list can still yield no servers. It also
 * passes a truncated text to show a parse failure.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Server list JSON read by the launcher that downloads it.
    /// </summary>
    [Collection("Lua")]
    public class ServerListTests
    {
        const string ServerList =
            "{ \"error_code\": \"P1111\", \"white_key\": \"\",\n" +
            "  \"announcement\": { \"content\": \"Welcome \\\"back\\\"\\n\\u00e9t\\u00e9\" },\n" +
            "  \"data\": { \"list\": [\n" +
            "    { \"serverid\": \"7\", \"version\": \"1.0\", \"name\": \" S7_Dragon \", \"status\": \"open\",\n" +
            "      \"label\": \"hot,new\", \"ip\": \"127.0.0.1\", \"port\": \"9001\", \"open_time\": \"2020-01-02\" },\n" +
            "    { \"serverid\": \"8\", \"name\": \"S8_Closed\", \"status\": \"close\", \"ip\": \"127.0.0.1\", \"port\": \"9002\" },\n" +
            "    { \"name\": \"no id\", \"status\": \"open\" }\n" +
            "  ] } }";

        [Fact]
        public void ServerListTextIsParsedIntoVisibleServers()
        {
            // The server list is read after the game has opened its data (server names go through
            // the server strings dataset), so the JSON tests open it as the game does.
            DatabaseTests.OpenDatabase();
            var launcher = new GameLauncher.ServerListLauncher();
            launcher.ReadDownLoadedServerListText(ServerList);
            Assert.True(launcher.readServerListSuccessed);

            List<GameLauncher.ServerListLauncher.LSInfo> servers = launcher.GetLSInfos();
            // Only server 7 is kept: the closed server 8 and the entry without an id are dropped.
            Assert.Single(servers);
            GameLauncher.ServerListLauncher.LSInfo s = servers[0];
            Assert.Equal("7", s.serverid);
            Assert.Equal(7, s.iserverid);
            // The name's surrounding spaces are trimmed, and displayName drops the part up to the
            // underscore: " S7_Dragon " gives "S7_Dragon" and "Dragon".
            Assert.Equal("S7_Dragon", s.name);
            Assert.Equal("Dragon", s.displayName);
            Assert.Equal("1.0", s.version);
            Assert.Equal("9001", s.port);
            Assert.Equal("open", s.status_original);
            Assert.Equal("0,1,6,", s.status);
            // releaseData is open_time in whole seconds: ticks are 100 ns, so dividing the date's
            // ticks by 10,000,000 gives seconds.
            Assert.Equal(new System.DateTime(2020, 1, 2).Ticks / 10000000, s.releaseData);
            Assert.Equal("Welcome \"back\"\n\u00e9t\u00e9", launcher.ReadAnnouncementNoticeInfo());
        }

        [Fact]
        public void FailedServerListCodeAndBrokenTextGiveNoServers()
        {
            DatabaseTests.OpenDatabase();
            var launcher = new GameLauncher.ServerListLauncher();
            // Only the error code differs; parsing still counts as successful, yet no server is
            // listed.
            launcher.ReadDownLoadedServerListText(ServerList.Replace("P1111", "E0001"));
            Assert.True(launcher.readServerListSuccessed);
            Assert.Empty(launcher.GetLSInfos());

            var broken = new GameLauncher.ServerListLauncher();
            // A truncated text fails to parse, and GetLSInfos still returns an empty list, not
            // null.
            broken.ReadDownLoadedServerListText("{ \"data\": { \"list\": [ ");
            Assert.False(broken.readServerListSuccessed);
            Assert.Empty(broken.GetLSInfos());
        }
    }
}
