using System.Collections.Generic;
using UnityEngine;
using Common;
using UniLuax;

/// <summary>
/// Lives on the root object and drives the scripts: each frame it gives the Lua threads their
/// time slice, it queues script files to run, and it runs console commands through the command
/// groups that initCmdHook hands in.
/// </summary>
public class ScriptManager : MonoBehaviour
{
    /// <summary>
    /// Returns one command group: its name and its functions.
    /// </summary>
    public delegate KeyValuePair<string, List<XPL.FunctionInfo>> InitCmdHook();

    public static event InitCmdHook initCmdHook;

    /// <summary>
    /// Time slice, in milliseconds, given to the Lua threads each frame.
    /// </summary>
    public const int ScriptTimeSliceMS = 5;

    const int MaxCmdHistory = 32;

    static ScriptManager ms_sharedInstance = null;

    public string m_currentText = string.Empty;

    List<string> m_cmdHistory = new List<string>();
    Dictionary<string, List<XPL.FunctionInfo>> m_cmdGroups = new Dictionary<string, List<XPL.FunctionInfo>>();
    XPL m_console = null;

    /// <summary>
    /// Made on the root object on first use.
    /// </summary>
    public static ScriptManager sharedInstance
    {
        get
        {
            if (ms_sharedInstance == null)
            {
                ms_sharedInstance = UnityUtils.RequireComponent<ScriptManager>(Root.node);
            }
            return ms_sharedInstance;
        }
    }

    /// <summary>
    /// The instance if one exists; never creates one.
    /// </summary>
    public static ScriptManager TryGetSharedInstance()
    {
        return ms_sharedInstance;
    }

    void Awake()
    {
        ms_sharedInstance = this;
        _BuildConsole();
    }

    void OnDestroy()
    {
        if (ms_sharedInstance == this)
        {
            ms_sharedInstance = null;
        }
    }

    void Update()
    {
        if (LuaTasker.hasInitialized)
        {
            LuaTasker.Run(ScriptTimeSliceMS);
        }
    }

    /// <summary>
    /// Closes the running scripts and collects the command groups again.
    /// </summary>
    public void ReStart()
    {
        CloseAllScripts();
        _BuildConsole();
    }

    /// <summary>
    /// Asks every registered hook for its command group; a later group of the same name
    /// replaces an earlier one.
    /// </summary>
    void _BuildConsole()
    {
        m_cmdGroups.Clear();
        if (initCmdHook != null)
        {
            foreach (InitCmdHook hook in initCmdHook.GetInvocationList())
            {
                KeyValuePair<string, List<XPL.FunctionInfo>> group = hook();
                if (group.Key != null && group.Value != null)
                {
                    m_cmdGroups[group.Key] = group.Value;
                }
            }
        }
        List<XPL.FunctionInfo> all = new List<XPL.FunctionInfo>();
        foreach (var group in m_cmdGroups)
        {
            all.AddRange(group.Value);
        }
        m_console = new XPL(all, true, this);
    }

    /// <summary>
    /// Queues a script file; it starts on the next time slice.
    /// </summary>
    public void RunFile(string filePath)
    {
        if (!LuaTasker.hasInitialized)
        {
            return;
        }
        LuaTasker.GetContext().PostRunFile(filePath, null, EnvType.Default);
    }

    /// <summary>
    /// Closes every script thread of the current context and drops the queued ones.
    /// </summary>
    public void CloseAllScripts()
    {
        if (!LuaTasker.hasInitialized)
        {
            return;
        }
        LuaTasker.LuaContext ctx = LuaTasker.GetContext();
        for (int i = 0; i < ctx.children.Count; ++i)
        {
            ctx.children[i].Close();
        }
        ctx.children.Clear();
        ctx.postRunInfo.Clear();
    }

    /// <summary>
    /// Makes the command the current text and keeps it in the history.
    /// </summary>
    public void PushCmd(string cmd)
    {
        m_currentText = cmd ?? string.Empty;
        m_cmdHistory.Add(m_currentText);
        if (m_cmdHistory.Count > MaxCmdHistory)
        {
            m_cmdHistory.RemoveAt(0);
        }
    }

    /// <summary>
    /// Runs console text through the registered command groups.
    /// </summary>
    public XPL.Status OnConsoleCommand(string text)
    {
        if (m_console == null)
        {
            _BuildConsole();
        }
        m_console.Load(text);
        XPL.Status st = m_console.Run();
        m_console.Unload();
        return st;
    }
}
