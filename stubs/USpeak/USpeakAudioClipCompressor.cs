// Stands in for USpeak's clip compressor, the part of the USpeak voice library that the client's
// own USpeak files (002_Network/src/RalriVel/USpeak) lack: a clip is turned into mono mu-law bytes
// at the band's rate, and back through their MuLawDecoder. It uses those files' types, so
// Game.csproj compiles it (Stubs.csproj leaves it out).
using UnityEngine;
using RalriVel.USpeak.Codec;

namespace RalriVel.USpeak.Core
{
    public class USpeakAudioClipCompressor
    {
        private const int MuLawBias = 0x84;
        private const int MuLawClip = 32635;

        /// <summary>
        /// Narrow band is 8 kHz, wide band 16 kHz (the rate the chat records its voice at).
        /// </summary>
        private static int GetFrequency(BandMode mode)
        {
            return mode == BandMode.Narrow ? 8000 : 16000;
        }

        /// <summary>
        /// One byte a sample: the clip is mixed down to mono, taken at the band's rate and scaled
        /// by gain. length receives the number of samples.
        /// </summary>
        public static byte[] CompressAudioClip(AudioClip clip, ref int length, BandMode mode, float gain)
        {
            int channels = Mathf.Max(1, clip.channels);
            float[] source = new float[clip.samples * channels];
            clip.GetData(source, 0);

            int frequency = GetFrequency(mode);
            length = (int)((long)clip.samples * frequency / Mathf.Max(1, clip.frequency));
            byte[] data = new byte[length];
            for (int i = 0; i < length; i++)
            {
                int frame = (int)((long)i * clip.frequency / frequency);
                float sample = 0f;
                for (int c = 0; c < channels; c++)
                {
                    sample += source[frame * channels + c];
                }
                sample = Mathf.Clamp(sample / channels * gain, -1f, 1f);
                data[i] = MuLawEncode((short)(sample * short.MaxValue));
            }
            return data;
        }

        /// <summary>
        /// samples 0 takes every sample the data holds.
        /// </summary>
        public static AudioClip DecompressAudioClip(byte[] data, int samples, int channels, bool threeD, BandMode mode, float gain)
        {
            short[] pcm = MuLawDecoder.MuLawDecode(data);
            channels = Mathf.Max(1, channels);
            if (samples <= 0 || samples * channels > pcm.Length)
            {
                samples = pcm.Length / channels;
            }
            float[] output = new float[samples * channels];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = Mathf.Clamp(pcm[i] / 32768f * gain, -1f, 1f);
            }
            AudioClip clip = AudioClip.Create("clip", samples, channels, GetFrequency(mode), threeD, false);
            clip.SetData(output, 0);
            return clip;
        }

        private static byte MuLawEncode(short pcm)
        {
            int sign = pcm < 0 ? 0x80 : 0;
            int sample = pcm < 0 ? -pcm : pcm;
            if (sample > MuLawClip)
            {
                sample = MuLawClip;
            }
            sample += MuLawBias;

            int exponent = 7;
            for (int mask = 0x4000; (sample & mask) == 0 && exponent > 0; mask >>= 1)
            {
                exponent--;
            }
            int mantissa = (sample >> (exponent + 3)) & 0x0F;
            return (byte)~(sign | (exponent << 4) | mantissa);
        }
    }
}
