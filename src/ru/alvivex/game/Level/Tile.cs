using UnityEngine;

namespace ru.alvivex.game.Level
{
    public class Tile : MonoBehaviour
    {
        private const float BreakDelay = 0.6f;

        public Grid Grid { get; set; }
        private bool _breaking;

        /// <summary>
        /// Called by a character standing on the tile: while its grid is destroying, it breaks.
        /// </summary>
        public void Stand()
        {
            if (Grid.Destroying)
            {
                Break();
            }
        }

        public void Break()
        {
            if (_breaking)
            {
                return;
            }

            _breaking = true;
            Invoke(nameof(Fall), BreakDelay);
        }

        private void Fall()
        {
            _breaking = false;
            // A stopped grid keeps its tiles, so the winner does not fall after the match.
            if (!Grid.Destroying)
            {
                return;
            }

            Grid.Remove(this);
            Destroy(gameObject);
        }
    }
}
