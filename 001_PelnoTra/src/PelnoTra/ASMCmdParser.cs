using System;
using Common;
using System.Collections.Generic;

using PelroTo;
using UnityEngine;

namespace PelnoTra
{
    /// <summary>
    /// Action command parser.
    /// </summary>
    public class ASMCmdParser
    {
        public static bool ParseFromString(List<ActionCmd> micList, string source)
        {
            if (string.IsNullOrEmpty(source))
            {
#if UNITY_EDITOR
                Debug.LogError("parse from empty string");
#endif
                return false;
            }

            micList.Clear();

            XPL.Status ret = XPL.Status.Ok;

            var interpreter = _Parser().m_interpreter;
            interpreter.userdata = micList;
            interpreter.Load(source);
            ret = interpreter.Run();
            interpreter.Unload();

            return ret == XPL.Status.Ok;
        }
        public static bool ParseFromString(List<ActionCmd> micList, string source, XPL.FunctionInfo[] funcs)
        {
            if (string.IsNullOrEmpty(source))
            {
#if UNITY_EDITOR
                Debug.LogError("parse from empty string");
#endif
                return false;
            }

            micList.Clear();

            XPL.Status ret = XPL.Status.Ok;

            XPL interpreter = new XPL(funcs);
            interpreter.userdata = micList;
            interpreter.Load(source);
            ret = interpreter.Run();
            interpreter.Unload();

            return ret == XPL.Status.Ok;
        }
        // Register parser functions
        public static bool RegisterParserFuncList(XPL.FunctionInfo[] funcs)
        {
            return _Parser().Add(funcs) > 0;
        }

        // Register parser function
        public static bool RegisterParserFunc(string name, XPL.XPLFunction func)
        {
            return _Parser().Add(name, func);
        }

        // Unregister parser function
        public static bool UnregisterParserFunc(string name)
        {
            return _Parser().Remove(name);
        }

        static XPL.Status face_(XPL _s)
        {
            var micList = _s.userdata as List<ActionCmd>;

            XPL.Status st = XPL.Status.Ok;

            ulong code = 0;
            _s.SkipMeaningless();
            st = _s.PopUnsignedLong(ref code);

            if (st == XPL.Status.Ok)
            {
                var action = ActionCmd.New();
                action.SetId(ActionCmdId.FaceTo);
                action.m_period = 0.5f;
                using (var writer = action.CreateWriter())
                {
                    writer.Write(code);
                }
                micList.Add(action);
            }

            return st;
        }
        static XPL.Status dir_(XPL _s)
        {
            var micList = _s.userdata as List<ActionCmd>;

            XPL.Status st = XPL.Status.Ok;

            _s.SkipMeaningless();
            float dir;
            st = _s.PopSingle(out dir);

            if (st == XPL.Status.Ok)
            {
                var action = ActionCmd.New();
                action.SetId(ActionCmdId.ChangeDirection);
                action.m_period = 0.5f;
                using (var writer = action.CreateWriter())
                {
                    writer.Write(dir);
                }
                micList.Add(action);
            }

            return st;
        }
        static XPL.Status anim_(XPL _s)
        {
            var micList = _s.userdata as List<ActionCmd>;

            XPL.Status st = XPL.Status.Ok;
            string anim;
            bool loop = false;

            _s.SkipMeaningless();
            st = _s.PopString(out anim);
            _s.SkipMeaningless();
            _s.PopBool(ref loop);
            _s.SkipMeaningless();

            if (st == XPL.Status.Ok)
            {
                var action = ActionCmd.New();
                action.SetId(ActionCmdId.PlayAnim);
                action.m_period = 30.0f;
                using (var writer = action.CreateWriter())
                {
                    writer.Write(anim);
                    writer.Write(loop);
                    writer.Write(1.0f);
                }
                micList.Add(action);
            }

            return st;
        }
        static XPL.Status animeffect_(XPL _s)
        {
            var micList = _s.userdata as List<ActionCmd>;



            XPL.Status st = XPL.Status.Ok;

            uint duration = 0;
            _s.SkipMeaningless();
            _s.PopUnsigned(out duration);
            ulong code = 0UL;
            _s.SkipMeaningless();
            _s.PopUnsignedLong(ref code);
            _s.SkipMeaningless();
            uint weaponType = 0;
            _s.PopUnsigned(out weaponType);
            _s.SkipMeaningless();
            string anim;
            st = _s.PopString(out anim);

            _s.SkipMeaningless();

            if (st == XPL.Status.Ok)
            {
                var action = ActionCmd.New();
                action.SetId(ActionCmdId.AnimPlayWithEffect);
                action.m_period = 30.0f;
                using (var writer = action.CreateWriter())
                {
                    writer.Write(duration);
                    writer.Write(code);
                    writer.Write(weaponType);
                    writer.Write(anim);
                }
                micList.Add(action);
            }

            return st;
        }
        static XPL.Status move_(XPL _s)
        {
            var micList = _s.userdata as List<ActionCmd>;



            XPL.Status st = XPL.Status.Ok;

            Vector2 dest = Vector2.zero;
            _s.SkipMeaningless();
            st = _s.PopSingle(out dest.x);
            _s.SkipMeaningless();
            st = _s.PopSingle(out dest.y);
            _s.SkipMeaningless();

            if (st == XPL.Status.Ok)
            {
                var action = ActionCmd.New();
                action.SetId(ActionCmdId.MoveNavTo);
                action.m_period = float.MaxValue;
                using (var writer = action.CreateWriter())
                {
                    writer.Write(dest);
                }
                micList.Add(action);
            }

            return st;
        }
        static XPL.Status movc_(XPL _s)
        {
            var micList = _s.userdata as List<ActionCmd>;

            XPL.Status st = XPL.Status.Ok;

            ulong code = 0;
            _s.SkipMeaningless();
            st = _s.PopUnsignedLong(ref code);
            _s.SkipMeaningless();

            if (st == XPL.Status.Ok)
            {
                var action = ActionCmd.New();
                action.SetId(ActionCmdId.MoveTo);
                action.m_period = float.MaxValue;
                using (var writer = action.CreateWriter())
                {
                    writer.Write(code);
                }
                micList.Add(action);
            }

            return st;
        }
        static XPL.Status movs_(XPL _s)
        {
            var micList = _s.userdata as List<ActionCmd>;

            XPL.Status st = XPL.Status.Ok;

            Vector2 dest = Vector2.zero;
            _s.SkipMeaningless();
            st = _s.PopSingle(out dest.x);
            _s.SkipMeaningless();
            st = _s.PopSingle(out dest.y);
            _s.SkipMeaningless();
            uint force = 0;
            _s.PopUnsigned(out force);
            _s.SkipMeaningless();

            if (st == XPL.Status.Ok)
            {
                var action = ActionCmd.New();
                action.SetId(ActionCmdId.SimpleMove);
                action.m_period = float.MaxValue;
                using (var writer = action.CreateWriter())
                {
                    writer.Write(dest);
                    writer.Write(force);
                }
                micList.Add(action);
            }

            return st;
        }
        static XPL.Status idle_(XPL _s)
        {
            var micList = _s.userdata as List<ActionCmd>;

            XPL.Status st = XPL.Status.Ok;

            float time = 0.0f;
            _s.SkipMeaningless();
            st = _s.PopSingle(out time);
            _s.SkipMeaningless();

            if (st == XPL.Status.Ok)
            {
                var action = ActionCmd.New();
                action.SetId(ActionCmdId.Idle);
                action.m_period = time;
                action.m_overTime = time;
                micList.Add(action);
            }

            return st;
        }
        static XPL.Status wait_(XPL _s)
        {
            var micList = _s.userdata as List<ActionCmd>;

            XPL.Status st = XPL.Status.Ok;

            float time = 0.0f;
            _s.SkipMeaningless();
            st = _s.PopSingle(out time);
            _s.SkipMeaningless();

            if (st == XPL.Status.Ok)
            {
                var action = ActionCmd.New();
                action.SetId(ActionCmdId.Wait);
                action.m_period = time;
                action.m_overTime = time;
                micList.Add(action);
            }

            return st;
        }
        static XPL.Status skill_(XPL _s)
        {
            var micList = _s.userdata as List<ActionCmd>;

            XPL.Status st = XPL.Status.Ok;

            float t;
            int skillId = 0;
            ulong srcCode = 0;

            _s.SkipMeaningless();
            st = _s.PopSingle(out t);

            if (st != XPL.Status.Ok) return st;
            _s.SkipMeaningless();

            st = _s.PopInteger(ref skillId);

            if (st != XPL.Status.Ok) return st;
            _s.SkipMeaningless();

            st = _s.PopUnsignedLong(ref srcCode);
            _s.SkipMeaningless();

            if (st != XPL.Status.Ok) return st;

            if (st == XPL.Status.Ok)
            {
                var action = ActionCmd.New();
                action.SetId(ActionCmdId.UseSkill);
                action.m_period = 30.0f;
                using (var writer = action.CreateWriter())
                {
                    writer.Write((uint)skillId);
                    writer.Write(0u);
                    writer.Write(1u);
                    writer.Write(srcCode);
                }

                micList.Add(action);
            }

            return st;
        }


        #region API

        // Return singleton instance.
        static ASMCmdParser _Parser()
        {
            if (_sharedInstance == null)
            {
                _sharedInstance = new ASMCmdParser();
            }

            return _sharedInstance;
        }


        private ASMCmdParser()
        {
            m_extFuncNameHolder = new HashSet<string>();

            m_lib = new List<XPL.FunctionInfo>(_Api.Length * 2);
            for (int i = 0; i < _Api.Length; ++i)
            {
                m_lib.Add(_Api[i]);
            }
            m_lib.Add(new XPL.FunctionInfo(null, null));
            m_interpreter = new XPL(m_lib, true, null);
        }

        // Add Function to Interpreter
        bool Add(string name, XPL.XPLFunction func)
        {
            for (int i = 0; i < m_lib.Count; ++i)
            {
                if (m_lib[i].name == name)
                {
                    return false;
                }
            }
            m_extFuncNameHolder.Add(name);
            int end = m_lib.Count - 1;
            m_lib[end].name = name;
            m_lib[end].func = func;
            XPL.FunctionInfo f = new XPL.FunctionInfo(null, null);
            m_lib.Add(f);
            m_interpreter.Close();
            m_interpreter.Open(m_lib);
            return true;
        }
        int Add(XPL.FunctionInfo[] funcs)
        {
            int count = 0;
            for (int i = 0; i < funcs.Length; ++i)
            {
                if (string.IsNullOrEmpty(funcs[i].name))
                {
                    break;
                }
                count = Add(funcs[i].name, funcs[i].func) ? 1 : 0;
            }
            return count;
        }
        bool Remove(string name)
        {
            for (int i = 0; i < m_lib.Count; ++i)
            {
                if (m_lib[i].name == name)
                {
                    m_extFuncNameHolder.Remove(name);
                    m_lib.RemoveAt(i);
                    m_interpreter.Close();
                    m_interpreter.Open(m_lib);
                    return true;
                }
            }
            return false;
        }
        #endregion

        static ASMCmdParser _sharedInstance = null;

        XPL m_interpreter;
        List<XPL.FunctionInfo> m_lib;
        HashSet<string> m_extFuncNameHolder;

        static XPL.FunctionInfo[] _Api = new XPL.FunctionInfo[]
		{
            // add new APIs
            new XPL.FunctionInfo("move", move_),  // move x y
            new XPL.FunctionInfo("movc", movc_),
            new XPL.FunctionInfo("anim", anim_),  // anim anim-state
            new XPL.FunctionInfo("idle", idle_),
            new XPL.FunctionInfo("wait", wait_),
            new XPL.FunctionInfo("dir", dir_),    // dir
            new XPL.FunctionInfo("face", face_),
            new XPL.FunctionInfo("skill", skill_),
            new XPL.FunctionInfo("simplemove", movs_),
            new XPL.FunctionInfo("animeffect", animeffect_),
		};
    }
}
