/*
 * A UnityEvent subclass whose listeners are passed a Character argument.
 */
using UnityEngine.Events;

namespace ru.alvivex.game.Level
{
    public class CharacterEvent : UnityEvent<Character>
    { }
}
