/*
 * Switches Cinemachine virtual cameras in "SampleScene" by priority. The chosen camera gets
 * int.MaxValue and the six known cameras get int.MinValue. Each camera is looked up by name on
 * every call. Init takes the brain from the main camera and subscribes to its camera-activated
 * event, then selects the main menu camera while the brain is disabled. It then re-enables the
 * brain and forces one evaluation. The last requested name is kept in
 * _currentCinemachineCameraName, and OnCameraActivated reapplies it after every live camera
 * change, so that camera keeps winning. The game and observer cameras follow a target set through
 * SetCameraTarget.
 */
using System;
using Cinemachine;
using DG.Tweening;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Utils;
using UnityEngine;

namespace ru.alvivex.game
{
    public class SampleSceneCameraManager : BaseSceneManager
    {
        public GameObject СurrentCameraTarget;
        private Camera _mainCamera;
        private CinemachineBrain _cinemachineBrain;
        private string _currentCinemachineCameraName;

        protected override string GetSceneName()
        {
            return "SampleScene";
        }

        protected override void Init()
        {
            _mainCamera = Camera.main;
            _cinemachineBrain = _mainCamera.GetComponent<CinemachineBrain>();
            _cinemachineBrain.m_CameraActivatedEvent
                .AddListener(OnCameraActivated);

            _cinemachineBrain.enabled = false;

            // Activate some camera without animation to sync
            GameObjectUtils.FindDescendentTransformByPathOnRootTransform(
                    "PreMainMenuVirtualCamera")
                .gameObject.SetActive(false);
            ActivateMainMenuCamera();
            _cinemachineBrain.enabled = true;
            _cinemachineBrain.ManualUpdate();
        }

        /// <summary>
        /// Forces the brain to evaluate immediately, the same step that ends Init.
        /// </summary>
        public void UpateCameras()
        {
            _cinemachineBrain.ManualUpdate();
        }

        protected override void Release()
        {
            // Guards on the main camera, so Release does nothing when Init never found one.
            if (_mainCamera != null)
            {
                _cinemachineBrain.m_CameraActivatedEvent
                    .RemoveListener(OnCameraActivated);
            }
        }

        /// <summary>
        /// A null target leaves Follow and LookAt unchanged on both cameras but still clears the
        /// stored target.
        /// </summary>
        public void SetCameraTarget(GameObject target)
        {
            if (target != null)
            {
                GameObjectUtils.FindDescendentTransformByPathOnRootTransform(
                        "GameVirtualCamera")
                    .GetComponent<CinemachineVirtualCamera>().Follow = target.transform;
                GameObjectUtils.FindDescendentTransformByPathOnRootTransform(
                        "GameVirtualCamera")
                    .GetComponent<CinemachineVirtualCamera>().LookAt = target.transform;

                GameObjectUtils.FindDescendentTransformByPathOnRootTransform(
                        "ObserverVirtualCamera")
                    .GetComponent<CinemachineVirtualCamera>().Follow = target.transform;
                GameObjectUtils.FindDescendentTransformByPathOnRootTransform(
                        "ObserverVirtualCamera")
                    .GetComponent<CinemachineVirtualCamera>().LookAt = target.transform;


                // Name compares the live camera's GameObject name; PreviousStateIsValid = false
                // makes the observer cut to the new target instead of damping from the old one.
                if (_cinemachineBrain.ActiveVirtualCamera.Name ==
                    "ObserverVirtualCamera")
                {
                    GameObjectUtils.FindDescendentTransformByPathOnRootTransform(
                            "ObserverVirtualCamera")
                        .GetComponent<CinemachineVirtualCamera>().PreviousStateIsValid = false;
                }
            }

            СurrentCameraTarget = target;
        }

        private void DeactivateCamera(string name)
        {
            GameObjectUtils.FindDescendentTransformByPathOnRootTransform(name).gameObject
                .SetActive(false);
        }

        /// <summary>
        /// The name is stored before the check, so a request made while no camera is live is still
        /// applied later by OnCameraActivated.
        /// </summary>
        private void ActivateCamera(string name, bool force = false)
        { 
            _currentCinemachineCameraName = name;
            // All public callers pass force = false, so priorities change only when a virtual
            // camera is already live.
            if (_cinemachineBrain.ActiveVirtualCamera != null || force)
            {
                GameObjectUtils.FindDescendentTransformByPathOnRootTransform(
                        "PreMainMenuVirtualCamera")
                    .GetComponent<CinemachineVirtualCamera>().Priority = int.MinValue;
                GameObjectUtils.FindDescendentTransformByPathOnRootTransform(
                        "MainMenuVirtualCamera")
                    .GetComponent<CinemachineVirtualCamera>().Priority = int.MinValue;
                GameObjectUtils.FindDescendentTransformByPathOnRootTransform(
                        "ShopVirtualCamera")
                    .GetComponent<CinemachineVirtualCamera>().Priority = int.MinValue;
                GameObjectUtils.FindDescendentTransformByPathOnRootTransform(
                        "StartVirtualCamera")
                    .GetComponent<CinemachineVirtualCamera>().Priority = int.MinValue;
                GameObjectUtils.FindDescendentTransformByPathOnRootTransform(
                        "GameVirtualCamera")
                    .GetComponent<CinemachineVirtualCamera>().Priority = int.MinValue;
                GameObjectUtils.FindDescendentTransformByPathOnRootTransform(
                        "ObserverVirtualCamera")
                    .GetComponent<CinemachineVirtualCamera>().Priority = int.MinValue;
                
                // The stored name is null only if no camera was ever requested, which is possible
                // when OnCameraActivated calls this.
                if (_currentCinemachineCameraName != null)
                {
                    GameObjectUtils.FindDescendentTransformByPathOnRootTransform(
                            _currentCinemachineCameraName)
                        .GetComponent<CinemachineVirtualCamera>().Priority = int.MaxValue;

                }
            }
        }

        public void ActivatePreMainMenuCamera()
        {
            ActivateCamera("PreMainMenuVirtualCamera", false);
        }

        public void ActivateMainMenuCamera()
        {
            ActivateCamera("MainMenuVirtualCamera", false);
        }

        public void ActivateShopCamera()
        {
            ActivateCamera("ShopVirtualCamera", false);
        }

        public void ActivateStartCamera()
        {
            ActivateCamera("StartVirtualCamera", false);
        }

        public void StartMoveStartCamera(Action callback)
        {
            var startVirtualCamera = GameObjectUtils.FindDescendentTransformByPathOnRootTransform(
                    "StartVirtualCamera")
                .GetComponent<CinemachineVirtualCamera>();
            var dolly = startVirtualCamera.GetCinemachineComponent<CinemachineTrackedDolly>();
            // Tweens the dolly's path position from its current value to 1 over 6 s after a 1 s
            // delay, so it arrives 7 s after the call.
            DOTween.To(() => dolly.m_PathPosition, value => dolly.m_PathPosition = value, 1f, 6f)
                .SetDelay(1f).SetEase(Ease.Linear);

            // A MonoBehaviour callback runs by method name 7 s later, when the dolly arrives; any
            // other callback runs right away. Invoke by name works only for a parameterless method
            // declared on that component, so lambdas and methods of other objects do not fit this
            // path.
            if (callback.Target is MonoBehaviour)
            {
                (callback.Target as MonoBehaviour).Invoke(callback.Method.Name, 7f); 
            }
            else
            {
                callback();
            }
        }

        /// <summary>
        /// The four menu cameras are switched off, but the observer camera stays active so
        /// ActivateObserverCamera can still take over.
        /// </summary>
        public void ActivateGameCamera()
        {
            ActivateCamera("GameVirtualCamera", false);
            DeactivateCamera("PreMainMenuVirtualCamera");
            DeactivateCamera("MainMenuVirtualCamera");
            DeactivateCamera("StartVirtualCamera");
            DeactivateCamera("ShopVirtualCamera");
        }

        public void ActivateObserverCamera()
        {
            ActivateCamera("ObserverVirtualCamera", false);
        }

        /// <summary>
        /// Both arguments are ignored; the handler only reasserts the remembered camera's priority.
        /// </summary>
        private void OnCameraActivated(ICinemachineCamera arg0, ICinemachineCamera arg1)
        {
            ActivateCamera(_currentCinemachineCameraName, false);
        }
    }
}
