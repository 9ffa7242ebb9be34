/*
 * A level's floor shapes, top floor first, and the colours that Level.Generate reuses in turn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ru.alvivex.game.Data
{
    public class LevelConfig : ScriptableObject
    {
        public List<FloorFormConfig> FormConfigs;
        public List<FloorColorConfig> ColorConfigs;
    }
}
