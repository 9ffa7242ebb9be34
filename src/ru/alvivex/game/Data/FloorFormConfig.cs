using System.Collections.Generic;
using UnityEngine;

namespace ru.alvivex.game.Data
{
    /// <summary>
    /// One floor's shape, a row a line: 'X' is a 1×1 tile, any other character an empty cell.
    /// </summary>
    public class FloorFormConfig : ScriptableObject
    {
        public List<string> Rows;
    }
}
