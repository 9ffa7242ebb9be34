/*
 * Each frame casts a ray straight down from this object, ignoring triggers. On a hit within
 * MaxDistance on LayerMask, it shows Target at the hit point plus Offset; otherwise it hides
 * Target.
 */
using UnityEngine;

namespace ru.alvivex.game.Level {
public class CharacterShadowPlacer : MonoBehaviour {
    [Header("Settings")]
    public Transform Target;
    public LayerMask LayerMask;
    public Vector3 Offset = new Vector3(0, 0.01f, 0);
    public float MaxDistance = 100;

    private RaycastHit[] _tempRaycast = new RaycastHit[1];

    void Update() {
        if (Physics.RaycastNonAlloc(transform.position, -Vector3.up, _tempRaycast, MaxDistance, LayerMask, QueryTriggerInteraction.Ignore) > 0) {
            Target.gameObject.SetActive(true);
            Target.position = _tempRaycast[0].point + Offset;
        } else {
            Target.gameObject.SetActive(false);
        }
    }
}
}
