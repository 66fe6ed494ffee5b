/*
 * Records the screen through NatCorder, and the microphone too when a microphone source is set.
 * Play builds a clock, a recorder, a camera input and, if there is a source, an audio input. Stop
 * disposes the inputs and then the recorder. Stop needs a Play before it, since the camera input
 * and the recorder exist only between the two calls.
 */
using UnityEngine;
using NatCorder;
using NatCorder.Clocks;
using NatCorder.Inputs;

public class VideoMaker : Singleton<VideoMaker>
{
    private MP4Recorder m_Recorder = null;
    private RealtimeClock m_Clock = null;
    private CameraInput m_CameraInput = null;
    private AudioInput m_AudioInput = null;
    private AudioSource m_MicrophoneSource = null;
    private bool m_IsRecording = false;

    public bool IsRecording
    {
        get { return m_IsRecording; }
    }

    public AudioSource MicrophoneSource
    {
        get { return m_MicrophoneSource; }
        set { m_MicrophoneSource = value; }
    }

    /// <summary>
    /// 开始录屏
    /// </summary>
    public void Play()
    {
        // 44100 Hz mono is used unless the microphone source has a clip, whose rate and channel
        // count then take its place.
        int sampleRate = 44100;
        int channelCount = 1;
        if (m_MicrophoneSource != null && m_MicrophoneSource.clip != null)
        {
            sampleRate = m_MicrophoneSource.clip.frequency;
            channelCount = m_MicrophoneSource.clip.channels;
        }
        m_Clock = new RealtimeClock();
        m_Recorder = new MP4Recorder(Screen.width, Screen.height, Application.targetFrameRate, sampleRate, channelCount, OnRecordingFinished);
        m_CameraInput = new CameraInput(m_Recorder, m_Clock, Camera.main);
        // Without a microphone source the video is recorded with no audio input.
        if (m_MicrophoneSource != null)
        {
            m_AudioInput = new AudioInput(m_Recorder, m_Clock, m_MicrophoneSource);
        }
        m_IsRecording = true;
    }

    /// <summary>
    /// 结束录屏
    /// </summary>
    public void Stop()
    {
        // The inputs are disposed before the recorder, which writes its file when it is disposed.
        m_CameraInput.Dispose();
        m_CameraInput = null;
        if (m_AudioInput != null)
        {
            m_AudioInput.Dispose();
            m_AudioInput = null;
        }
        // Disposing the recorder finishes the file and calls OnRecordingFinished.
        m_Recorder.Dispose();
        m_Recorder = null;
        m_IsRecording = false;
    }

    private void OnRecordingFinished(string path)
    {
        Debug.Log(path);
    }
}
