/*
 * Exercises the hot-key definitions through their public constructors. A definition wrapped in a
 * HotKey is validated and its action invoked, modifier text is parsed to flags and written back,
 * and list items track whether they differ from their starting key. Each fact builds its own
 * objects, so the facts share no state.
 */
using System;
using System.Windows.Forms;
using PRIRETIA.ACE.AEM.Foundation;
using Xunit;

namespace PRIRETIA.Tests
{
    public class HotKeyTests
    {
        [Fact]
        public void HotKeyDefinitionsValidateFormatAndRoute()
        {
            int fired = 0;
            // The counter proves that the handler given to the definition is the one Action
            // returns, since a single call must leave it at 1.
            HotKeyActionHandler handler = delegate { fired++; };
            HotKey key = new HotKey(new HotKeyActionAspect("Graphics", "Adapter0", "Colour", "Brighter",
                Keys.B, HotKeyConstants.StringToModifiers("Ctrl+Alt"), handler));
            key.Validate();
            Assert.Equal(HotKeyConstants.HotKeyActionType.ASPECT, key.Type);
            Assert.Equal("Ctrl+Alt", HotKeyConstants.ModifiersToString(key.Modifiers));
            key.ActionDef.Action();
            Assert.Equal(1, fired);

            // A launch definition names a program and arguments instead of a handler, so Action
            // stays null and the caste name is "*".
            HotKeyActionLaunch launch = new HotKeyActionLaunch("Wizard", Keys.W, HotKeyConstants.HotKeyModifiers.MOD_ALT, "wiz.exe", "-q");
            Assert.Equal("*", launch.CasteName);
            Assert.Equal(HotKeyConstants.HotKeyActionType.LAUNCH, launch.Type);
            Assert.Null(launch.Action);

            IntPtr seen = IntPtr.Zero;
            // Only lParam carries 42, which shows that the second argument is the one routed to
            // the handler.
            WindowsMessageAction msg = new WindowsMessageAction(WinMsgConstants.WinMsgId.WM_DISPLAYCHANGE, (w, l) => seen = l);
            msg.Action(IntPtr.Zero, new IntPtr(42));
            Assert.Equal(new IntPtr(42), seen);
        }

        [Fact]
        public void ValidateRefusesBlankNamesAndModifierKeys()
        {
            // Whitespace-only and null names fail alike, and so does a key that is itself a
            // modifier.
            Assert.Throws<ArgumentException>(() => new HotKey(new HotKeyActionProfile(" ", Keys.P, 0)).Validate());
            Assert.Throws<ArgumentException>(() => new HotKey(new HotKeyActionProfile(null, Keys.P, 0)).Validate());
            Assert.Throws<ArgumentException>(() => new HotKey(new HotKeyActionProfile("P", Keys.ShiftKey, 0)).Validate());
        }

        [Fact]
        public void ActionKeepsOnlyAHotKeyActionHandler()
        {
            Action other = () => { };
            // A plain Action delegate is not kept, while a HotKeyActionHandler is.
            Assert.Null(new HotKeyActionCaste("Graphics", "x", Keys.A, 0, other).Action);
            Assert.NotNull(new HotKeyActionAdapter("Graphics", "A0", "x", Keys.A, 0, (HotKeyActionHandler)(() => { })).Action);
        }

        [Fact]
        public void ModifierTextIsMatchedByWordAndWrittenInFixedOrder()
        {
            // Words are matched without regard to case and may be separated by a space, while
            // written text joins them with '+'.
            Assert.Equal(HotKeyConstants.HotKeyModifiers.MOD_SHIFT | HotKeyConstants.HotKeyModifiers.MOD_ALT,
                HotKeyConstants.StringToModifiers("shift ALT"));
            Assert.Equal((HotKeyConstants.HotKeyModifiers)0, HotKeyConstants.StringToModifiers("none"));
            Assert.Equal("Ctrl+Alt+Shift", HotKeyConstants.ModifiersToString((HotKeyConstants.HotKeyModifiers)7));
        }

        [Fact]
        public void ListItemIsDirtyOnlyWhileChanged()
        {
            HotKeyListItem item = new HotKeyListItem("Graphics", "Colour", "Brighter", "A0",
                HotKeyConstants.HotKeyActionType.ASPECT, Keys.B, HotKeyConstants.HotKeyModifiers.MOD_ALT, true, true);
            // Dirtiness is measured against the constructor's values, so restoring the key clears
            // it.
            item.HotKey = Keys.C;
            Assert.True(item.IsDirty && item.KeyIsDirty && !item.StateIsDirty);
            item.HotKey = Keys.B;
            Assert.False(item.IsDirty);
            // The text is split on '|', and the third part shows in neither property.
            HotKeyActionAttribute attr = new HotKeyActionAttribute("Edit|Copy|Extra");
            Assert.Equal("Edit", attr.ActionAspect);
            Assert.Equal("Copy", attr.ActionName);
        }
    }
}
