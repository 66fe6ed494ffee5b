/*
 * Abstract contract for allocating a render texture of a given size and reading a rendered frame
 * back, delivering the result as an IntPtr to a handler.
 */
using System;
using UnityEngine;

namespace NatCorder.Readback {

    public abstract class ReadbackContext : IDisposable {

        #region --Client API--
        public abstract RenderTexture Allocate (int width, int height);

        public abstract void Readback (RenderTexture frame, Action<IntPtr> handler);
        
        public abstract void Dispose ();
        #endregion
    }
}
