// Stand-in for the NatCorder recording plug-in's MP4 recorder, written from its callers, since the plug-in's code can't be had. It stands for the phone's hardware video encoder, which is not rebuilt: it logs each frame and sample buffer to a text file.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace NatCorder
{
    public sealed class MP4Recorder : IMediaRecorder
    {
        private readonly int m_Width;
        private readonly int m_Height;
        private readonly int m_Framerate;
        private readonly Action<string> m_RecordingCallback;
        private readonly RenderTexture m_Frame;
        private readonly List<string> m_LogList = new List<string>();
        private int m_FrameCount;
        private int m_SampleBufferCount;

        public MP4Recorder(int width, int height, int framerate, int sampleRate, int channelCount, Action<string> recordingCallback)
        {
            m_Width = width;
            m_Height = height;
            m_Framerate = framerate;
            m_RecordingCallback = recordingCallback;
            m_Frame = new RenderTexture(width, height, 24);
        }

        // Frames are consumed when committed, so one texture serves every frame.
        public RenderTexture AcquireFrame()
        {
            return m_Frame;
        }

        public void CommitFrame(RenderTexture frame, long timestamp)
        {
            m_FrameCount++;
            m_LogList.Add("frame " + timestamp);
        }

        public void CommitSamples(float[] sampleBuffer, long timestamp)
        {
            m_SampleBufferCount++;
            m_LogList.Add("samples " + sampleBuffer.Length + " " + timestamp);
        }

        public void Dispose()
        {
            GameObject.Destroy(m_Frame);
            var path = Path.Combine(Application.persistentDataPath, "Video" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt");
            m_LogList.Insert(0, string.Format("{0}x{1} {2} fps, {3} frames, {4} sample buffers", m_Width, m_Height, m_Framerate, m_FrameCount, m_SampleBufferCount));
            File.WriteAllLines(path, m_LogList);
            if (m_RecordingCallback != null)
            {
                m_RecordingCallback(path);
            }
        }
    }
}
