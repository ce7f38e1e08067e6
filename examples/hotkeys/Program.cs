// Example: a hotkey host's part for PRIRETIA.ACE.AEM.Foundation - builds a hotkey from the command line
// (modifiers, key, name), validates it, formats it and runs its action and a window-message action.
using System;
using System.Windows.Forms;
using PRIRETIA.ACE.AEM.Foundation;

class Program
{
    static void Main(string[] args)
    {
        string mods = args.Length > 0 ? args[0] : "Ctrl+Alt";
        // The key name is matched without regard to case, so "b" or "B" both give Keys.B. An
        // unknown name makes Enum.Parse throw ArgumentException here, before the try block, so it
        // ends the program instead of printing "refused".
        Keys key = (Keys)Enum.Parse(typeof(Keys), args.Length > 1 ? args[1] : "B", true);
        string name = args.Length > 2 ? args[2] : "Brighter";

        // The anonymous method has no parameter list, so it fits the handler's delegate signature,
        // whatever its parameters, and it captures name for the message.
        HotKeyActionHandler handler = delegate { Console.WriteLine("action " + name + " ran"); };
        HotKey hotKey = new HotKey(new HotKeyActionAspect("Graphics", "Adapter0", "Colour", name, key, HotKeyConstants.StringToModifiers(mods), handler));
        try
        {
            hotKey.Validate();
            Console.WriteLine("valid: " + HotKeyConstants.ModifiersToString(hotKey.Modifiers) + "+" + hotKey.KeyCode + " -> " + hotKey.Type + " " + hotKey.CasteName + "/" + hotKey.AdapterName + "/" + hotKey.AspectName + "/" + hotKey.Name);
            // This is reached only when Validate returns without throwing.
            hotKey.ActionDef.Action();
        }
        catch (ArgumentException ex)
        {
            Console.WriteLine("refused: " + ex.Message);
        }

        // For WM_DISPLAYCHANGE, Windows puts the bits per pixel in wParam, the width in the low
        // word of lParam and the height in the high word.
        WindowsMessageAction onDisplayChange = new WindowsMessageAction(WinMsgConstants.WinMsgId.WM_DISPLAYCHANGE,
            delegate(IntPtr wParam, IntPtr lParam) { Console.WriteLine("display change: " + (lParam.ToInt32() & 0xFFFF) + "x" + (lParam.ToInt32() >> 16)); });
        Console.WriteLine("message 0x" + ((int)onDisplayChange.MsgId).ToString("X4"));
        // The packed value is (768 << 16) | 1024. Its low word gives a width of 1024 and its high
        // word a height of 768, so the handler prints "display change: 1024x768".
        onDisplayChange.Action(new IntPtr(32), new IntPtr((768 << 16) | 1024));
    }
}
