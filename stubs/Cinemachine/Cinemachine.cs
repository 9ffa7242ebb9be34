// Stands in for Cinemachine: virtual cameras with priorities and the brain that makes the highest one live.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        string Name { get; }
    }

    public class CinemachineVirtualCamera : MonoBehaviour, ICinemachineCamera
    {
        public int Priority = 10;
        public Transform Follow;
        public Transform LookAt;

        public bool PreviousStateIsValid { get; set; } = true;

        public string Name => name;

        public T GetCinemachineComponent<T>() where T : Component => GetComponent<T>();
    }

    public class CinemachineTrackedDolly : MonoBehaviour
    {
        public float m_PathPosition;
    }

    public class CinemachineBrain : MonoBehaviour
    {
        [Serializable]
        public class VcamActivatedEvent : UnityEvent<ICinemachineCamera, ICinemachineCamera>
        {
        }

        public VcamActivatedEvent m_CameraActivatedEvent = new VcamActivatedEvent();
        private CinemachineVirtualCamera _live;

        public ICinemachineCamera ActiveVirtualCamera => _live != null ? _live : null;

        public void ManualUpdate()
        {
            CinemachineVirtualCamera best = null;
            foreach (var cam in StandIn.Active<CinemachineVirtualCamera>())
            {
                // Ties keep the first camera found, where Cinemachine favours the one activated
                // most recently.
                if (best is null || cam.Priority > best.Priority)
                {
                    best = cam;
                }
            }
            if (best == _live)
            {
                return;
            }
            var old = ActiveVirtualCamera;
            // Switches at once and moves no camera, unlike the real brain, which blends and drives
            // the Unity camera.
            _live = best;
            if (best is not null)
            {
                m_CameraActivatedEvent.Invoke(best, old);
            }
        }

        private void LateUpdate()
        {
            ManualUpdate();
        }
    }
}
