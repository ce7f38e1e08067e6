/*
 * Starts the graphics layer as a host does: one static DemFactory hands out settings objects by
 * interface name. Each test makes set and get calls on those objects and checks what comes back
 * from the driver, including the values that ref arguments receive or keep.
 */
using System;
using PRIRETIA.ACE.DEM.Graphics;
using Xunit;

namespace PRIRETIA.Tests
{
    // The graphics layer as a host starts it: DemFactory hands out the settings objects, which talk
    // to the display driver stand-in (stubs/display/gdi32.c, driver.dat) through their CI/VA drivers.
    // Adapter 0 is \\.\DISPLAY1 and adapter 1 \\.\DISPLAY2 of stubs/display/display.dat.
    [Collection("Graphics")]
    public class GraphicsTests
    {
        /// <summary>
        /// One static factory serves every test of this class and, through Get, GraphicsDITests as
        /// well.
        /// </summary>
        private static readonly DemFactory Dem = new DemFactory();

        internal static T Get<T>() where T : class
        {
            // The interface's type name is the key passed to GetIDEMI, and the cast throws if the
            // object handed back does not implement T.
            return (T)Dem.GetIDEMI(typeof(T).Name);
        }

        [Fact]
        public void TheaterModeIsSetAndReadBackByBothSettings()
        {
            var theater = Get<IDEMVideoTheaterModeSettings_0601>();
            int mode = 0, saved = 0;
            // Adapter 1 is set to mode 2 with saved value 1. The overlay settings' setter then
            // writes 3 and 0, which the theater settings read back, so both setters reach the same
            // stored values.
            Assert.Equal(0, theater.SetVideoTheaterModeInfo(1, 2, 1));
            Assert.Equal(0, theater.GetVideoTheaterModeInfo(1, ref mode, ref saved));
            Assert.Equal(new[] { 2, 1 }, new[] { mode, saved });

            var overlay = Get<IDEMVideoOverlaySettings_0600>();
            Assert.Equal(0, overlay.SetVideoOverlayTheaterModeInfo(1, 3, 0));
            Assert.Equal(0, theater.GetVideoTheaterModeInfo(1, ref mode, ref saved));
            Assert.Equal(new[] { 3, 0 }, new[] { mode, saved });
        }

        [Fact]
        public void BadAdapterIndexReachesNoDriverAndLeavesTheValues()
        {
            int mode = 7, saved = 7;
            // Adapter 9 is outside the adapter list: the call returns -1, and both ref values keep
            // their 7.
            Assert.Equal(-1, Get<IDEMVideoTheaterModeSettings_0601>().GetVideoTheaterModeInfo(9, ref mode, ref saved));
            Assert.Equal(new[] { 7, 7 }, new[] { mode, saved });
        }

        [Fact]
        public void WorkstationFireMVAndStereoComeFromTheDriverCaps()
        {
            var ws = Get<IDEMWorkstationSettings_0601>();
            bool workstation = false, fireMV = true;
            int stereo = -1;
            ws.IsWorkstation(0, ref workstation);
            ws.IsFireMV(0, ref fireMV);
            Assert.Equal(0, ws.GetStereoSupport(0, ref stereo));
            Assert.True(workstation);
            Assert.False(fireMV);
            // Adapter 0 is a workstation, not a FireMV card, and reports a stereo connector.
            Assert.Equal((int)STEREOSUPPORTTYPE.STEREO_HAS_CONNECTOR, stereo);

            // Adapter 1 is a FireMV card with both emitters: the hardware emitter wins
            ws.IsWorkstation(1, ref workstation);
            ws.IsFireMV(1, ref fireMV);
            ws.GetStereoSupport(1, ref stereo);
            Assert.False(workstation);
            Assert.True(fireMV);
            Assert.Equal((int)STEREOSUPPORTTYPE.STEREO_HAS_CONNECTOR, stereo);
        }

        [Fact]
        public void MultiVPUIsTurnedOnWithASlaveOffWithNoneAndNotWithAnAdapterOutsideTheSlaveMask()
        {
            var mvpu = Get<IDEMMultiVPUSettings_0601>();
            MultiVPUInfoStruct info = new MultiVPUInfoStruct { CurrentStatus = true, CurrentSlaveIndex = 1 };
            Assert.Equal(0, mvpu.SetMultiVPUInfo(0, ref info));
            Assert.Equal(0, mvpu.GetMultiVPUInfo(0, ref info));
            Assert.True(info.Supported);
            Assert.True(info.CurrentStatus);
            Assert.Equal(1, info.CurrentSlaveIndex);
            // Adapter 0 takes adapter 1 as its slave, lists 1 as its only possible slave and
            // reports device index 2.
            Assert.Equal(new[] { 1 }, info.PossibleSlaves);
            Assert.Equal(2, info.DeviceIndex);

            // Adapter 2 has no bit in the driver's adapter list: 1, and nothing reaches the driver
            info = new MultiVPUInfoStruct { CurrentStatus = true, CurrentSlaveIndex = 2 };
            Assert.Equal(1, mvpu.SetMultiVPUInfo(0, ref info));
            mvpu.GetMultiVPUInfo(0, ref info);
            Assert.True(info.CurrentStatus);
            // The refused request left the earlier setting in place: on, with slave 1.
            Assert.Equal(1, info.CurrentSlaveIndex);

            // Off sends the empty mask
            info = new MultiVPUInfoStruct { CurrentStatus = false };
            Assert.Equal(0, mvpu.SetMultiVPUInfo(0, ref info));
            mvpu.GetMultiVPUInfo(0, ref info);
            Assert.False(info.CurrentStatus);
        }

        [Fact]
        public void DriverRegistryValuesAreKeptPerNameAndDriverPathOption()
        {
            var driver = Get<IDEMDriverSettings_0601>();
            int number = 0;
            string text = null;
            // The option-less Set and option 2 keep separate DwordValue values, 42 and 7.
            Assert.Equal(0, driver.Set(0, "DwordValue", 42));
            Assert.Equal(0, driver.Set(0, 2, "DwordValue", 7));
            Assert.Equal(0, driver.Set(0, "StringValue", "on air"));
            Assert.Equal(0, driver.Get(0, "DwordValue", ref number));
            Assert.Equal(42, number);
            Assert.Equal(0, driver.Get(0, 2, "DwordValue", ref number));
            Assert.Equal(7, number);
            Assert.Equal(0, driver.Get(0, "StringValue", ref text));
            Assert.Equal("on air", text);
        }

        [Fact]
        public void UnknownValuesLongStringsAndBadOptionsAreRefused()
        {
            var driver = Get<IDEMDriverSettings_0601>();
            int number = 5;
            string text = "old";
            Assert.NotEqual(0, driver.Get(0, "NoSuchValue", ref number));
            Assert.Equal(5, number);

            // 1024 characters fit the CI buffer, 1025 do not: that Set sends nothing
            Assert.Equal(0, driver.Set(0, "LongValue", new string('x', 1024)));
            driver.Get(0, "LongValue", ref text);
            // All 1024 characters come back with none cut off.
            Assert.Equal(1024, text.Length);
            Assert.Equal(0, driver.Set(0, "LongValue", new string('y', 1025)));
            driver.Get(0, "LongValue", ref text);
            Assert.Equal(new string('x', 1024), text);

            // Options 51 and -1 are both refused with result 3.
            Assert.Equal(3, driver.Get(0, 51, "DwordValue", ref number));
            Assert.Equal(3, driver.Set(0, -1, "DwordValue", 1));
        }

        [Fact]
        public void MMOverlayKeepsCommittedAndTriedValuesAndTheLetApplicationDecideSwitch()
        {
            var mm = Get<IDEMMMOverlaySettings_0601>();
            MMOverlayDataStruct[] items;
            bool letApplicationDecide = true;
            var set = new[] { new MMOverlaySetDataStruct { OverlayItemIndex = 0, CurrentValue = 25 }, new MMOverlaySetDataStruct { OverlayItemIndex = 1, CurrentValue = 150 } };
            // true commits the values, while false only tries them. Item 0 therefore keeps 25 as
            // its current value and holds -30 as its temporary one.
            Assert.Equal(0, mm.SetMMOverlayAdjustData(0, set, true));
            set[0].CurrentValue = -30;
            Assert.Equal(0, mm.SetMMOverlayAdjustData(0, set, false));
            Assert.Equal(0, mm.GetMMOverlayAdjustInfo(0, out items, ref letApplicationDecide));
            // Writing the values turned the let-application-decide switch off.
            Assert.False(letApplicationDecide);
            Assert.Equal(new float[] { 25, -30, 150, -100, 100 }, new[] { items[0].CurrentValue, items[0].TemporaryValue, items[1].CurrentValue, items[0].MinValue, items[0].MaxValue });
            // The sixth item is reported as not adjustable.
            Assert.False(items[5].OverlayAdjustable);

            Assert.Equal(0, mm.EnableLetApplicationDecideForOverlayAdjust(0));
            mm.GetMMOverlayAdjustInfo(0, out items, ref letApplicationDecide);
            Assert.True(letApplicationDecide);
            // Turning let-application-decide back on leaves the committed 25 in place.
            Assert.Equal(25, items[0].CurrentValue);
        }
    }
}
