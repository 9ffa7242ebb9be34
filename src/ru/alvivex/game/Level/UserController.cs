/*
 * Drives the Character on the same object from the keyboard: each frame the input axes set its
 * walking direction and Space asks it to jump.
 */
using UnityEngine;

namespace ru.alvivex.game.Level
{
    public class UserController : MonoBehaviour
    {
        private Character _character;

        private void OnEnable()
        {
            _character = GetComponent<Character>();
        }

        private void OnDisable()
        {
            // Zeroing the direction stops the walk once input stops feeding it.
            _character.moveDirection = Vector3.zero;
        }

        private void Update()
        {
            _character.moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
            if (Input.GetKeyDown(KeyCode.Space))
            {
                _character.Jump();
            }
        }
    }
}
