/*
 * Assigns Camera.main to the Canvas's worldCamera each time this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScreenSpaceCameraAutoCamera : MonoBehaviour
    {
        private void OnEnable()
        {
            GetComponent<Canvas>().worldCamera = Camera.main;
        }
    }
}
