/*
 * Moves characters by hand each physics step: Land casts downward for the highest ground hit,
 * snaps onto it and tells its Tile it is stood on, then gravity, clamped walking input, the push
 * from overlapping characters and booster pickups combine into one position change. A static list
 * of enabled characters lets each one find the others for pushes, and falling below DeathHeight
 * raises OnDead and destroys the object.
 */
using System.Collections.Generic;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Utils;
using UnityEngine;

namespace ru.alvivex.game.Level
{
    /// <summary>
    /// Kinematic: walks along moveDirection while Moveable, stands on the layer-8 tile found by a
    /// ray downwards, falls with its own gravity, and dies below the water.
    /// </summary>
    public class Character : MonoBehaviour
    {
        /// <summary>
        /// Walk speed at full input; longer input is clamped to length 1, so diagonals are no
        /// faster.
        /// </summary>
        private const float Speed = 3f;
        private const float Radius = 0.3f;
        // The pivot rests this high above a tile's top face (the lift of the start positions).
        private const float FootHeight = 0.125f;
        private const float Gravity = 20f;
        /// <summary>
        /// With Gravity 20 a normal jump rises about 36/40 = 0.9 units and a boosted one about
        /// 81/40, roughly 2.
        /// </summary>
        private const float JumpSpeed = 6f;
        private const float BoostedJumpSpeed = 9f;
        private const float PushSpeed = 4f;
        private const float BoostedPushSpeed = 7f;
        /// <summary>
        /// Push speed lost per second: a push of 4 fades in 0.4 s, one of 7 in 0.7 s.
        /// </summary>
        private const float PushDecay = 10f;
        private const float BoosterDistance = 0.8f;
        private const float DeathHeight = -1f;

        private static readonly List<Character> Characters = new List<Character>();
        /// <summary>
        /// Layer 8 only, mask 256: colliders on other layers do not hold a character up.
        /// </summary>
        private static readonly int GroundMask = k.Layers.onlyIncluding(8);
        // One death a frame: the next one is handled after this one's Destroy, so the scene sees the
        // dead user as gone and never ends a match twice.
        private static int _deathFrame = -1;

        public string Name;
        public ResourceStaticData SkinResourceStaticData;
        public ResourceStaticData TextSkinResourceStaticData;
        public CharacterEvent OnDead = new CharacterEvent();
        public bool Moveable = true;
        public Vector3 moveDirection;
        public bool PunchBoost;
        public bool JumpBoost;

        /// <summary>
        /// Reused buffer that keeps up to four ground hits per ray without allocating each step.
        /// </summary>
        private readonly RaycastHit[] _hits = new RaycastHit[4];
        private bool _grounded;
        private float _verticalSpeed;
        private Vector3 _push;
        private Transform _punchBooster;
        private Transform _jumpBooster;

        private void OnEnable()
        {
            Characters.RemoveAll(character => character == null);
            Characters.Add(this);
        }

        private void OnDisable()
        {
            Characters.Remove(this);
        }

        private void Start()
        {
            _punchBooster = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("PunchBooster");
            _jumpBooster = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("JumpBooster");
        }

        public bool IsGrounded()
        {
            return _grounded;
        }

        public void Jump()
        {
            if (Moveable && _grounded)
            {
                // Clearing it at once blocks a second jump before the next step, and the upward
                // speed makes Land skip its ray.
                _grounded = false;
                _verticalSpeed = JumpBoost ? BoostedJumpSpeed : JumpSpeed;
            }
        }

        public void StartDancing()
        {
            Moveable = false;
            moveDirection = Vector3.zero;
            GetComponent<Animator>().SetTrigger("Dance");
        }

        private void FixedUpdate()
        {
            var deltaTime = Time.deltaTime;
            var pos = transform.position;
            // Landing first means a supported character gets no gravity this step and its height
            // snaps to the tile.
            Land(ref pos, deltaTime);
            if (!_grounded)
            {
                _verticalSpeed -= Gravity * deltaTime;
            }

            var walk = Vector3.zero;
            if (Moveable)
            {
                walk = new Vector3(moveDirection.x, 0, moveDirection.z);
                if (walk.magnitude > 1)
                {
                    walk = walk.normalized;
                }
            }

            PushedByOthers(pos);
            pos += (walk * Speed + _push + Vector3.up * _verticalSpeed) * deltaTime;
            var push = _push.magnitude;
            // Linear fade without overshoot: a push of 4 loses 0.2 per 0.02 s step and is zeroed
            // after 20 steps.
            _push = push > PushDecay * deltaTime ? _push * ((push - PushDecay * deltaTime) / push) : Vector3.zero;
            if (Moveable && TakeBooster(_punchBooster, pos))
            {
                PunchBoost = true;
            }

            if (Moveable && TakeBooster(_jumpBooster, pos))
            {
                JumpBoost = true;
            }

            transform.position = pos;
            if (pos.y < DeathHeight && _deathFrame != Time.frameCount)
            {
                _deathFrame = Time.frameCount;
                // Disabling first takes it out of Characters and stops its steps before the OnDead
                // listeners run.
                enabled = false;
                OnDead.Invoke(this);
                Destroy(gameObject);
            }
        }

        private void Land(ref Vector3 pos, float deltaTime)
        {
            _grounded = false;
            // A rising character skips the ray, so a jump is not undone on its first step.
            if (_verticalSpeed > 0)
            {
                return;
            }

            // The ray reaches as far as this step's fall, so a fast fall does not pass through a tile.
            var count = Physics.RaycastNonAlloc(pos, -Vector3.up, _hits,
                FootHeight + 0.05f - _verticalSpeed * deltaTime, GroundMask, QueryTriggerInteraction.Ignore);
            // The highest hit wins, as the hits come in no set order; for example, falling at 10
            // per second in a 0.02 s step, the ray reaches 0.125 + 0.05 + 0.2 = 0.375 down.
            var best = -1;
            for (var i = 0; i < count; i++)
            {
                if (best < 0 || _hits[i].point.y > _hits[best].point.y)
                {
                    best = i;
                }
            }

            if (best < 0)
            {
                return;
            }

            _grounded = true;
            _verticalSpeed = 0;
            pos.y = _hits[best].point.y + FootHeight;
            // Any layer-8 collider holds the character up, but only one with a Tile can break
            // under it.
            var tile = _hits[best].transform.GetComponent<Tile>();
            if (tile != null)
            {
                tile.Stand();
            }
        }

        private void PushedByOthers(Vector3 pos)
        {
            foreach (var other in Characters)
            {
                if (other == this || other == null)
                {
                    continue;
                }

                var offset = pos - other.transform.position;
                // More than one unit apart in height, as on different floors, means no push.
                if (Mathf.Abs(offset.y) > 1)
                {
                    continue;
                }

                offset.y = 0;
                // Overlap means closer than two radii, 0.6 units, on the ground plane.
                if (offset.magnitude >= 2 * Radius)
                {
                    continue;
                }

                // Exactly coincident characters get a random sideways direction in place of a zero
                // normal.
                var direction = offset.magnitude > 0.001f
                    ? offset.normalized
                    : new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)).normalized;
                // Each overlap sets the push rather than adding to it, so with several neighbours
                // the last one listed decides; the other's PunchBoost picks the speed.
                _push = direction * (other.PunchBoost ? BoostedPushSpeed : PushSpeed);
            }
        }

        private bool TakeBooster(Transform booster, Vector3 pos)
        {
            // A taken booster is deactivated, so only the first character to reach it gets it.
            if (booster == null || !booster.gameObject.activeInHierarchy ||
                (booster.position - pos).magnitude >= BoosterDistance)
            {
                return false;
            }

            booster.gameObject.SetActive(false);
            return true;
        }
    }
}
