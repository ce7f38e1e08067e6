/*
 * Holds the action type and modifier enums plus helpers that convert modifier flags to and from
 * display text such as "Ctrl+Alt".
 */
using System;
using System.Windows.Forms;
using System.Text;

namespace PRIRETIA.ACE.AEM.Foundation
{
    /// <summary>
    /// This class defines constants for the HotKey Management Api
    /// </summary>
    public class HotKeyConstants
    {
        /// <summary>
        /// Hot Key Action Types
        /// </summary>
        public enum HotKeyActionType
        {
            /// <summary>
            /// Numbering starts at 1, so the default value 0 matches no named type.
            /// </summary>
            ASPECT = 1,
            PROFILE,
            LAUNCH,
            CASTE,
            ADAPTER
        };

        /// <summary>
        /// HotKey Modifiers
        /// </summary>
        [Flags]
        public enum HotKeyModifiers
        {
            /// <summary>
            /// Flag values 1, 2 and 4 combine bitwise, e.g. Ctrl+Shift is 6; they match the Win32
            /// RegisterHotKey modifier values.
            /// </summary>
            MOD_ALT = 0x0001,
            MOD_CONTROL = 0x0002,
            MOD_SHIFT = 0x0004
        };

        public static String[] ModifierStrings
        {
            get
            {
                // A new array is built on each call, so a caller changing it affects no one else.
                return new string[] { "Alt", "Ctrl+Alt", "Ctrl+Shift", "Alt+Shift", "Ctrl+Alt+Shift" };
            }
        }

        public static HotKeyModifiers StringToModifiers (string sMod)
        {
            // Matching is case-insensitive and by substring, so order and separators do not
            // matter: "shift+CTRL" gives 6, an empty string gives 0, and a null string throws at
            // ToLower.
            string smod = sMod.ToLower();
            HotKeyModifiers mMod = 0;

            if (smod.IndexOf("ctrl") > -1 )
                mMod |= HotKeyModifiers.MOD_CONTROL;
            if (smod.IndexOf("shift") > -1)
                mMod |= HotKeyModifiers.MOD_SHIFT;
            if (smod.IndexOf("alt") > -1)
                mMod |= HotKeyModifiers.MOD_ALT;

            return mMod;
        }

        public static String ModifiersToString(HotKeyModifiers Mod)
        {
            // Output order is always Ctrl, Alt, Shift joined by '+', so 7 gives "Ctrl+Alt+Shift"
            // and 0 gives an empty string.
            StringBuilder sb = new StringBuilder(16);
            if (0 < ((int)Mod & (int)HotKeyModifiers.MOD_CONTROL))
                sb.Append("Ctrl");
            if (0 < ((int)Mod & (int)HotKeyModifiers.MOD_ALT))
            {
                if (0 < sb.Length) sb.Append("+");
                sb.Append("Alt");
            }
            if (0 < ((int)Mod & (int)HotKeyModifiers.MOD_SHIFT))
            {
                if (0 < sb.Length) sb.Append("+");
                sb.Append("Shift");
            }

            return sb.ToString();
        }
    }
}
