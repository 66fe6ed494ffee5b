// Stand-in for the NatCorder recording plug-in's recorder interface, written from its callers, since the plug-in's code can't be had.
using System;
using UnityEngine;

namespace NatCorder
{
    public interface IMediaRecorder : IDisposable
    {
        RenderTexture AcquireFrame();

        void CommitFrame(RenderTexture frame, long timestamp);

        void CommitSamples(float[] sampleBuffer, long timestamp);
    }
}
