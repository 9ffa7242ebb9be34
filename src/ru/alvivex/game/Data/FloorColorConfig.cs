/*
 * One floor colour; Level.Generate copies it into that floor's new material.
 */
using UnityEngine;

namespace ru.alvivex.game.Data
{
    public class FloorColorConfig : ScriptableObject
    {
        public Color Color;
    }
}
