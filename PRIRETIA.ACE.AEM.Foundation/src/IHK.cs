/*
 * Declares the hot key service contract: global on/off and detection switches, per-name state and
 * visibility, defining and looking up keys by modifier and key, reading and writing the whole list
 * as HotKeyListItem objects, and registering handlers for Windows messages.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace PRIRETIA.ACE.AEM.Foundation
{
    /// <summary>
    /// This interface defines a HotKey Api for the AEM application.
    /// </summary>
    public interface IHK
    {
        bool GetGlobalHotKeysState();
        void SetGlobalHotKeysState(bool fState);
        void SetHotKeyDetection(bool fDetect);

        void SetHotKeyState(string HotKeyName, bool State);
        void SetHotKeyVisibility(string HotKeyName, bool Visible);

        bool RegisterHotKeyAction(HotKeyAction Action);
        bool IsHotKeyDefined(HotKeyConstants.HotKeyModifiers Modifiers, Keys Key);
        bool IsHotKeyActive(HotKeyConstants.HotKeyModifiers Modifiers, Keys Key);

        /// <summary>
        /// Lookup returns the list item form, which carries the dirty tracking, rather than the
        /// action object.
        /// </summary>
        HotKeyListItem GetHotKeyAction(HotKeyConstants.HotKeyModifiers Modifiers, Keys Key);

        bool CreateHotKey(HotKeyAction Action, bool ReplaceExisting);
        void DeleteHotKey(HotKeyAction Action);
        void DeleteCCAAHotKeys();

        List<HotKeyListItem> GetHotKeyList();
        void SetHotKeyList(List<HotKeyListItem> HotKeyList);

        bool RegisterWindowsMessageAction(WindowsMessageAction Action);
        void UnRegisterWindowsMessageAction(WindowsMessageAction Action);

    }
}
