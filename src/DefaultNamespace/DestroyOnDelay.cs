/*
 * Destroys its GameObject Delay seconds after Start, one second by default.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class DestroyOnDelay : MonoBehaviour
    {
        public float Delay = 1f;

        public void Start()
        {
            Destroy(gameObject, Delay);
        }
    }
}
