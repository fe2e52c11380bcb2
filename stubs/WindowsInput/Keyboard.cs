// Stand-in for the desktop keyboard API (System.Windows.Input) that the mod reads. PresentationCore
// is not part of Mono, so this small assembly takes its place: the keys the mod names and binds,
// the virtual-key mapping of the text entry, and a key state that the game stand-in's host feeds.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ScriptHost")]

namespace System.Windows.Input
{
    /// <summary>
    /// The keys the mod names (text entry, setup file bindings). Values are this stand-in's own and
    /// stay below 255, the size of the mod's key state table.
    /// </summary>
    public enum Key
    {
        None, Back, Return, LeftShift, Space, OemMinus, F5,
        D0, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        NumPad0, NumPad2, NumPad4, NumPad5, NumPad6, NumPad8
    }

    public static class KeyInterop
    {
        /// <summary>
        /// Virtual-key codes 32 (space), 48-57 (digits) and 65-90 (letters); any other code has no
        /// key here.
        /// </summary>
        public static Key KeyFromVirtualKey(int virtualKey)
        {
            if (virtualKey == 32)
                return Key.Space;
            if (virtualKey >= 48 && virtualKey <= 57)
                return Key.D0 + (virtualKey - 48);
            if (virtualKey >= 65 && virtualKey <= 90)
                return Key.A + (virtualKey - 65);
            return Key.None;
        }
    }

    public static class Keyboard
    {
        /// <summary>
        /// The keys held down in the current frame, set by the host before each frame.
        /// </summary>
        internal static HashSet<Key> Down = new HashSet<Key>();

        public static bool IsKeyDown(Key key)
        {
            return Down.Contains(key);
        }
    }
}
