/*
 * Describes how an error text is shown. Desc pairs the text and its parameter types with DescType
 * flags taken from a bit enum.
 */
using UnityEngine;
using GameLogic;

namespace GameLogic
{
    public partial class ErrorDesc
    {
        public class Desc
        {
            public string text;
            public string paramTypes;
            public DescType enumValue;
            
            public Desc(string t, string types, DescType value = DescType.Tips)
            {
                text = t;
                paramTypes = types;
                enumValue = value;
            }
        }
        
        public enum DescType
        {
            /// <summary>
            /// The members up to Will_All are each a single bit, so they can be combined with |.
            /// </summary>
            Default     = 0,
            Tips		= 1,
            Hide		= 2,
            Chat		= 4,
            Msgbox		= 8,
            Fatal		= 16,
            Normal      = 32,
            Console     = 64,
            Log         = 128,
            Report      = 256,
            BroadC      = 512,
            Line        = 1024,
            Msg         = 2048,
            Will_All    = 4096,
            // These three include Hide, so none of them shows anything.
            HideOnlyNewLine = Hide | 8192,
            Clear_All   = Hide | 16384,
            /// <summary>
            /// Combines the first five bits: 1|2|4|8|16 = 31.
            /// </summary>
            All         = Tips | Hide | Chat | Msgbox | Fatal,

        }
    }
}
