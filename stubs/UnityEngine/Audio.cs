// Stand-in for Unity's audio classes and the phone's microphone (part of the engine stand-in). The microphone
// is a WAV file that the host names; with none there is no device.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float[] m_Loop = new float[0];
        public int samples, frequency, channels = 1;

        /// <summary>The clip's samples from an offset; the clip repeats its source as long as it is.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            for (var i = 0; i < data.Length; i++)
            {
                data[i] = m_Loop.Length == 0 ? 0 : m_Loop[(offsetSamples + i) % m_Loop.Length];
            }
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public int timeSamples;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public static class Microphone
    {
        static AudioClip s_Clip;
        static float s_StartTime;

        /// <summary>The host's WAV file (16-bit PCM, first channel) that stands for the microphone's input.</summary>
        public static string inputFile { get; set; }

        public static string[] devices => inputFile == null ? new string[0] : new[] { "Microphone " + Path.GetFileName(inputFile) };

        /// <summary>A clip of the given length that gives the file's samples, looping; it is not allocated whole.</summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            s_StartTime = Time.time;
            return s_Clip = new AudioClip { name = deviceName, m_Loop = ReadWav(inputFile), samples = lengthSec * frequency, frequency = frequency };
        }

        /// <summary>How many samples game time has written into the clip since Start.</summary>
        public static int GetPosition(string deviceName) => s_Clip is null ? 0 : (int)((Time.time - s_StartTime) * s_Clip.frequency) % s_Clip.samples;

        /// <summary>Stops the recording; destroying its clip alone does not.</summary>
        public static void End(string deviceName) => s_Clip = null;

        static float[] ReadWav(string file)
        {
            var bytes = File.ReadAllBytes(file);
            var channels = 1;
            for (var at = 12; at + 8 <= bytes.Length; at += 8 + BitConverter.ToInt32(bytes, at + 4))
            {
                var id = Encoding.ASCII.GetString(bytes, at, 4);
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(bytes, at + 10);
                }
                else if (id == "data")
                {
                    var samples = new float[Math.Min(BitConverter.ToInt32(bytes, at + 4), bytes.Length - at - 8) / (2 * channels)];
                    for (var i = 0; i < samples.Length; i++)
                    {
                        samples[i] = BitConverter.ToInt16(bytes, at + 8 + i * 2 * channels) / 32768f;
                    }
                    return samples;
                }
            }
            return new float[0];
        }
    }
}
