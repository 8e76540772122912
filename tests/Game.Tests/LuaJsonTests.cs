using System;
using System.Collections.Generic;
using UniLua;
using UniLuax;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Lua run through the project's UniLuax layer (C# registered into Lua, Lua called back from
    /// C#), and server list JSON read by the launcher that downloads it.
    /// </summary>
    [Collection("Lua")]
    public class LuaJsonTests
    {
        static ILuaState MainThread()
        {
            if (!LuaTasker.hasInitialized)
            {
                LuaTasker.Initialize();
            }
            return LuaTasker.GetLuaMainThread();
        }

        [Fact]
        public void LuaCallsRegisteredCSharpFunctionAndCSharpCallsLuaBack()
        {
            ILuaState L = MainThread();
            var seen = new List<int>();
            LuaTasker.RegisterCSharpFunction("CsDouble", s =>
            {
                int v = s.ToInteger(1);
                seen.Add(v);
                s.PushInteger(v * 2);
                return 1;
            });

            int top = L.GetTop();
            var r = LuaTasker.RunStringOnMainThread(
                "function LuaJsonTests_Hit(hp, dmg) return hp - CsDouble(dmg) end\n" +
                "return CsDouble(21), 'done'", EnvType.Global);
            Assert.Equal(LuaTasker.ResultCode.OK, r);
            Assert.Equal(42, L.ToInteger(-2));
            Assert.Equal("done", L.ToString(-1));
            L.SetTop(top);

            using (var hit = new LuaFunctor(L, "int LuaJsonTests_Hit(int, int)", true))
            {
                Assert.True(hit);
                Assert.Equal(80, hit.RInvoke<int, int, int>(100, 10));
                Assert.Equal(7, hit.Invoke(new object[] { 9, 1 }));
            }
            Assert.Equal(30, LuaTinker.RCall<int, int, int>(L, "LuaJsonTests_Hit", 50, 10));
            Assert.Equal(new List<int> { 21, 10, 1, 10 }, seen);
            Assert.Equal(top, L.GetTop());
        }

        [Fact]
        public void LuaDefinesProjectClassAndCallsItsStaticMethod()
        {
            ILuaState L = MainThread();
            int top = L.GetTop();
            var r = LuaTasker.RunStringOnMainThread(
                "local M = LuaTinker.DefineClass('Common.StringUtils')\n" +
                "M:smethod('int ByteLength(string)')\n" +
                "return M.ByteLength('h\\195\\169ros'), M.ByteLength('')");
            Assert.Equal(LuaTasker.ResultCode.OK, r);
            Assert.Equal(6, L.ToInteger(-2));
            Assert.Equal(0, L.ToInteger(-1));
            L.SetTop(top);
        }

        [Fact]
        public void LuaErrorsLeaveTheStackAndAnswerDefaults()
        {
            ILuaState L = MainThread();
            int top = L.GetTop();
            Assert.Equal(LuaTasker.ResultCode.CompileError, LuaTasker.RunStringOnMainThread("return ("));
            Assert.Equal(top, L.GetTop());

            Assert.Equal(LuaTasker.ResultCode.OK, LuaTasker.RunStringOnMainThread(
                "function LuaJsonTests_Fail(x) error('boom ' .. x) end", EnvType.Global));
            L.SetTop(top);
            using (var fail = new LuaFunctor(L, "int LuaJsonTests_Fail(int)"))
            {
                Assert.True(fail);
                Assert.Equal(0, fail.RInvoke<int, int>(3));
            }
            using (var missing = new LuaFunctor(L, "int LuaJsonTests_NoSuchFunction()"))
            {
                Assert.False(missing);
                Assert.Equal(0, missing.RInvoke<int>());
            }
            Assert.Equal(top, L.GetTop());
        }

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
            Assert.Single(servers);
            GameLauncher.ServerListLauncher.LSInfo s = servers[0];
            Assert.Equal("7", s.serverid);
            Assert.Equal(7, s.iserverid);
            Assert.Equal("S7_Dragon", s.name);
            Assert.Equal("Dragon", s.displayName);
            Assert.Equal("1.0", s.version);
            Assert.Equal("9001", s.port);
            Assert.Equal("open", s.status_original);
            Assert.Equal("0,1,6,", s.status);
            Assert.Equal(new System.DateTime(2020, 1, 2).Ticks / 10000000, s.releaseData);
            Assert.Equal("Welcome \"back\"\n\u00e9t\u00e9", launcher.ReadAnnouncementNoticeInfo());
        }

        [Fact]
        public void FailedServerListCodeAndBrokenTextGiveNoServers()
        {
            DatabaseTests.OpenDatabase();
            var launcher = new GameLauncher.ServerListLauncher();
            launcher.ReadDownLoadedServerListText(ServerList.Replace("P1111", "E0001"));
            Assert.True(launcher.readServerListSuccessed);
            Assert.Empty(launcher.GetLSInfos());

            var broken = new GameLauncher.ServerListLauncher();
            broken.ReadDownLoadedServerListText("{ \"data\": { \"list\": [ ");
            Assert.False(broken.readServerListSuccessed);
            Assert.Empty(broken.GetLSInfos());
        }
    }
}
