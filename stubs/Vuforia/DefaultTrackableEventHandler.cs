// Stand-in for Vuforia's tracker side of an image target.
using UnityEngine;

namespace Vuforia
{
    public class DefaultTrackableEventHandler : MonoBehaviour
    {
        /// <summary>
        /// Called by the host when the camera finds or loses this target.
        /// </summary>
        public void SetTracked(bool found)
        {
            if (found)
            {
                OnTrackingFound();
            }
            else
            {
                OnTrackingLost();
            }
        }

        protected virtual void OnTrackingFound()
        {
            SetChildrenEnabled(true);
        }

        protected virtual void OnTrackingLost()
        {
            SetChildrenEnabled(false);
        }

        private void SetChildrenEnabled(bool isEnabled)
        {
            foreach (var childRenderer in GetComponentsInChildren<Renderer>(true))
            {
                childRenderer.enabled = isEnabled;
            }
            foreach (var childCollider in GetComponentsInChildren<Collider>(true))
            {
                childCollider.enabled = isEnabled;
            }
        }
    }
}
