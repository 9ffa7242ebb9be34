/*
 * A resource asset: Ident keys the user's item amounts, and Icon is its sprite.
 */
using UnityEngine;

namespace ru.alvivex.core.Data.Static
{
    public class ResourceStaticData : ScriptableObject
    {
        public string Ident;
        public Sprite Icon;
    }
}
