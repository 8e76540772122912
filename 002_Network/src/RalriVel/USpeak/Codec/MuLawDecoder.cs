/*
 * Converts 8-bit mu-law audio samples to 16-bit PCM. A static constructor fills a lookup table
 * once with Decode, and MuLawDecode maps each input byte through that table.
 */
using UnityEngine;

namespace RalriVel.USpeak.Codec
{
    public class MuLawDecoder
    {
        /// <summary>
        /// Indexed by the raw mu-law byte and built before any call to MuLawDecode.
        /// </summary>
        private static readonly short[] muLawToPcmMap;

        static MuLawDecoder()
        {
            muLawToPcmMap = new short[0x100];
            for (byte i = 0; i < byte.MaxValue; i++)
            {
                muLawToPcmMap[i] = Decode(i);
            }
        }

        public static short[] MuLawDecode(byte[] data)
        {
            int len = data.Length;
            short[] outBuffer = new short[len];
            for (int n = 0; n < len; n++)
            {
                outBuffer[n] = muLawToPcmMap[data[n]];
            }
            return outBuffer;
        }

        private static short Decode(byte mulaw)
        {
            // Mu-law bytes are stored inverted, so the bits are flipped first. For example, 0x00
            // becomes 0xFF: sign set, exponent 7, mantissa 15, giving 31, 63, 32256, 32124 and
            // finally -32124.
            mulaw = (byte)~mulaw;

            var sign = mulaw & 0x80;

            var exponent = (mulaw & 0x70) >> 4;

            var mantissa = mulaw & 0x0F;

            mantissa |= 0x10; // this sets the MSB of our 7 bit word to 1
            mantissa <<= 1;
            mantissa += 0x01;
            mantissa <<= exponent + 2;
            mantissa -= 0x84;

            int sRes = sign != 0 ? -1 * mantissa : mantissa;

            return (short)sRes;
        }
    }
}
