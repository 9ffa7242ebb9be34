/*
 * One placing entry: a name, an IsGod flag and a place number.
 */
namespace ru.alvivex.game.Data
{
    public class PlaceData
    {
        public string Name;
        public bool IsGod;
        public int Place;
    }
}
