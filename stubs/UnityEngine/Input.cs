// Part of the Unity engine stand-in: keyboard input from the keys the host presses or holds (StandIn.Press/Hold).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow, A, D, S, W
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> next = new HashSet<KeyCode>(), hold = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => _held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);

        // Raw -1/0/1 from the held WASD and arrow keys.
        public static float GetAxis(string axisName) => axisName switch
        {
            "Horizontal" => Held(KeyCode.D, KeyCode.RightArrow) - Held(KeyCode.A, KeyCode.LeftArrow),
            "Vertical" => Held(KeyCode.W, KeyCode.UpArrow) - Held(KeyCode.S, KeyCode.DownArrow),
            _ => throw new ArgumentException("Input Axis " + axisName + " is not setup.")
        };

        private static float Held(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1 : 0;

        // A pressed key is down and held for one frame; a held key stays held while StandIn.Hold runs.
        internal static void Advance()
        {
            var held = new HashSet<KeyCode>(next);
            held.UnionWith(hold);
            next.Clear();
            _down = new HashSet<KeyCode>(held);
            _down.ExceptWith(_held);
            _held = held;
        }

        internal static void Reset()
        {
            next.Clear();
            hold.Clear();
            _held.Clear();
            _down.Clear();
        }
    }
}
