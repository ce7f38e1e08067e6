// Example: the host's part for PRIRETIA.ACE.DEM.Graphics - starts the graphics layer through DemFactory, takes its
// settings objects by interface name, sets the values named on the command line and reads
// them back.
using System;
using PRIRETIA.ACE.DEM.Graphics;

class Program
{
    /// <summary>
    /// Arguments are applied in order, each as name=value. "adapter" changes the adapter index for
    /// every argument after it and for the final query. Each other name fetches its settings object
    /// from the factory by interface name, sets the given value and prints what reads back.
    /// </summary>
    static void Main(string[] args)
    {
        // With no arguments this list runs every case once. "restore" carries no '=', so its value
        // is empty.
        if (args.Length == 0)
            args = new[] { "theater=2,1", "dword=VideoAlpha=42", "string=Label=on", "mvpu=1", "overlay=0:25,1:150",
                "overlayadjust=1:30", "restore", "bwlevel=2", "crtsize=60", "tvcontrast=150", "tv2contrast=80", "force=720p",
                "custommode=1000x700", "temperature=7200", "cvbrightness=20", "powerplay=off", "overdrive=on", "odclock=650,850" };
        DemFactory dem = new DemFactory();
        // Starts at 0 and changes only when an "adapter" argument appears; later cases read
        // whatever value it holds at that point.
        int adapter = 0;
        foreach (string arg in args)
        {
            string name = arg.Split('=')[0];
            // The value is everything after the name, with leading '=' removed. For
            // "dword=VideoAlpha=42", name is "dword" and value is "VideoAlpha=42"; for "restore",
            // value is "".
            string value = arg.Substring(name.Length).TrimStart('=');
            // A name that matches no case is passed over with no output.
            switch (name)
            {
                case "adapter":
                    adapter = int.Parse(value);
                    break;
                case "theater":     // theater mode, read back through both settings objects
                {
                    // These direct casts throw InvalidCastException if the factory returns an
                    // object of another type, where an as-cast would give null.
                    var theater = (IDEMVideoTheaterModeSettings_0601)dem.GetIDEMI("IDEMVideoTheaterModeSettings_0601");
                    var overlay = (IDEMVideoOverlaySettings_0600)dem.GetIDEMI("IDEMVideoOverlaySettings_0600");
                    // "2,1" gives 2 and 1 as the two numbers passed to SetVideoTheaterModeInfo.
                    string[] v = value.Split(',');
                    int mode = 0, saved = 0;
                    Console.WriteLine("set theater mode: " + theater.SetVideoTheaterModeInfo(adapter, int.Parse(v[0]), int.Parse(v[1])));
                    // mode and saved are filled here and printed, then reused as outputs of the
                    // overlay read below, which overwrites them.
                    Console.WriteLine("theater mode: " + theater.GetVideoTheaterModeInfo(adapter, ref mode, ref saved) + ", mode " + mode + ", saved settings " + saved);
                    overlay.GetVideoOverlayTheaterModeInfo(adapter, ref mode, ref saved);
                    Console.WriteLine("overlay theater mode: mode " + mode + ", saved settings " + saved);
                    break;
                }
                case "dword":       // driver registry values
                case "string":
                {
                    var driver = (IDEMDriverSettings_0601)dem.GetIDEMI("IDEMDriverSettings_0601");
                    // key runs up to the first '=' and text is the rest, so "VideoAlpha=42" gives
                    // key "VideoAlpha" and text "42". The Set and Get overloads are chosen by
                    // argument type: int for "dword", string for "string".
                    string key = value.Split('=')[0], text = value.Substring(key.Length + 1);
                    int number = 0;
                    string read = "";
                    if (name == "dword")
                        Console.WriteLine("registry " + key + ": set " + driver.Set(adapter, key, int.Parse(text)) + ", get " + driver.Get(adapter, key, ref number) + " = " + number);
                    else
                        Console.WriteLine("registry " + key + ": set " + driver.Set(adapter, key, text) + ", get " + driver.Get(adapter, key, ref read) + " = \"" + read + "\"");
                    break;
                }
                case "mvpu":        // multi-VPU, slave adapter index or "off"
                {
                    var mvpu = (IDEMMultiVPUSettings_0601)dem.GetIDEMI("IDEMMultiVPUSettings_0601");
                    MultiVPUInfoStruct info = new MultiVPUInfoStruct();
                    // "off" turns multi-VPU off with slave index -1; any other value is parsed as
                    // the slave index, so "mvpu=1" gives status on with slave 1.
                    info.CurrentStatus = value != "off";
                    info.CurrentSlaveIndex = info.CurrentStatus ? int.Parse(value) : -1;
                    // The same info is passed by ref to the set and then the get, so the printed
                    // fields are what the get returns.
                    Console.WriteLine("set multi-VPU: " + mvpu.SetMultiVPUInfo(adapter, ref info));
                    Console.WriteLine("multi-VPU: " + mvpu.GetMultiVPUInfo(adapter, ref info) + ", supported " + info.Supported + ", on " + info.CurrentStatus
                        + ", slave " + info.CurrentSlaveIndex + ", possible slaves [" + string.Join(",", info.PossibleSlaves ?? new int[0]) + "], state 0x" + info.State.ToString("X"));
                    break;
                }
                case "overlay":     // multimedia overlay items <item>:<value>, or "app" to let the application decide
                {
                    var mm = (IDEMMMOverlaySettings_0601)dem.GetIDEMI("IDEMMMOverlaySettings_0601");
                    // "app" calls the let-application-decide switch in place of setting any items.
                    if (value == "app")
                        Console.WriteLine("let application decide: " + mm.EnableLetApplicationDecideForOverlayAdjust(adapter));
                    else
                    {
                        // "0:25,1:150" gives two entries, item 0 with 25 and item 1 with 150;
                        // float.Parse uses the current culture.
                        string[] items = value.Split(',');
                        // Array elements of a struct type are variables, so the loop below writes
                        // their fields in place.
                        MMOverlaySetDataStruct[] data = new MMOverlaySetDataStruct[items.Length];
                        for (int i = 0; i < items.Length; i++)
                        {
                            data[i].OverlayItemIndex = int.Parse(items[i].Split(':')[0]);
                            data[i].CurrentValue = float.Parse(items[i].Split(':')[1]);
                        }
                        Console.WriteLine("set overlay: " + mm.SetMMOverlayAdjustData(adapter, data, true));
                    }
                    MMOverlayDataStruct[] adjust;
                    bool letApplicationDecide = false;
                    // The read-back runs after either branch and reports the
                    // let-application-decide flag. Only items flagged adjustable are printed.
                    Console.WriteLine("overlay: " + mm.GetMMOverlayAdjustInfo(adapter, out adjust, ref letApplicationDecide) + ", let application decide " + letApplicationDecide);
                    foreach (MMOverlayDataStruct a in adjust)
                        if (a.OverlayAdjustable)
                            Console.WriteLine("  item " + a.OverlayItemIndex + ": " + a.CurrentValue + " (default " + a.DefaultValue + ", " + a.MinValue + ".." + a.MaxValue + ")");
                    break;
                }
                case "overlayadjust":   // video overlay item <1..5>:<value>
                {
                    var overlay = (IDEMVideoOverlaySettings_0600)dem.GetIDEMI("IDEMVideoOverlaySettings_0600");
                    OverlayDataStruct[] items;
                    // "1:30" sets overlay item 1 to 30.
                    Console.WriteLine("set overlay item: " + overlay.SetVideoOverlayAdjustData(adapter, int.Parse(value.Split(':')[0]), int.Parse(value.Split(':')[1])));
                    Console.WriteLine("overlay items: " + overlay.GetVideoOverlayAdjustDataAndInfo(adapter, out items));
                    foreach (OverlayDataStruct i in items)
                        Console.WriteLine("  item " + i.OverlayItemIndex + ": " + i.CurrentValue + " (" + i.MinValue + ".." + i.MaxValue + ")" + (i.OverlayAdjustable ? "" : " not adjustable"));
                    break;
                }
                case "restore":         // restore the defaults, which flushes the driver's save records
                {
                    var driver = (IDEMDriverSettings_0601)dem.GetIDEMI("IDEMDriverSettings_0601");
                    int number = 0;
                    // After restoring, DALRestoreDefaults is read back through the Get overload
                    // that takes an extra 0 argument.
                    Console.WriteLine("restore defaults: " + driver.RestoreACEDefaults(adapter) + ", DALRestoreDefaults " + driver.Get(adapter, 0, "DALRestoreDefaults", ref number) + " = " + number);
                    break;
                }
                case "bwlevel":         // black/white level, and the gamma of the controller the adapter owns
                {
                    var colour = (IDEMDisplaysColourSettings_0601)dem.GetIDEMI("IDEMDisplaysColourSettings_0601");
                    int level = 0;
                    ControllerGamma16Data gamma = new ControllerGamma16Data();
                    // Operands are evaluated left to right, so the set call runs before the get
                    // call in the same expression.
                    Console.WriteLine("black/white level: set " + colour.SetBlackAndWhiteLevel(adapter, int.Parse(value)) + ", get " + colour.GetBlackAndWhiteLevel(adapter, ref level) + " = " + level);
                    // If TriGamma16 comes back null, 0 is printed; otherwise red of entry 128 is
                    // printed.
                    Console.WriteLine("gamma: " + colour.GetGamma(adapter, ref gamma) + ", entry 128 red " + (gamma.TriGamma16 == null ? 0 : gamma.TriGamma16[128].RgbtRed));
                    break;
                }
                case "crtsize":         // CRT vertical size on display 0, limits and controller 0's resolutions
                {
                    var crt = (IDEMDeviceCRTSettings_0601)dem.GetIDEMI("IDEMDeviceCRTSettings_0601");
                    CRTInfoStruct info = new CRTInfoStruct();
                    CRTDisplayLimitsInfoStruct limits;
                    CRTControllerResolutionInfoStruct[] views;
                    // Reads display 0's current CRT data first, so only the vertical size differs
                    // in what is sent back.
                    crt.GetCRTDisplayDataAndInfo(adapter, 0, ref info);
                    info.ScreenSizeVertical.CurrentValue = int.Parse(value);
                    Console.WriteLine("set CRT: " + crt.SetCRTDisplayDataAndInfo(adapter, 0, info));
                    Console.WriteLine("CRT: " + crt.GetCRTDisplayDataAndInfo(adapter, 0, ref info) + ", vertical size " + info.ScreenSizeVertical.CurrentValue + " (" + info.ScreenSizeVertical.MinValue + ".." + info.ScreenSizeVertical.MaxValue + "), composite sync adjustable " + info.CompositeSync.Adjustable);
                    crt.GetCRTDisplayLimitsInfo(adapter, 0, out limits);
                    // Asks for controller 0's resolutions with a one-element index array. A null
                    // result is printed as an empty list.
                    crt.GetCRTControllerSupportedResolution(adapter, 0, new[] { 0 }, out views);
                    Console.WriteLine("CRT limits " + limits.MaxResolutionX + "x" + limits.MaxResolutionY + "@" + limits.MaxRefreshRate + ", resolutions " + string.Join(" ", Array.ConvertAll(views ?? new CRTControllerResolutionInfoStruct[0], r => r.ResolutionX + "x" + r.ResolutionY + "@" + r.RefreshRate)));
                    break;
                }
                case "tvcontrast":      // TV (display 1) contrast
                {
                    var tv = (IDEMDeviceTVSettings_0601)dem.GetIDEMI("IDEMDeviceTVSettings_0601");
                    TVInfoStruct info = new TVInfoStruct();
                    // The same read-change-write as the CRT case, for display 1 and its contrast.
                    tv.GetTVDisplayDataAndInfo(adapter, 1, ref info);
                    info.Contrast.CurrentValue = int.Parse(value);
                    Console.WriteLine("set TV: " + tv.SetTVDisplayDataAndInfo(adapter, 1, info));
                    Console.WriteLine("TV: " + tv.GetTVDisplayDataAndInfo(adapter, 1, ref info) + ", contrast " + info.Contrast.CurrentValue + ", S-video filter adjustable " + info.FilterControlSVideo.Adjustable);
                    break;
                }
                case "tv2contrast":     // TV2 (display 2) contrast and size
                {
                    var tv2 = (IDEMDeviceTV2Settings_0601)dem.GetIDEMI("IDEMDeviceTV2Settings_0601");
                    TV2InfoStruct info = new TV2InfoStruct();
                    TV2InfoSizeAndPosStruct size = new TV2InfoSizeAndPosStruct();
                    // The same read-change-write for display 2. The size is read after the set and
                    // before the final data read.
                    tv2.GetTV2DisplayDataAndInfo(adapter, 2, ref info);
                    info.Contrast.CurrentValue = int.Parse(value);
                    Console.WriteLine("set TV2: " + tv2.SetTV2DisplayDataAndInfo(adapter, 2, info));
                    tv2.GetTV2DisplaySizeAndPosition(adapter, 2, ref size);
                    Console.WriteLine("TV2: " + tv2.GetTV2DisplayDataAndInfo(adapter, 2, ref info) + ", contrast " + info.Contrast.CurrentValue + ", size " + size.ScreenSizeHorizontal.CurrentValue + "x" + size.ScreenSizeVertical.CurrentValue);
                    break;
                }
                case "force":           // troubleshoot force modes on display 4, e.g. force=720p,1080p
                {
                    var common = (IDEMDeviceCommonSettings_0601)dem.GetIDEMI("IDEMDeviceCommonSettings_0601");
                    ForceModeInfoStruct force = new ForceModeInfoStruct();
                    // Reads display 4's current force-mode settings, then sets each flag by
                    // whether its name appears in the value. "720p,1080p" turns 720p and 1080p on
                    // and 1080i off.
                    common.GetDeviceTroubleShootInfo(adapter, 4, ref force);
                    force.Force720p.Enabled = value.Contains("720p");
                    force.Force1080i.Enabled = value.Contains("1080i");
                    force.Force1080p.Enabled = value.Contains("1080p");
                    Console.WriteLine("set force modes: " + common.SetDeviceTroubleShootInfo(adapter, 4, force));
                    common.GetDeviceTroubleShootInfo(adapter, 4, ref force);
                    Console.WriteLine("force 720p " + force.Force720p.Enabled + ", 1080i " + force.Force1080i.Enabled + ", 1080p " + force.Force1080p.Enabled);
                    break;
                }
                case "custommode":      // customized mode WxH on a 1024x768 base, XDTV modes, audio
                {
                    var common = (IDEMDeviceCommonSettings_0601)dem.GetIDEMI("IDEMDeviceCommonSettings_0601");
                    // "1000x700" gives a 1000 by 700 mode on a fixed 1024 by 768 base at 60 Hz.
                    DisplayCustomizedModeStruct mode = new DisplayCustomizedModeStruct { ModeWidth = uint.Parse(value.Split('x')[0]), ModeHeight = uint.Parse(value.Split('x')[1]), BaseModeWidth = 1024, BaseModeHeight = 768, RefreshRate = 60 };
                    DisplayCustomizedModeStruct[] modes;
                    DisplayXDTVModeDataStruct[] xdtv;
                    bool audio = false;
                    // Both the validity result and the add result are printed; the add is called
                    // whatever the validity call returns.
                    Console.WriteLine("add customized mode: valid " + common.ValidDisplayCustomizedMode(adapter, 4, mode) + ", add " + common.AddDisplayCustomizedMode(adapter, 4, mode));
                    common.GetDisplayCustomizedMode(adapter, 4, out modes);
                    common.GetXDTVModeListInfo(adapter, 4, out xdtv);
                    ((DemDeviceBase)dem.GetIDEMI("IDEMDeviceCRTSettings_0601")).GetBaseAudioDeviceSupportFromDriver(adapter, 4, ref audio);
                    // A null XDTV list is printed as empty.
                    Console.WriteLine("customized modes " + string.Join(" ", Array.ConvertAll(modes, m => m.ModeWidth + "x" + m.ModeHeight)) + ", XDTV modes " + string.Join(" ", Array.ConvertAll(xdtv ?? new DisplayXDTVModeDataStruct[0], m => m.XRes + "x" + m.YRes)) + ", audio " + audio);
                    break;
                }
                case "temperature":     // colour temperature on display 5
                {
                    var common2 = (IDEMDeviceCommon2Settings_0601)dem.GetIDEMI("IDEMDeviceCommon2Settings_0601");
                    DeviceCommon2InfoStruct info = new DeviceCommon2InfoStruct();
                    common2.GetDeviceCommon2DisplayDataAndInfo(adapter, 5, ref info);
                    info.Temperature.CurrentValue = int.Parse(value);
                    Console.WriteLine("set temperature: " + common2.SetDeviceCommon2DisplayDataAndInfo(adapter, 5, info));
                    // Saturation is taken before the second read in this expression and hue after
                    // it, by left-to-right evaluation. Temperature shows -1 unless that read
                    // returns 0.
                    Console.WriteLine("saturation " + info.Saturation.CurrentValue + ", temperature " + (common2.GetDeviceCommon2DisplayDataAndInfo(adapter, 5, ref info) == 0 ? info.Temperature.CurrentValue : -1) + ", hue " + info.Hue.CurrentValue);
                    break;
                }
                case "cvbrightness":    // component video (display 3) brightness and centre timing
                {
                    var cv = (IDEMDeviceComponentVideoSettings_0601)dem.GetIDEMI("IDEMDeviceComponentVideoSettings_0601");
                    ComponentVideoDisplayColourDataStruct[] colour;
                    bool centre = false;
                    // Sets colour item 1 of display 3 to the given value.
                    Console.WriteLine("set component video brightness: " + cv.SetComponentVideoColourData(adapter, 3, 1, int.Parse(value)));
                    cv.GetComponentVideoColourDataAndInfo(adapter, 3, out colour);
                    cv.GetComponentVideoCentreTiming(adapter, 3, ref centre);
                    Console.WriteLine("component video: " + string.Join(", ", Array.ConvertAll(colour, c => "item " + c.ColourItemIndex + " " + c.CurrentValue)) + ", centre timing " + centre);
                    break;
                }
                case "powerplay":       // PowerPlay on or off, and the battery charge
                {
                    var pp = (IDEMPowerPlaySettings_0601)dem.GetIDEMI("IDEMPowerPlaySettings_0601");
                    bool support = false, enabled = false, reduce = false, rrSupport = false, rrReduce = false;
                    int percent = 0;
                    pp.GetPowerPlaySupport(adapter, ref support);
                    // Any value other than "on" turns PowerPlay off.
                    Console.WriteLine("set PowerPlay: " + pp.SetPowerPlayEnableAndColourDepthReduce(adapter, 0, value == "on", false));
                    pp.GetPowerPlayEnable(adapter, 0, ref enabled, ref reduce, ref rrSupport, ref rrReduce);
                    // The battery percentage is printed only when the call returns 0, otherwise
                    // "none"; this call takes no adapter.
                    Console.WriteLine("PowerPlay supported " + support + ", enabled " + enabled + ", battery " + (pp.GetCurrentDCPowerUsage(ref percent) == 0 ? percent + "%" : "none"));
                    break;
                }
                case "overdrive":       // Overdrive on or off, clocks and temperature
                {
                    var od = (IDEMOverdriveSettings_0601)dem.GetIDEMI("IDEMOverdriveSettings_0601");
                    bool support = false, on = false;
                    OverdriveClockInfo core = new OverdriveClockInfo(), memory = new OverdriveClockInfo();
                    int temperature = 0, offset = 0;
                    od.GetOverDriveSupport(adapter, ref support);
                    Console.WriteLine("set Overdrive: " + od.SetOverdrive(adapter, value == "on"));
                    od.GetOverdrive(adapter, ref on);
                    od.GetOverdriveAdapterClock(adapter, ref core, ref memory);
                    // The temperature query takes no adapter argument.
                    od.GetRemoteTemperatureAndOffset(ref temperature, ref offset);
                    Console.WriteLine("Overdrive supported " + support + ", on " + on + ", core " + core.CurrentClock + " (" + core.MinClock + ".." + core.MaxClock + "), memory " + memory.CurrentClock + ", temperature " + temperature + " offset " + offset);
                    break;
                }
                case "odclock":         // Overdrive 3 core,memory clocks on adapter 1
                {
                    var od3 = (IDEMOverdrive3Settings_0601)dem.GetIDEMI("IDEMOverdrive3Settings_0601");
                    Overdrive3ClockInfo core = new Overdrive3ClockInfo(), memory = new Overdrive3ClockInfo();
                    Overdrive3StateStruct state = new Overdrive3StateStruct();
                    int support = 0;
                    // This case uses adapter 1, whatever the "adapter" argument set.
                    od3.GetOverDrive3Support(1, ref support);
                    // For "650,850", the second number, 850, is passed ahead of the first, 650.
                    Console.WriteLine("set Overdrive 3 clocks: " + od3.SetOverdrive3AdapterODClock(1, false, false, int.Parse(value.Split(',')[1]), int.Parse(value.Split(',')[0])));
                    od3.GetOverdrive3AdapterODClock(1, ref core, ref memory, ref state);
                    // The support value is cast to OVERDRIVESUPPORT so that its name is printed.
                    Console.WriteLine("Overdrive 3 " + (OVERDRIVESUPPORT)support + ", core " + core.CurrentClock + " (" + core.MinClock + ".." + core.MaxClock + "), memory " + memory.CurrentClock + " (" + memory.MinClock + ".." + memory.MaxClock + ")");
                    break;
                }
            }
        }
        // workstation, FireMV and stereo facts of the adapter
        var ws = (IDEMWorkstationSettings_0601)dem.GetIDEMI("IDEMWorkstationSettings_0601");
        // Runs once after every argument has been handled, for the adapter selected last, or 0 if
        // none was.
        bool workstation = false, fireMV = false;
        int stereo = 0;
        ws.IsWorkstation(adapter, ref workstation);
        ws.IsFireMV(adapter, ref fireMV);
        ws.GetStereoSupport(adapter, ref stereo);
        // The stereo value is cast to STEREOSUPPORTTYPE so that its name is printed.
        Console.WriteLine("workstation " + workstation + ", FireMV " + fireMV + ", stereo " + (STEREOSUPPORTTYPE)stereo);
    }
}
