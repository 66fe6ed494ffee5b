// Stand-in for the NatCorder recording plug-in's frame dispatcher, written from its callers, since the plug-in's code can't be had.
using System;
using UnityEngine;

namespace NatCorder.Dispatch
{
    public sealed class DispatchUtility : MonoBehaviour
    {
        private static DispatchUtility s_Instance;
        private static Action s_OnFrame;

        /// <summary>
        /// Raised once per frame, after the frame's updates.
        /// </summary>
        public static event Action onFrame
        {
            add
            {
                if (s_Instance == null)
                {
                    s_Instance = new GameObject("DispatchUtility").AddComponent<DispatchUtility>();
                }
                s_OnFrame += value;
            }
            remove
            {
                s_OnFrame -= value;
            }
        }

        private void LateUpdate()
        {
            if (s_OnFrame != null)
            {
                s_OnFrame();
            }
        }
    }
}
