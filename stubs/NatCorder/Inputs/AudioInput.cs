// Stand-in for the NatCorder recording plug-in's audio input, written from its callers, since the plug-in's code can't be had.
using System;
using UnityEngine;
using NatCorder.Clocks;
using NatCorder.Dispatch;

namespace NatCorder.Inputs
{
    public sealed class AudioInput : IDisposable
    {
        private readonly IMediaRecorder m_Recorder;
        private readonly IClock m_Clock;
        private readonly AudioSource m_AudioSource;

        public AudioInput(IMediaRecorder recorder, IClock clock, AudioSource audioSource)
        {
            m_Recorder = recorder;
            m_Clock = clock;
            m_AudioSource = audioSource;
            DispatchUtility.onFrame += OnFrame;
        }

        public void Dispose()
        {
            DispatchUtility.onFrame -= OnFrame;
        }

        private void OnFrame()
        {
            var clip = m_AudioSource.clip;
            if (!m_AudioSource.isPlaying || clip == null)
            {
                return;
            }
            // The samples played this frame end at the play head; the read starts that many
            // sample frames before it, or at the clip's start.
            int frames = (int)(clip.frequency * Time.deltaTime);
            int count = frames * clip.channels;
            if (count <= 0)
            {
                return;
            }
            var buffer = new float[count];
            clip.GetData(buffer, Math.Max(0, m_AudioSource.timeSamples - frames));
            m_Recorder.CommitSamples(buffer, m_Clock.Timestamp);
        }
    }
}
