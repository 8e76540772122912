// Stand-in for UniLua (the Lua interpreter the client embeds): its enums, constants, delegates and
// small helper types. The interpreter itself is the real Lua 5.4 from the KeraLua package; see
// LuaState.cs for the layer over it.
using System;
using System.IO;

namespace UniLua
{
    /// <summary>A C# function callable from Lua: reads its arguments from L, pushes its results
    /// and returns how many.</summary>
    public delegate int CSharpFunctionDelegate(ILuaState L);

    public enum LuaType
    {
        LUA_TNIL = 0,
        LUA_TBOOLEAN = 1,
        LUA_TLIGHTUSERDATA = 2,
        LUA_TNUMBER = 3,
        LUA_TSTRING = 4,
        LUA_TTABLE = 5,
        LUA_TFUNCTION = 6,
        LUA_TUSERDATA = 7,
        LUA_TTHREAD = 8,
        LUA_TUINT64 = 9,
    }

    public enum ThreadStatus
    {
        LUA_OK = 0,
        LUA_YIELD = 1,
        LUA_ERRFILE = 6,
    }

    public static class LuaDef
    {
        public const int LUA_REGISTRYINDEX = (int)KeraLua.LuaRegistry.Index;
        public const int LUA_MULTRET = -1;
    }

    public static class Constant
    {
        public const int LUA_REGISTRYINDEX = LuaDef.LUA_REGISTRYINDEX;
        public const int LUA_NOREF = -2;
    }

    public static class LuaRegistry
    {
        public const int Index = LuaDef.LUA_REGISTRYINDEX;
    }

    public static class LuaBase
    {
        public const int NOREF = Constant.LUA_NOREF;
    }

    public struct NameFuncPair
    {
        public string Name;
        public CSharpFunctionDelegate Func;

        public NameFuncPair(string name, CSharpFunctionDelegate func)
        {
            Name = name;
            Func = func;
        }
    }

    /// <summary>An activation record filled by ILuaState.GetStack and LuaState.GetInfo.</summary>
    public class LuaDebug
    {
        internal KeraLua.LuaDebug Native;
        public string Name;
        public string Source;
        public int CurrentLine;
        public int LastLineDefined;
    }

    /// <summary>A Lua table as handed out by ILuaState.ToObject: one object per live table, so two
    /// reads of the same table compare equal.</summary>
    public class LuaTable
    {
        internal readonly IntPtr Pointer;

        internal LuaTable(IntPtr pointer)
        {
            Pointer = pointer;
        }

        /// <summary>Lua 5.4 sizes its own tables, so there is nothing to give back.</summary>
        public void TrimExcess()
        {
        }

        public override string ToString()
        {
            return "table: 0x" + Pointer.ToString("x");
        }
    }

    /// <summary>A Lua function, coroutine or foreign userdata as handed out by ToObject.</summary>
    internal class LuaObjectRef
    {
        internal readonly IntPtr Pointer;
        internal readonly string TypeName;

        internal LuaObjectRef(IntPtr pointer, string typeName)
        {
            Pointer = pointer;
            TypeName = typeName;
        }

        public override string ToString()
        {
            return TypeName + ": 0x" + Pointer.ToString("x");
        }
    }

    /// <summary>A source of chunk bytes for ILuaState.Load: ReadByte returns -1 at the end.</summary>
    public interface ILoadInfo
    {
        int ReadByte();
        int PeekByte();
    }

    /// <summary>Reads a chunk from an open file.</summary>
    public class FileLoadInfo : ILoadInfo, IDisposable
    {
        private readonly FileStream m_stream;

        public FileLoadInfo(FileStream stream)
        {
            m_stream = stream;
        }

        public int ReadByte()
        {
            return m_stream.ReadByte();
        }

        public int PeekByte()
        {
            if (!m_stream.CanSeek)
            {
                return -1;
            }
            int c = m_stream.ReadByte();
            if (c != -1)
            {
                m_stream.Seek(-1, SeekOrigin.Current);
            }
            return c;
        }

        /// <summary>Skips a UTF-8 byte-order mark and a first line starting with '#', as Lua's
        /// own file loader does.</summary>
        public void SkipComment()
        {
            if (PeekByte() == 0xEF)
            {
                long start = m_stream.Position;
                if (!(m_stream.ReadByte() == 0xEF && m_stream.ReadByte() == 0xBB && m_stream.ReadByte() == 0xBF))
                {
                    m_stream.Position = start;
                }
            }
            if (PeekByte() == '#')
            {
                int c;
                do
                {
                    c = m_stream.ReadByte();
                }
                while (c != -1 && c != '\n');
            }
        }

        public void Dispose()
        {
            m_stream.Dispose();
        }
    }

    /// <summary>A Lua error seen from C#: thrown by ILuaState.Error/L_Error and by an unprotected
    /// Call whose callee failed. The error value is on top of the stack that raised it.</summary>
    public class LuaRuntimeException : Exception
    {
        public LuaRuntimeException(string message) : base(message)
        {
        }
    }

    /// <summary>Where L_LoadFile/L_DoFile look for a relative file name: under Root when it is
    /// set, else where the name points from the working folder.</summary>
    public static class LuaFile
    {
        public static string Root;

        internal static string Resolve(string fileName)
        {
            if (!string.IsNullOrEmpty(Root) && !Path.IsPathRooted(fileName))
            {
                string underRoot = Path.Combine(Root, fileName);
                if (File.Exists(underRoot))
                {
                    return underRoot;
                }
            }
            return fileName;
        }
    }
}

namespace UniLua.Tools
{
    /// <summary>The interpreter's own log.</summary>
    public static class ULDebug
    {
        public static void Log(object msg)
        {
            Console.WriteLine(msg);
        }

        public static void LogError(object msg)
        {
            Console.Error.WriteLine(msg);
        }
    }
}
