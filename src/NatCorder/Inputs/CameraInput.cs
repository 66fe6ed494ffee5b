/*
 * Captures frames from one or more cameras into a media recorder on each dispatched frame event.
 * The constructor subscribes OnFrame and Dispose unsubscribes it. Between them, every Nth event
 * acquires a recorder frame, renders each camera into it in array order, puts each camera's own
 * target back, and commits the frame with the clock's timestamp.
 */
using System;
using UnityEngine;
using DispatchUtility = NatCorder.Dispatch.DispatchUtility;
using Clock = NatCorder.Clocks.IClock;
namespace NatCorder.Inputs {

    using Docs;

    [Doc("CameraInput")]
    public sealed class CameraInput : IDisposable {

        #region --Client API--
        [Doc("CameraInputNthFrame", "CameraInputNthFrameDiscussion"), Code("RecordGIF")]
        public int recordEveryNthFrame = 1;
     
        [Doc("CameraInputCtor")]
        public CameraInput (IMediaRecorder mediaRecorder, Clock clock, params Camera[] cameras) {
            this.mediaRecorder = mediaRecorder;
            this.cameras = cameras;
            this.clock = clock;
            DispatchUtility.onFrame += OnFrame;
        }

        [Doc("CameraInputDispose")]
        public void Dispose () => DispatchUtility.onFrame -= OnFrame;
        #endregion


        #region --Operations--

        private readonly IMediaRecorder mediaRecorder;
        private readonly Camera[] cameras;
        private readonly Clock clock;
        private int frameCount;

        /// <summary>
        /// The counter increments on every event. With recordEveryNthFrame = 3, events 0, 3 and 6
        /// are recorded and the rest return early.
        /// </summary>
        private void OnFrame () {
            // Check frame
            if (frameCount++ % recordEveryNthFrame != 0) return;
            // Render
            var frame = mediaRecorder.AcquireFrame();
            foreach (var camera in cameras) {
                var oldTarget = camera.targetTexture;
                camera.targetTexture = frame;
                camera.Render();
                // Restoring the previous target leaves the camera rendering wherever it did before
                // capture.
                camera.targetTexture = oldTarget;
            }
            // Commit
            mediaRecorder.CommitFrame(frame, clock.Timestamp);
        }
        #endregion
    }
}
