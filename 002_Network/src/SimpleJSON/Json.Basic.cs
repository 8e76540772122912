/*
 * Holds a JSON leaf value as a string and writes it in a compact binary form. The serializer
 * chooses the binary type by comparing round-tripped strings. The static JSON class offers a
 * shared, reusable StringBuilder and a parse entry point that clears that builder before handing
 * the text to JSONNode.Parse.
 */
using System;
using System.IO;
using System.Text;
using Common;

namespace SimpleJSON
{
    // Doubles as both a data container and its own serializer.
    // When set to string data, as_int, as_double, and as_bool will
    // try to interpret the string as that data.
    public class JSONData : JSONNode
    {
        private string m_Data;

        public JSONData(string aData)
        {
            m_Data = aData;
        }
        /// <summary>
        /// The numeric and bool constructors go through the As* setters, so the value is stored in
        /// m_Data as its string form.
        /// </summary>
        public JSONData(float aData)
        {
            AsFloat = aData;
        }
        public JSONData(double aData)
        {
            AsDouble = aData;
        }
        public JSONData(bool aData)
        {
            AsBool = aData;
        }
        public JSONData(int aData)
        {
            AsInt = aData;
        }

        public override string Value
        {
            get
            {
                return m_Data;
            }
            set
            {
                m_Data = value; 
            }
        }


        public override string ToString()
        {
            return "\"" + Escape(m_Data) + "\"";
        }
        /// <summary>
        /// The prefix is ignored, so a leaf prints the same at any indentation depth.
        /// </summary>
        public override string ToString(string aPrefix)
        {
            return "\"" + Escape(m_Data) + "\"";
        }


        /// <summary>
        /// Tries Int, Float, Double and Bool in that order. For each, it converts the stored string
        /// to that type and back through a temporary node. The first type whose result is the
        /// identical string wins, and its tag and value are written. If none match exactly, the
        /// string is written under the Value tag. The order means a string that round-trips as an
        /// int is always stored as Int, never as Float or Double.
        /// </summary>
        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            var tmp = new JSONData(string.Empty);

            tmp.AsInt = AsInt;
            if (tmp.m_Data == this.m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.Int);
                aWriter.Write(AsInt);
                return;
            }
            tmp.AsFloat = AsFloat;
            if (tmp.m_Data == this.m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.Float);
                aWriter.Write(AsFloat);
                return;
            }
            tmp.AsDouble = AsDouble;
            if (tmp.m_Data == this.m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.Double);
                aWriter.Write(AsDouble);
                return;
            }

            tmp.AsBool = AsBool;
            if (tmp.m_Data == this.m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.Bool);
                aWriter.Write(AsBool);
                return;
            }
            aWriter.Write((byte)JSONBinaryTag.Value);
            aWriter.Write(m_Data);
        }
    } // End of JSONData

    // Splits a json string into a JSON tree
    public static class JSON
    {
        public static StringBuilder _jsonSB_single = new StringBuilder();
        /// <summary>
        /// Every read resets the one shared builder to empty. Text built from an earlier read is
        /// therefore lost at the next access, including the clear inside Parse.
        /// </summary>
        public static StringBuilder jsonSB_single
        {
            get
            {
                _jsonSB_single.Length = 0;
                return _jsonSB_single;
            }
        }

        /// <summary>
        /// Returns a fresh builder on each access, for callers that must not share the static one.
        /// </summary>
        public static StringBuilder newSB
        {
            get
            {
                return new StringBuilder();
            }
        }

        public static JSONNode Parse(string aJSON)
        {
            _jsonSB_single.Length = 0;
            return JSONNode.Parse(aJSON);
        }
    } // End of JSON
} // End of SimpleJSON namespace
