/*
 * Holds a key and a modifier and formats them as shortcut text, so Control with Key.S gives
 * "Ctrl+S".
 */
using System.Windows.Input;

namespace Braletor.Galrovio.UI.Entities
{
    public class ShortcutEntity
    {
        public ShortcutEntity(ModifierKeys modifier, Key key)
        {
            Modifier = modifier;
            Key = key;
        }

        public Key Key { get; }
        public ModifierKeys Modifier { get; }

        private string ParseModifier(ModifierKeys modifier)
        {
            switch (modifier)
            {
                case ModifierKeys.Alt:
                    return "Alt";

                case ModifierKeys.Control:
                    return "Ctrl";

                case ModifierKeys.Shift:
                    return "Shift";

                case ModifierKeys.Windows:
                    return "Win";

                // Only the four single modifiers have names; any other value, including combined
                // flags, maps to an empty string.
                default:
                    return string.Empty;
            }
        }

        public override string ToString()
        {
            // With no modifier the key name stands alone, so Key.F5 gives "F5"; otherwise the
            // modifier name and the key are joined by a plus.
            if (Modifier == ModifierKeys.None)
            {
                return $"{Key}";
            }
            else
            {
                return $"{ParseModifier(Modifier)}+{Key}";
            }
        }
    }
}
