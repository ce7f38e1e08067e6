/*
 * Tests the resolution and overscan messages by starting Mace on a served machine file, sending
 * RESOLUTION messages and checking both the replies and the runtime state that Stand.Current
 * exposes. Each test goes through Start, which serves the machine file (optionally edited), starts
 * Mace and, for any display but 0x02, makes that display primary. Mode and the aspect casts then
 * read adapter 0 or the TV aspect from the same runtime, so a reply can be checked against what
 * was actually set.
 */
using System;
using AceRuntime;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceTV.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceTV2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Caste.Graphics.Shared;
using PRIRETIA.MACE;
using Xunit;

namespace PRIRETIA.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which these tests need because they
    /// share the single runtime behind Stand.Current.
    /// </summary>
    [Collection("Runtime")]
    public class ResolutionTests
    {
        /// <summary>
        /// Mode indices sent as message arguments and returned by GETRESOLUTIONMODE, so their order
        /// matters: 480p is 0 and 1080p is 3.
        /// </summary>
        private const int MODE480P = 0, MODE720P = 1, MODE1080I = 2, MODE1080P = 3;
        /// <summary>
        /// Replaces the whole DeviceTV tag in Tv2OverscanIsTwoStepsOfSizeAndPosition; with it that
        /// test expects two overscan iterations, a horizontal size of 80 and a vertical position of
        /// 10.
        /// </summary>
        private const string TV2 = "<aspect name=\"DeviceTV2\" display=\"2\" overscan=\"true\" size=\"90x90 100x100 80x80\" position=\"5 5\" />";

        private static string Mode(Runtime runtime)
        {
            // Reads the mode control of adapter 0 in the runtime, which is the state the messages
            // change, not what Mace replies.
            ModeInfo mode = ((SGraphicsAdapter)runtime.GetSAdapter(0)).displaysManagerInfo.mode.Control.C;
            return mode.XRes + "x" + mode.YRes + "@" + mode.RefreshRate;
        }

        /// <summary>
        /// MACE on the machine file (as the edit makes it) with the display of the type bit as primary
        /// (the CRT is at the start).
        /// </summary>
        private static Mace Start(int display, Func<string, string> edit = null)
        {
            // The edit is passed on even when null, and serving has to come before Mace.Start so
            // the runtime starts on the edited file.
            Stand.Serve(edit);
            Mace mace = Mace.Start();
            if (display != 0x02)
                Assert.Equal(1, mace.Send(DISPLAY.SETPRIMARYDISPLAY, display));
            return mace;
        }

        /// <summary>
        /// Unlisted 720p on the DFP: a plain set fails, while a forced set lists the mode, applies
        /// it and leaves the state dirty.
        /// </summary>
        [Fact]
        public void UnlistedHdModeIsForcedOnAndSetOnTheDfp()
        {
            using (Mace mace = Start(0x10))
            {
                Assert.Equal(1, mace.Send(RESOLUTION.ISRESOLUTIONSUPPORTED1080P));
                Assert.Equal(1, mace.Send(RESOLUTION.ISMODELISTED, MODE480P));
                Assert.Equal(0, mace.Send(RESOLUTION.ISMODELISTED, MODE720P));
                // Without the force argument the set is refused, so no mode is chosen yet and
                // GETRESOLUTIONMODE gives -1.
                Assert.Equal(0, mace.Send(RESOLUTION.SETRESOLUTIONMODE, MODE720P));
                Assert.Equal(-1, mace.Send(RESOLUTION.GETRESOLUTIONMODE));

                Assert.Equal(1, mace.Send(RESOLUTION.SETRESOLUTIONMODE, MODE720P, 1));
                Assert.Equal(1, mace.Send(RESOLUTION.ISMODELISTED, MODE720P));
                Assert.Equal(MODE720P, mace.Send(RESOLUTION.GETRESOLUTIONMODE));
                Assert.Equal("1280x720@60", Mode(Stand.Current));
                Assert.Equal(1, mace.Send(RESOLUTION.ISRESOLUTIONSTATEDIRTY));
            }
        }

        [Fact]
        public void RevertRestoresTheModeSavedByTheLastSet()
        {
            // The edit swaps the DFP aspect and fills the forced attribute with 1080i, so the
            // first set below matches the file.
            using (Mace mace = Start(0x10, xml => xml.Replace("DeviceDFP2", "DeviceDFP").Replace("forced=\"\"", "forced=\"1080i\"")))
            {
                Assert.Equal(1, mace.Send(RESOLUTION.SETRESOLUTIONMODE, MODE1080I));
                // Setting the forced mode leaves the state clean, unlike the forced set in the
                // first test.
                Assert.Equal(0, mace.Send(RESOLUTION.ISRESOLUTIONSTATEDIRTY));
                Assert.Equal(1, mace.Send(RESOLUTION.SETRESOLUTIONMODE, MODE480P));
                Assert.Equal(MODE480P, mace.Send(RESOLUTION.GETRESOLUTIONMODE));
                // Revert goes back to 1080i, the mode set before 480p, and the adapter shows its
                // full 1920x1080 size.
                Assert.Equal(1, mace.Send(RESOLUTION.REVERTRESOLUTIONMODE));
                Assert.Equal(MODE1080I, mace.Send(RESOLUTION.GETRESOLUTIONMODE));
                Assert.Equal("1920x1080@60", Mode(Stand.Current));
            }
        }

        [Fact]
        public void SupportFollowsTheDevice()
        {
            // With no braces the using covers one statement, so this Mace is disposed before the
            // next one starts.
            using (Mace mace = Start(0x02))
                Assert.Equal(0, mace.Send(RESOLUTION.ISRESOLUTIONSUPPORTED480P));
            using (Mace mace = Start(0x08))
            {
                Assert.Equal(1, mace.Send(RESOLUTION.ISRESOLUTIONSUPPORTED1080I));
                Assert.Equal(0, mace.Send(RESOLUTION.ISRESOLUTIONSUPPORTED1080P));
                // Even forced, 1080p cannot be set on a display that reports it unsupported.
                Assert.Equal(0, mace.Send(RESOLUTION.SETRESOLUTIONMODE, MODE1080P, 1));
            }
        }

        [Fact]
        public void DfpOptimizesToItsCustomFormat()
        {
            using (Mace mace = Start(0x10, xml => xml.Replace("forced=\"\"", "forced=\"720p\"")))
            {
                Assert.Equal(1, mace.Send(RESOLUTION.SETRESOLUTIONMODE, MODE720P));
                // Before optimizing, GETOPTIMIZEDMODE gives 1; after SETMODEOPTIMIZED it gives 0,
                // and 2 when the file marks the custom format unavailable.
                Assert.Equal(1, mace.Send(RESOLUTION.GETOPTIMIZEDMODE));
                mace.Send(RESOLUTION.SETMODEOPTIMIZED, MODE720P, 1);
                Assert.Equal("1240x700@60", Mode(Stand.Current));
                Assert.Equal(0, mace.Send(RESOLUTION.GETOPTIMIZEDMODE));
                // The custom format counts as the mode it is built on
                Assert.Equal(MODE720P, mace.Send(RESOLUTION.GETRESOLUTIONMODE));
                // Optimizing for 480p does not replace the 720p custom format that is active.
                mace.Send(RESOLUTION.SETMODEOPTIMIZED, MODE480P, 1);
                Assert.Equal("1240x700@60", Mode(Stand.Current));
                // Flag 0 for 720p turns the custom format off and restores the plain 1280x720.
                mace.Send(RESOLUTION.SETMODEOPTIMIZED, MODE720P, 0);
                Assert.Equal("1280x720@60", Mode(Stand.Current));
            }
            using (Mace mace = Start(0x10, xml => xml.Replace("customAvailable=\"true\"", "customAvailable=\"false\"")))
                Assert.Equal(2, mace.Send(RESOLUTION.GETOPTIMIZEDMODE));
        }

        [Fact]
        public void ComponentVideoOptimizesToItsOptimizedSize()
        {
            // Component video with the DeviceCV2 aspect optimizes 720p to 1200x680 instead of the
            // DFP's 1240x700.
            using (Mace mace = Start(0x08, xml => xml.Replace("\"DeviceCV\"", "\"DeviceCV2\"")))
            {
                Assert.Equal(1, mace.Send(RESOLUTION.SETRESOLUTIONMODE, MODE720P));
                Assert.Equal("1280x720@60", Mode(Stand.Current));
                mace.Send(RESOLUTION.SETMODEOPTIMIZED, MODE720P, 1);
                Assert.Equal("1200x680@60", Mode(Stand.Current));
                Assert.Equal(0, mace.Send(RESOLUTION.GETOPTIMIZEDMODE));
                Assert.Equal(MODE720P, mace.Send(RESOLUTION.GETRESOLUTIONMODE));
                // Flag 0 for 1080p, a mode that is not active, leaves the optimized size in place.
                mace.Send(RESOLUTION.SETMODEOPTIMIZED, MODE1080P, 0);
                Assert.Equal("1200x680@60", Mode(Stand.Current));
            }
        }

        [Fact]
        public void OverscanLevelIsSetOnTheTv()
        {
            using (Mace mace = Start(0x04))
            {
                Assert.Equal(1, mace.Send(RESOLUTION.ISOVERSCANSUPPORTED));
                // The TV aspect gives 11 levels starting at 5; setting level 7 stores 2 in the
                // aspect's overscan control.
                Assert.Equal(11, mace.Send(RESOLUTION.GETOVERSCANITERATIONS));
                Assert.Equal(5, mace.Send(RESOLUTION.GETCUROVERSCANLEVEL));
                mace.Send(RESOLUTION.SETCUROVERSCANLEVEL, 7);
                Assert.Equal(7, mace.Send(RESOLUTION.GETCUROVERSCANLEVEL));
                Assert.Equal(2, ((SDeviceTV)Stand.Current.GetSAspect(0, "DeviceTV")).ScreenAdjustment.Overscan.C.nOverscanCurrent);
            }
        }

        [Fact]
        public void Tv2OverscanIsTwoStepsOfSizeAndPosition()
        {
            // The regex swaps the DeviceTV tag, attributes included, for TV2 and keeps the rest of
            // the file.
            using (Mace mace = Start(0x04, xml => System.Text.RegularExpressions.Regex.Replace(xml, "<aspect name=\"DeviceTV\"[^>]*>", TV2)))
            {
                Assert.Equal(2, mace.Send(RESOLUTION.GETOVERSCANITERATIONS));
                Assert.Equal(0, mace.Send(RESOLUTION.GETCUROVERSCANLEVEL));
                mace.Send(RESOLUTION.SETCUROVERSCANLEVEL, 1);
                Assert.Equal(1, mace.Send(RESOLUTION.GETCUROVERSCANLEVEL));
                mace.Send(RESOLUTION.SETCUROVERSCANLEVEL, 0);
                // Read after setting level 0, which is the level the expected size and position
                // belong to.
                STV2ScreenAdjustment screen = ((SDeviceTV2)Stand.Current.GetSAspect(0, "DeviceTV2")).ScreenAdjustment;
                Assert.Equal(80, screen.ScreenSizeCtrl.C.nHorCurrent);
                Assert.Equal(10, screen.ScreenPositionCtrl.C.nVerCurrent);
            }
        }

        [Fact]
        public void OverscanOnlyWhenTheTvIsPrimary()
        {
            using (Mace mace = Start(0x10))
            {
                // With the DFP primary, overscan is reported unsupported and a set level never
                // reaches the TV aspect.
                Assert.Equal(0, mace.Send(RESOLUTION.ISOVERSCANSUPPORTED));
                mace.Send(RESOLUTION.SETCUROVERSCANLEVEL, 7);
                Assert.Equal(0, ((SDeviceTV)Stand.Current.GetSAspect(0, "DeviceTV")).ScreenAdjustment.Overscan.C.nOverscanCurrent);
            }
        }
    }
}
