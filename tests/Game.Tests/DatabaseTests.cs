using System;
using System.IO;
using Database;
using UniLuax;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Datasets are read from the shipped data folder (PelnoTraData at the repo root) through
    /// LuaDatabase, the way the game reads them.
    /// </summary>
    [Collection("Lua")]
    public class DatabaseTests
    {
        static readonly object s_lock = new object();

        internal static string FindDataRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (dir != null)
            {
                string candidate = Path.Combine(dir, "PelnoTraData");
                if (Directory.Exists(Path.Combine(candidate, "Persistent", "Assets", "DataBase")))
                {
                    return candidate;
                }
                dir = Path.GetDirectoryName(dir);
            }
            throw new DirectoryNotFoundException("PelnoTraData");
        }

        internal static LuaDatabase OpenDatabase()
        {
            lock (s_lock)
            {
                UnityEngine.Application.rootPath = FindDataRoot();
                if (!LuaTasker.hasInitialized)
                {
                    LuaTasker.Initialize();
                }
                LuaDatabase.Open();
                // Tables whose static constructor loaded them into an earlier Lua state (a client that quit).
                Database.DBLoadedItems.EnsureLoaded();
                return LuaDatabase.sharedInstance;
            }
        }

        [Fact]
        public void MissingDatasetAndMissingIdAnswerFalseAndNull()
        {
            LuaDatabase db = OpenDatabase();
            Assert.False(db.Load("no_such_dataset"));
            Assert.False(db.IsLoaded("no_such_dataset"));

            Assert.Null(Npc.Get(424242));
            Assert.Null(Npc.Get(0));
        }
    }
}
