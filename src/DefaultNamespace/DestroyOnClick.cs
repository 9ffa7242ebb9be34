/*
 * Destroys its GameObject when the mouse is pressed over the object's collider.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class DestroyOnClick : MonoBehaviour
    {
        private void OnMouseDown()
        {
            Destroy(gameObject);
        }
    }
}
