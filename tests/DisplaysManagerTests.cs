/*
 * Checks the display-manager profile types. ModeInfo and MappingInfo write themselves as
 * "name:value;" strings that TryParse reads back. Their Equals, CopyFrom and copy constructors
 * leave positions, off-connected displays or the changed flag in or out as their boolean arguments
 * ask.
 */
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;
using Xunit;

namespace PRIRETIA.Tests
{
    public class DisplaysManagerTests
    {
        /// <summary>
        /// Every mode built here has 32-bit colour, a 90 degree rotation and position 1024,0, so
        /// only size and rate tell two of them apart.
        /// </summary>
        private static ModeInfo Mode(int x, int y, int hz)
        {
            ModeInfo m = new ModeInfo();
            m.Initialize();
            m.XRes = x; m.YRes = y; m.RefreshRate = hz; m.ColourDepth = Bpp.High;
            m.Orientation = Angle.RotateRight; m.XPos = 1024; m.YPos = 0;
            return m;
        }

        [Fact]
        public void ProfileStringsRoundTripCompareAndCopy()
        {
            ModeInfo mode = Mode(1280, 1024, 75);
            string text = mode.ToString();
            Assert.Equal("Width:1280;Height:1024;Bpp:32;RefreshRate:75;Orientation:90;XPos:1024;YPos:0;", text);
            Assert.True(ModeInfo.TryParse(text, out ModeInfo parsed));
            Assert.True(parsed.Equals(mode));

            MappingInfo map = new MappingInfo();
            map.FirstController.AddRange(new[] { 2, 0 });
            map.LinkInfo.Manner = Mannerism.Extended;
            DM_INFO info = new DM_INFO(0, true, true, mode, map, false);
            // Controllers added as 2,0 are written sorted as 0,2. The second controller list,
            // never filled, is written NIL, and Extended is shown with its number 1.
            Assert.Equal("1stControllerDevice:0,2;2ndControllerDevice:NIL;Manner(Extended):1;", info.MappingInfo.ToString());
            Assert.True(MappingInfo.TryParse(info.MappingInfo.ToString(), out MappingInfo back));
            Assert.Equal(new[] { 0, 2 }, back.FirstController);
            Assert.Equal(0, back.LinkInfo.ControllerIndexFirst);
            Assert.Equal(-1, back.LinkInfo.ControllerIndexSecond);

            DM_INFO copy = new DM_INFO(info);
            Assert.True(copy.Equals(info, true, true, true));
            copy.HasChanged = true;
            // With the first flag false, HasChanged is left out, so a copy that differs only there
            // still compares equal.
            Assert.True(copy.Equals(info, false, true, true));
            Assert.False(copy.Equals(info, true, true, true));
        }

        [Fact]
        public void ModeParseCountsFeaturesAndRejectsBadNumbers()
        {
            // Six features: nothing parsed, false
            Assert.False(ModeInfo.TryParse("Width:1;Height:2;Bpp:8;RefreshRate:60;Orientation:0;XPos:0;", out ModeInfo few));
            Assert.Equal(0, few.XRes);
            Assert.False(ModeInfo.TryParse("Width:x;Height:2;Bpp:8;RefreshRate:60;Orientation:0;XPos:0;YPos:0;", out _));
            Assert.False(ModeInfo.TryParse(null, out _));
        }

        [Fact]
        public void ModeEqualityAndCopyLeavePositionsOutWhenAsked()
        {
            ModeInfo a = Mode(800, 600, 60);
            ModeInfo b = Mode(800, 600, 60);
            b.XPos = 0;
            // The second argument says whether positions count: XPos 1024 against 0 fails only
            // when it is true.
            Assert.False(a.Equals(b, true));
            Assert.True(a.Equals(b, false));
            ModeInfo c = Mode(640, 480, 85);
            c.CopyFrom(a, false);
            Assert.Equal(800, c.XRes);
            Assert.Equal(1024, c.XPos);
            c.XPos = 5;
            // Copying with positions brings XPos back from 5 to 1024, after which the modes
            // compare equal in full.
            c.CopyFrom(a, true);
            Assert.True(c.Equals(a));
        }

        [Fact]
        public void MappingComparesOffConnectedOnlyWhenAskedAndClonesSorted()
        {
            MappingInfo a = new MappingInfo();
            a.FirstController.AddRange(new[] { 3, 1 });
            a.OffConnectedDisplays.Add(4);
            // The copy constructor sorts the controllers, so 3,1 becomes 1,3.
            MappingInfo b = new MappingInfo(a);
            Assert.Equal(new[] { 1, 3 }, b.FirstController);
            b.OffConnectedDisplays.Clear();
            // Off-connected displays count only when the second argument is true, while a
            // different link manner always breaks equality.
            Assert.True(a.Equals(b));
            Assert.False(a.Equals(b, true));
            b.LinkInfo.Manner = Mannerism.DualClone;
            Assert.False(a.Equals(b));
            // A non-numeric controller and a missing 2ndControllerDevice section each make
            // TryParse fail.
            Assert.False(MappingInfo.TryParse("1stControllerDevice:a;2ndControllerDevice:NIL;Manner(Single):0;", out _));
            Assert.False(MappingInfo.TryParse("1stControllerDevice:1;Manner(Single):0;", out _));
        }
    }
}
