/*
 * Area asset: a water material, a decor prefab and an icon sprite.
 */
using UnityEngine;

namespace ru.alvivex.game.Data
{
    public class AreaConfig : ScriptableObject
    {
        public Material WaterMaterial;
        public GameObject DecorPrefab;
        public Sprite Icon;
    }
}
