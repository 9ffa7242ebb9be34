/*
 * Steers a Character toward random nearby objects on the ground mask. FixedUpdate holds one target
 * and calls GetTarget only when it has none. GetTarget is throttled and returns null between
 * searches. Difficulty sets the search radius, and Easy bots also use one full-radius cast and do
 * not steer while airborne. OnEnable fills in the radius, character and mask that the other
 * callbacks read.
 */
using System.Collections.Generic;
using ru.alvivex.game.Data;
using UnityEngine;

namespace ru.alvivex.game.Level
{
    public class BotController : MonoBehaviour
    {
        /// <summary>
        /// Search radius for each difficulty; OnEnable throws if Difficult has no entry here.
        /// </summary>
        private static readonly Dictionary<BotDifficult,int> SeekRadius = new Dictionary<BotDifficult, int>
        {
            {BotDifficult.Easy, 2},
            {BotDifficult.Normal, 2},
            {BotDifficult.Hard, 4},
        }; 
        public BotDifficult Difficult;

        private Vector3 _nextTarget = Vector3.zero;
        private GameObject _nextTargetGameObject;
        private double _targetLastTimeUpdate;
        private float _maxSeekRadius;
        private RaycastHit[] _tempRaycastHits = new RaycastHit[9];
        private int _groundMask;
        private Character _character;

        public void OnEnable()
        {
            _maxSeekRadius = SeekRadius[Difficult];
            _character = GetComponent<Character>();
            _groundMask = k.Layers.onlyIncluding(new[] { 8 });
        }

        public void OnDisable()
        {
            // Stops the character so it doesn't keep the last direction after the bot is disabled.
            _character.moveDirection = Vector3.zero;
        }

        public void FixedUpdate()
        {
            // Easy bots leave moveDirection unchanged while airborne.
            if (Difficult == BotDifficult.Easy && !_character.IsGrounded()) return;
            if (_nextTargetGameObject == null)
            {
                _nextTargetGameObject = GetTarget();
                // The target's position is copied once, so if the object moves later the bot still
                // heads to the old spot.
                if (_nextTargetGameObject)
                    _nextTarget = _nextTargetGameObject.transform.position;
            }
            var pos = transform.position;
            var moveDir = _nextTarget - pos;
            moveDir.y = 0;
            var currentDistance = moveDir.magnitude;
            // Without a target, or once within 0.5 or at or beyond the seek radius, the target is
            // dropped. The bot stops for this step and searches again next step.
            if (_nextTargetGameObject != null && currentDistance > 0.5f && currentDistance < _maxSeekRadius)
            {
                moveDir.Normalize();
            }
            else
            {
                _nextTarget = Vector3.zero;
                _nextTargetGameObject = null;
                moveDir = Vector3.zero;
            }

            _character.moveDirection = moveDir;
        }

        private GameObject GetTarget()
        {
            // Searches at most once every 0.25 s of real time; calls in between return null.
            if (_targetLastTimeUpdate + 0.25 > Time.realtimeSinceStartup) return null;
            _targetLastTimeUpdate = Time.realtimeSinceStartup;
            var pos = transform.position;
            var direction = transform.forward;
            var objectsFound = 0;
            var radius = 0f;
            if (Difficult == BotDifficult.Easy)
            {
                radius = _maxSeekRadius;
                objectsFound =
                    Physics.SphereCastNonAlloc(pos, radius, direction, _tempRaycastHits, 0, _groundMask, QueryTriggerInteraction.Ignore);
            }
            else
            {
                radius = 1;
                // Grows the radius by 1 until something is hit: with Hard (4) it tries 1, 2, 3 and
                // 4, and with Normal (2) it tries 1 and 2.
                do
                {
                    objectsFound = Physics.SphereCastNonAlloc(pos, radius, direction, _tempRaycastHits, 0, _groundMask, QueryTriggerInteraction.Ignore);
                    radius++;
                } while (objectsFound == 0 && radius <= _maxSeekRadius);
            }

            if (objectsFound > 0)
            {
                // Random.Range with int bounds excludes the upper one, so any of the found hits
                // can be chosen.
                var ray = _tempRaycastHits[Random.Range(0, objectsFound)];
                return ray.transform.gameObject;
            }

            return null;
        }

        public void OnDrawGizmos()
        {
            Gizmos.DrawWireSphere(transform.position, _maxSeekRadius);
        }
    }
}
