/*
 * Turns a numeric error code and its string arguments into the text shown to the user. It looks up
 * the error's description, parses the arguments by the description's parameter types, and formats
 * the text with them. If formatting throws, it logs the inputs and returns a line with the code
 * and its enum name.
 */
using Common;
using System.Collections.Generic;
using System.Text;
using PelroTo;

namespace GameLogic
{
    public class PartialErrorDesc
    {
        /// <summary>
        /// Returned, with desc set to null, when the code has no description.
        /// </summary>
        private const string UnknownError = "UnknownError";

        public PartialErrorDesc()
        {
        }

        /// <summary>
        /// Both out values are always assigned: _params stays null unless parameters are expected
        /// and supplied or ParseParams fills it.
        /// </summary>
        public static string GetErrorFullDesc(uint code, List<string> args, out ErrorDesc.Desc desc, out Message.Params _params)
        {
            _params = null;
            desc = ErrorDesc.GetErrorCodeDesc((ErrorCode)code);
            if (desc != null)
            {
                // A Params object is created only when the description declares parameter types
                // and at least one argument was given.
                if (desc.paramTypes != null && !string.IsNullOrEmpty(desc.paramTypes) && args != null && args.Count > 0)
                {
                    _params = new Message.Params();
                }

                // ParseParams is called even when _params is still null; the later count check
                // decides whether any formatting happens.
                Message.ParseParams(ref _params, args, desc.paramTypes);

                if (_params != null && _params.Count > 0)
                {
                    object[] objs = new object[_params.Count];

                    for (int i = 0; i < _params.Count; i++)
                    {
                        objs[i] = _params[i].Value;
                    }
                    // For example, text "Need {0} items" with one parsed value 3 gives "Need 3
                    // items". With text "{0} {1}" and one value, Format throws and the catch runs.
                    try
                    {
                        return string.Format(desc.text, objs);
                    }
                    catch (System.Exception)
                    {
                        StringBuilder sb = StringUtils.newStringBuilder;
                        sb.Append("GetErrorCodeDesc:  args.Count: ");
                        sb.Append(args.Count);
                        for (int i = 0; i < args.Count; i++)
                        {
                            sb.Append("   ");
                            sb.Append(args[i]);
                        }
                        sb.Append("  P.Length: ");
                        sb.Append(objs.Length);
                        for (int i = 0; i < objs.Length; i++)
                        {
                            sb.Append("   ");
                            sb.Append(objs[i]);
                        }
                        ULogFile.sharedInstance.Log(sb.ToString());

                    }
                    // Reached only after a formatting failure, e.g. "Code = 5, Name = " followed
                    // by the ErrorCode name, or the number if the enum has no such member.
                    return string.Format("Code = {0}, Name = {1}", code, (ErrorCode)code);
                }
                else
                {
                    // With no parsed values, the raw text is returned, so any placeholders stay as
                    // written.
                    return desc.text;
                }
            }
            else
            {
                return UnknownError;
            }
        }
    }
}
