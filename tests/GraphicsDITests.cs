/*
 * Runs set-then-get round trips on each display-information settings interface that
 * GraphicsTests.Get takes from the shared DemFactory. Each test checks the values, ranges, steps
 * and adjustable flags that come back for the adapter and display named in each call. Failure
 * cases pass a value outside its range or an adapter index with no adapter, and expect a nonzero
 * result with the stored value left as it was. The Graphics collection is shared with
 * GraphicsTests, so xUnit runs none of these tests in parallel with those that use the same static
 * factory.
 */
using System;
using PRIRETIA.ACE.DEM.Graphics;
using Xunit;
using static PRIRETIA.Tests.GraphicsTests;

namespace PRIRETIA.Tests
{
    // The DI jobs of the graphics layer through DemFactory, down to the display driver stand-in's
    // DI escape (stubs/display/gdi32.c; read-only answers from driver.dat). Adapter 0 is \\.\DISPLAY1
    // (PowerPlay, Overdrive), adapter 1 \\.\DISPLAY2 (Overdrive 3); display 0 is used as CRT, 1 as TV,
    // 2 as TV2, 3 as component video.
    [Collection("Graphics")]
    public class GraphicsDITests
    {
        [Fact]
        public void OverlayAdjustmentsFollowTheAdjustableBitsAndRanges()
        {
            var overlay = Get<IDEMVideoOverlaySettings_0600>();
            OverlayDataStruct[] items;
            // 30 written through the single-item call comes back as the first item's current
            // value, inside its range of -100 to 100.
            Assert.Equal(0, overlay.SetVideoOverlayAdjustData(0, 1, 30));
            Assert.Equal(0, overlay.GetVideoOverlayAdjustDataAndInfo(0, out items));
            Assert.Equal(30, items[0].CurrentValue);
            Assert.Equal(new[] { -100, 100 }, new[] { items[0].MinValue, items[0].MaxValue });
            // Of the five items, only the fourth is marked by the driver as not adjustable.
            Assert.Equal(new[] { true, true, true, false, true }, Array.ConvertAll(items, i => i.OverlayAdjustable));

            // One value outside its range fails that item, the others are still sent
            items[0].CurrentValue = 500;
            items[1].CurrentValue = 120;
            Assert.NotEqual(0, overlay.SetVideoOverlayAdjustData(0, items));
            overlay.GetVideoOverlayAdjustDataAndInfo(0, out items);
            // 500 lies past the maximum of 100, so the first item keeps 30. The second item still
            // takes 120, and the call as a whole reports failure.
            Assert.Equal(new[] { 30, 120 }, new[] { items[0].CurrentValue, items[1].CurrentValue });
        }

        [Fact]
        public void RestoreDefaultsClearsTheRegistryAndFlushesTheDriversRecords()
        {
            var driver = Get<IDEMDriverSettings_0601>();
            int number = 0;
            // The value is written under adapter 1 with driver path option 0 before the restore.
            Assert.Equal(0, driver.Set(1, 0, "Custom", 5));
            Assert.Equal(0, driver.RestoreACEDefaults(1));
            // After the restore the custom value is gone, so reading it fails, while
            // DALRestoreDefaults under the same option reads 1.
            Assert.NotEqual(0, driver.Get(1, 0, "Custom", ref number));
            Assert.Equal(0, driver.Get(1, 0, "DALRestoreDefaults", ref number));
            Assert.Equal(1, number);
        }

        [Fact]
        public void GammaAndBlackWhiteLevelGoToTheControllerTheAdapterOwns()
        {
            var colour = Get<IDEMDisplaysColourSettings_0601>();
            ControllerGamma16Data gamma = new ControllerGamma16Data();
            Assert.Equal(0, colour.GetGamma(1, ref gamma));
            // The starting ramp holds i*257 at entry i, spreading 0..255 over 0..65535, so entry
            // 128 holds 32896.
            Assert.Equal(128 * 257, gamma.TriGamma16[128].RgbtRed);
            gamma.TriGamma16[128].RgbtRed = 1234;
            // The two-argument calls go by adapter; the three-argument GetGamma below also names
            // the controller.
            Assert.Equal(0, colour.SetGamma(1, gamma));
            // Adapter 1 owns controller 1 only: its gamma changed, controller 0's did not
            colour.GetGamma(1, 1, ref gamma);
            Assert.Equal(1234, gamma.TriGamma16[128].RgbtRed);
            colour.GetGamma(1, 0, ref gamma);
            Assert.Equal(128 * 257, gamma.TriGamma16[128].RgbtRed);

            bool support = false;
            int level = 0;
            // Adapter 0 reports black and white level support and keeps the level 2 written to it.
            Assert.Equal(0, colour.GetBlackAndWhiteLevelSupport(0, ref support));
            Assert.Equal(0, colour.SetBlackAndWhiteLevel(0, 2));
            Assert.Equal(0, colour.GetBlackAndWhiteLevel(0, ref level));
            Assert.True(support);
            Assert.Equal(2, level);
            support = false;
            // Adapter index 2 has no adapter, so the call fails and support reads false.
            Assert.NotEqual(0, colour.GetBlackAndWhiteLevelSupport(2, ref support));
            Assert.False(support);
        }

        [Fact]
        public void CRTGeometryLimitsAndResolutions()
        {
            var crt = Get<IDEMDeviceCRTSettings_0601>();
            CRTInfoStruct info = new CRTInfoStruct();
            Assert.Equal(0, crt.GetCRTDisplayDataAndInfo(0, 0, ref info));
            // The vertical screen size starts at 50 in a range of 0 to 100; composite sync is
            // reported but cannot be adjusted.
            Assert.Equal(new[] { 50, 0, 100 }, new[] { info.ScreenSizeVertical.CurrentValue, info.ScreenSizeVertical.MinValue, info.ScreenSizeVertical.MaxValue });
            Assert.True(info.ScreenSizeVertical.Adjustable);
            Assert.False(info.CompositeSync.Adjustable);
            info.ScreenSizeVertical.CurrentValue = 60;
            Assert.Equal(0, crt.SetCRTDisplayDataAndInfo(0, 0, info));
            info.ScreenSizeVertical.CurrentValue = 150;
            // 150 is past the maximum of 100, so this set fails and the earlier 60 is what reads
            // back.
            Assert.NotEqual(0, crt.SetCRTDisplayDataAndInfo(0, 0, info));
            crt.GetCRTDisplayDataAndInfo(0, 0, ref info);
            Assert.Equal(60, info.ScreenSizeVertical.CurrentValue);

            CRTDisplayLimitsInfoStruct limits;
            Assert.Equal(0, crt.GetCRTDisplayLimitsInfo(0, 0, out limits));
            Assert.Equal(1600, limits.MaxResolutionX);
            limits.MaxResolutionX = 1280;
            // Limits written for display 0 of adapter 0 read back as written; adapter 9 does not
            // exist, so the same write there fails.
            Assert.Equal(0, crt.SetCRTDisplayLimitsInfo(0, 0, limits));
            crt.GetCRTDisplayLimitsInfo(0, 0, out limits);
            Assert.Equal(1280, limits.MaxResolutionX);
            Assert.NotEqual(0, crt.SetCRTDisplayLimitsInfo(9, 0, limits));

            // The view enumeration ends with the driver's list
            CRTControllerResolutionInfoStruct[] views;
            crt.GetCRTControllerSupportedResolution(0, 0, new[] { 0 }, out views);
            Assert.Equal(new[] { 800, 1024, 1280 }, Array.ConvertAll(views, v => v.ResolutionX));
        }

        [Fact]
        public void TVItemsFollowTheCapsAndTheOutputType()
        {
            var tv = Get<IDEMDeviceTVSettings_0601>();
            TVInfoStruct info = new TVInfoStruct();
            // Display 1 of adapter 0 is the TV output: contrast is adjustable, while multimedia
            // pass-through is not.
            Assert.Equal(0, tv.GetTVDisplayDataAndInfo(0, 1, ref info));
            Assert.True(info.Contrast.Adjustable);
            Assert.False(info.MultimediaPassThru.Adjustable);
            // Display 1 is an S-video output, which locks the S-video filter
            Assert.False(info.FilterControlSVideo.Adjustable);
            Assert.True(info.FilterControlComp.Adjustable);
            info.Contrast.CurrentValue = 150;
            // Contrast takes 150 and keeps it on read-back.
            Assert.Equal(0, tv.SetTVDisplayDataAndInfo(0, 1, info));
            tv.GetTVDisplayDataAndInfo(0, 1, ref info);
            Assert.Equal(150, info.Contrast.CurrentValue);
            // Adapter 9 has no adapter, so the limits write fails.
            Assert.NotEqual(0, tv.SetTVDisplayLimitsInfo(9, 1, new TVDisplayLimitsInfoStruct()));
        }

        [Fact]
        public void TV2ItemsAreSetOneByOneAndAFailingItemDoesNotStopTheOthers()
        {
            var tv2 = Get<IDEMDeviceTV2Settings_0601>();
            TV2InfoStruct info = new TV2InfoStruct();
            // Dot crawl has no range in the driver: a partial answer still succeeds
            Assert.Equal(0, tv2.GetTV2DisplayDataAndInfo(0, 2, ref info));
            // Dot crawl comes back not adjustable, while contrast holds 100 in a range of 0 to
            // 200.
            Assert.False(info.DotCrawl.Adjustable);
            Assert.Equal(new[] { 100, 0, 200 }, new[] { info.Contrast.CurrentValue, info.Contrast.MinValue, info.Contrast.MaxValue });
            info.Saturation.CurrentValue = 300;
            info.Contrast.CurrentValue = 80;
            // Saturation 300 is refused and fails the call, but contrast 80 in the same struct is
            // still written, as the read-back of 100 and 80 shows.
            Assert.NotEqual(0, tv2.SetTV2DisplayDataAndInfo(0, 2, info));
            tv2.GetTV2DisplayDataAndInfo(0, 2, ref info);
            Assert.Equal(new[] { 100, 80 }, new[] { info.Saturation.CurrentValue, info.Contrast.CurrentValue });

            bool underScan = false;
            TV2InfoSizeAndPosStruct sizeAndPos = new TV2InfoSizeAndPosStruct();
            // Display 2 of adapter 0 reports under-scan support.
            Assert.Equal(0, tv2.IsTV2DisplaySupportUnderScan(0, 2, ref underScan));
            Assert.True(underScan);
            Assert.Equal(0, tv2.GetTV2DisplaySizeAndPosition(0, 2, ref sizeAndPos));
            sizeAndPos.ScreenSizeHorizontal.CurrentValue = 700;
            Assert.Equal(0, tv2.SetTV2DisplaySizeAndPosition(0, 2, sizeAndPos));
            tv2.GetTV2DisplaySizeAndPosition(0, 2, ref sizeAndPos);
            Assert.Equal(700, sizeAndPos.ScreenSizeHorizontal.CurrentValue);
            // The horizontal size keeps 700, and the items report steps of 8 horizontally and 4
            // vertically.
            Assert.Equal(new[] { 8, 4 }, new[] { sizeAndPos.ScreenSizeHorizontal.Step, sizeAndPos.ScreenSizeVertical.Step });
            Assert.NotEqual(0, tv2.SetTV2DisplayLimitsInfo(9, 2, new TV2DisplayLimitsInfoStruct()));
        }

        [Fact]
        public void ForceModesCustomizedModesXDTVModesAndAudio()
        {
            var common = Get<IDEMDeviceCommonSettings_0601>();
            ForceModeInfoStruct force = new ForceModeInfoStruct();
            // Display 4 of adapter 0 supports forced 1080p, which starts out disabled.
            Assert.Equal(0, common.GetDeviceTroubleShootInfo(0, 4, ref force));
            Assert.True(force.Force1080p.Supported);
            Assert.False(force.Force1080p.Enabled);
            force.Force720p.Enabled = true;
            force.Force1080p.Enabled = true;
            Assert.Equal(0, common.SetDeviceTroubleShootInfo(0, 4, force));
            common.GetDeviceTroubleShootInfo(0, 4, ref force);
            // The 720p and 1080p switches are kept, and 1080i, never turned on, stays off.
            Assert.Equal(new[] { true, false, true }, new[] { force.Force720p.Enabled, force.Force1080i.Enabled, force.Force1080p.Enabled });

            bool customSupport = false;
            DisplayCustomizedModeStruct[] modes;
            DisplayCustomizedModeStruct mode = new DisplayCustomizedModeStruct { ModeWidth = 1000, ModeHeight = 700, BaseModeWidth = 1024, BaseModeHeight = 768, RefreshRate = 60, ModeFlag = 2 };
            Assert.Equal(0, common.GetCustomizedModeSupport(0, 4, ref customSupport));
            Assert.True(customSupport);
            // With no customized modes yet, the get fails and hands back an empty array rather
            // than null.
            Assert.NotEqual(0, common.GetDisplayCustomizedMode(0, 4, out modes));
            Assert.Empty(modes);
            Assert.Equal(0, common.ValidDisplayCustomizedMode(0, 4, mode));
            Assert.Equal(0, common.AddDisplayCustomizedMode(0, 4, mode));
            mode.ModeWidth = 1100;
            // Width 1100, wider than the 1024 base mode, fails validation and is not added, so the
            // 1000-wide mode with flag 2 is the only one listed.
            Assert.NotEqual(0, common.ValidDisplayCustomizedMode(0, 4, mode));
            Assert.NotEqual(0, common.AddDisplayCustomizedMode(0, 4, mode));
            Assert.Equal(0, common.GetDisplayCustomizedMode(0, 4, out modes));
            Assert.Equal(new[] { 1000u, 2u }, new[] { Assert.Single(modes).ModeWidth, modes[0].ModeFlag });
            // Deleting index 0 removes the one mode, and the list is empty again.
            Assert.Equal(0, common.DeleteDisplayCustomizedMode(0, 4, 0));
            common.GetDisplayCustomizedMode(0, 4, out modes);
            Assert.Empty(modes);

            DisplayXDTVModeDataStruct[] xdtv;
            Assert.Equal(0, common.GetXDTVModeListInfo(0, 4, out xdtv));
            // The XDTV list for display 4 gives the widths 720, 1280 and 1920.
            Assert.Equal(new[] { 720, 1280, 1920 }, Array.ConvertAll(xdtv, m => m.XRes));

            bool audio = true;
            // Audio support is read through the DemDeviceBase that the CRT settings object derives
            // from: display 0 has none and display 4 has it.
            Assert.Equal(0, ((DemDeviceBase)Get<IDEMDeviceCRTSettings_0601>()).GetBaseAudioDeviceSupportFromDriver(0, 0, ref audio));
            Assert.False(audio);
            ((DemDeviceBase)Get<IDEMDeviceCRTSettings_0601>()).GetBaseAudioDeviceSupportFromDriver(0, 4, ref audio);
            Assert.True(audio);
        }

        [Fact]
        public void SaturationTemperatureAndHue()
        {
            var common2 = Get<IDEMDeviceCommon2Settings_0601>();
            DeviceCommon2InfoStruct info = new DeviceCommon2InfoStruct();
            Assert.Equal(0, common2.GetDeviceCommon2DisplayDataAndInfo(0, 5, ref info));
            // Display 5's colour temperature is 6500 in a range of 5000 to 9300; 7200 and a hue of
            // -10 are both accepted.
            Assert.Equal(new[] { 6500, 5000, 9300 }, new[] { info.Temperature.CurrentValue, info.Temperature.MinValue, info.Temperature.MaxValue });
            info.Temperature.CurrentValue = 7200;
            info.Hue.CurrentValue = -10;
            Assert.Equal(0, common2.SetDeviceCommon2DisplayDataAndInfo(0, 5, info));
            common2.GetDeviceCommon2DisplayDataAndInfo(0, 5, ref info);
            Assert.Equal(new[] { 7200, -10 }, new[] { info.Temperature.CurrentValue, info.Hue.CurrentValue });
        }

        [Fact]
        public void ComponentVideoColourCentreTimingTimingAndDongle()
        {
            var cv = Get<IDEMDeviceComponentVideoSettings_0601>();
            ComponentVideoDisplayColourDataStruct[] colour;
            Assert.Equal(0, cv.GetComponentVideoColourDataAndInfo(0, 3, out colour));
            Assert.Equal(new[] { 1, 2, 3 }, Array.ConvertAll(colour, c => c.ColourItemIndex));
            // The colour items are numbered from 1, so item 1 written here is colour[0], which
            // then reads 20 in its range of -50 to 50.
            Assert.Equal(0, cv.SetComponentVideoColourData(0, 3, 1, 20));
            cv.GetComponentVideoColourDataAndInfo(0, 3, out colour);
            Assert.Equal(new[] { 20, -50, 50 }, new[] { colour[0].CurrentValue, colour[0].MinValue, colour[0].MaxValue });

            bool support = false, centre = true;
            Assert.Equal(0, cv.GetComponentVideoCentreTimingSupport(0, 3, ref support));
            Assert.Equal(0, cv.GetComponentVideoCentreTiming(0, 3, ref centre));
            Assert.True(support);
            Assert.False(centre);
            // Centre timing is supported and starts off, and it turns on when set.
            Assert.Equal(0, cv.SetComponentVideoCentreTiming(0, 3, true));
            cv.GetComponentVideoCentreTiming(0, 3, ref centre);
            Assert.True(centre);

            CV2InfoSizeAndPosStruct sizeAndPos = new CV2InfoSizeAndPosStruct();
            Assert.Equal(0, cv.GetCV2DisplaySizeAndPosition(0, 3, ref sizeAndPos));
            Assert.Equal(new[] { 8, 4 }, new[] { sizeAndPos.ScreenSizeHorizontal.Step, sizeAndPos.ScreenSizeVertical.Step });

            ComponentVideoControllerTimingDataStruct timing;
            Assert.Equal(0, cv.GetComponentVideoControllerTimingData(0, out timing));
            // Controller 0 of adapter 0 runs a 1920 by 1080 timing.
            Assert.Equal(new[] { 1920, 1080 }, new[] { timing.HDisp, timing.VDisp });

            int connector = 0;
            uint dongle = 0, customSupport = 0, custom = 0;
            // The override value 5 shows as the custom setting, and switching back to the dongle
            // setting clears it to 0.
            Assert.Equal(0, cv.SetComponentVideoUseOverrideSetting(0, 3, 5));
            cv.GetComponentVideoDongleSettings(0, 3, ref connector, ref dongle, ref customSupport, ref custom);
            Assert.Equal(5u, custom);
            Assert.Equal(0, cv.SetComponentVideoUseDongleSetting(0, 3));
            cv.GetComponentVideoDongleSettings(0, 3, ref connector, ref dongle, ref customSupport, ref custom);
            Assert.Equal(0u, custom);
        }

        [Fact]
        public void PowerPlaySupportOptionsVariBrightEventModesAndBattery()
        {
            var pp = Get<IDEMPowerPlaySettings_0601>();
            bool support = false, enabled = false, reduce = true, rrSupport = false, rrReduce = true, enabledDefault = false;
            Assert.Equal(0, pp.GetPowerPlaySupport(0, ref support));
            // PowerPlay starts enabled, with refresh rate reduction supported, and with neither
            // colour depth nor refresh rate reduced.
            Assert.True(support);
            Assert.Equal(0, pp.GetPowerPlayEnable(0, 0, ref enabled, ref reduce, ref rrSupport, ref rrReduce, ref enabledDefault));
            Assert.Equal(new[] { true, false, true, false }, new[] { enabled, reduce, rrSupport, rrReduce });
            Assert.Equal(0, pp.SetPowerPlayEnableAndColourDepthReduce(0, 0, false, true));
            Assert.Equal(0, pp.SetPowerPlayRefreshRateReduce(0, 0, true));
            pp.GetPowerPlayEnable(0, 0, ref enabled, ref reduce, ref rrSupport, ref rrReduce, ref enabledDefault);
            // Each setter changes only its own switches, giving enabled false, colour depth reduce
            // true and refresh rate reduce true.
            Assert.Equal(new[] { false, true, true }, new[] { enabled, reduce, rrReduce });

            bool vbSupport = false, vbCurrent = false, vbDefault = false;
            Assert.Equal(0, pp.SetVariBright(0, false));
            Assert.Equal(0, pp.GetVariBrightInfo(0, ref vbSupport, ref vbCurrent, ref vbDefault));
            // After VariBright is turned off, it reads as supported and off, with on as its
            // default.
            Assert.Equal(new[] { true, false, true }, new[] { vbSupport, vbCurrent, vbDefault });

            EventPowerModeEverythingStruct modes;
            Assert.Equal(0, pp.GetEventPowerModeEverything(0, out modes));
            // The three event power modes belong to power sources 1, 0 and 2; mode 4 set on slot 1
            // is kept.
            Assert.Equal(new uint[] { 1, 0, 2 }, Array.ConvertAll(modes.EventPowerMode, m => m.PowerSourceID));
            modes.EventPowerMode[1].PowerMode = 4;
            Assert.Equal(0, pp.SetEventPowerModeEverything(0, modes));
            pp.GetEventPowerModeEverything(0, out modes);
            Assert.Equal(4u, modes.EventPowerMode[1].PowerMode);

            int percent = 0;
            Assert.Equal(0, pp.GetCurrentDCPowerUsage(ref percent));
            // The DC power usage takes no adapter and reads 87 percent.
            Assert.Equal(87, percent);
        }

        [Fact]
        public void OverdriveSupportSwitchClocksAndTemperatures()
        {
            var od = Get<IDEMOverdriveSettings_0601>();
            bool support = false, on = true;
            // Adapter 0 supports Overdrive, starts off and turns on when set; adapter 1 reports no
            // support.
            Assert.Equal(0, od.GetOverDriveSupport(0, ref support));
            Assert.True(support);
            Assert.Equal(0, od.GetOverdrive(0, ref on));
            Assert.False(on);
            Assert.Equal(0, od.SetOverdrive(0, true));
            od.GetOverdrive(0, ref on);
            Assert.True(on);
            support = true;
            od.GetOverDriveSupport(1, ref support);
            Assert.False(support);

            OverdriveClockInfo core = new OverdriveClockInfo(), memory = new OverdriveClockInfo();
            Assert.Equal(0, od.GetOverdriveAdapterClock(0, ref core, ref memory));
            // Adapter 0's core clock defaults to 500 within a range of 400 to 600, and memory may
            // go up to 700.
            Assert.Equal(new uint[] { 500, 600, 400 }, new[] { core.DefaultClock, core.MaxClock, core.MinClock });
            Assert.Equal(700u, memory.MaxClock);

            int temperature = 0, offset = 0;
            Assert.Equal(0, od.GetRemoteTemperatureAndOffset(ref temperature, ref offset));
            // The remote temperature reads 52 with an offset of 10 and names no adapter.
            Assert.Equal(new[] { 52, 10 }, new[] { temperature, offset });
        }

        [Fact]
        public void Overdrive3ClocksAreSetWithinTheirRange()
        {
            var od3 = Get<IDEMOverdrive3Settings_0601>();
            int support = -1;
            // Only adapter 1 supports Overdrive 3; adapter 0 reports NOT_SUPPORT.
            Assert.Equal(0, od3.GetOverDrive3Support(1, ref support));
            Assert.Equal((int)OVERDRIVESUPPORT.SUPPORT, support);
            od3.GetOverDrive3Support(0, ref support);
            Assert.Equal((int)OVERDRIVESUPPORT.NOT_SUPPORT, support);

            Overdrive3ClockInfo core = new Overdrive3ClockInfo(), memory = new Overdrive3ClockInfo();
            Overdrive3StateStruct state = new Overdrive3StateStruct();
            Assert.Equal(0, od3.SetOverdrive3AdapterODClock(1, true, false, 850, 650));
            // 850 reads back below as the memory clock and 650 as the core clock; 950 in that same
            // position is refused, so 850 stays.
            Assert.NotEqual(0, od3.SetOverdrive3AdapterODClock(1, false, false, 950, 650));
            Assert.Equal(0, od3.GetOverdrive3AdapterODClock(1, ref core, ref memory, ref state));
            Assert.Equal(new uint[] { 650, 850 }, new[] { core.CurrentClock, memory.CurrentClock });
            // The state reports For3DOnly_ as set after the successful write.
            Assert.True(state.For3DOnly_);
        }
    }
}
