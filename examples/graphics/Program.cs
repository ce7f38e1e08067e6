// Example: the host's part for 003 - starts the graphics layer through DemFactory, takes its
// settings objects by interface name, sets the values named on the command line and reads
// them back.
using System;
using PRIRETIA.ACE.DEM.Graphics;

class Program
{
    static void Main(string[] args)
    {
        if (args.Length == 0)
            args = new[] { "theater=2,1", "dword=VideoAlpha=42", "string=Catalyst=on", "mvpu=1", "overlay=0:25,1:150" };
        DemFactory dem = new DemFactory();
        int adapter = 0;
        foreach (string arg in args)
        {
            string name = arg.Split('=')[0];
            string value = arg.Substring(name.Length).TrimStart('=');
            switch (name)
            {
                case "adapter":
                    adapter = int.Parse(value);
                    break;
                case "theater":     // J15: theater mode, read back through both settings objects
                {
                    var theater = (IDEMVideoTheaterModeSettings_0601)dem.GetIDEMI("IDEMVideoTheaterModeSettings_0601");
                    var overlay = (IDEMVideoOverlaySettings_0600)dem.GetIDEMI("IDEMVideoOverlaySettings_0600");
                    string[] v = value.Split(',');
                    int mode = 0, saved = 0;
                    Console.WriteLine("set theater mode: " + theater.SetVideoTheaterModeInfo(adapter, int.Parse(v[0]), int.Parse(v[1])));
                    Console.WriteLine("theater mode: " + theater.GetVideoTheaterModeInfo(adapter, ref mode, ref saved) + ", mode " + mode + ", saved settings " + saved);
                    overlay.GetVideoOverlayTheaterModeInfo(adapter, ref mode, ref saved);
                    Console.WriteLine("overlay theater mode: mode " + mode + ", saved settings " + saved);
                    break;
                }
                case "dword":       // J19: driver registry values
                case "string":
                {
                    var driver = (IDEMDriverSettings_0601)dem.GetIDEMI("IDEMDriverSettings_0601");
                    string key = value.Split('=')[0], text = value.Substring(key.Length + 1);
                    int number = 0;
                    string read = "";
                    if (name == "dword")
                        Console.WriteLine("registry " + key + ": set " + driver.Set(adapter, key, int.Parse(text)) + ", get " + driver.Get(adapter, key, ref number) + " = " + number);
                    else
                        Console.WriteLine("registry " + key + ": set " + driver.Set(adapter, key, text) + ", get " + driver.Get(adapter, key, ref read) + " = \"" + read + "\"");
                    break;
                }
                case "mvpu":        // J18: multi-VPU, slave adapter index or "off"
                {
                    var mvpu = (IDEMMultiVPUSettings_0601)dem.GetIDEMI("IDEMMultiVPUSettings_0601");
                    MultiVPUInfoStruct info = new MultiVPUInfoStruct();
                    info.CurrentStatus = value != "off";
                    info.CurrentSlaveIndex = info.CurrentStatus ? int.Parse(value) : -1;
                    Console.WriteLine("set multi-VPU: " + mvpu.SetMultiVPUInfo(adapter, ref info));
                    Console.WriteLine("multi-VPU: " + mvpu.GetMultiVPUInfo(adapter, ref info) + ", supported " + info.Supported + ", on " + info.CurrentStatus
                        + ", slave " + info.CurrentSlaveIndex + ", possible slaves [" + string.Join(",", info.PossibleSlaves ?? new int[0]) + "], state 0x" + info.State.ToString("X"));
                    break;
                }
                case "overlay":     // J20: multimedia overlay items <item>:<value>, or "app" to let the application decide
                {
                    var mm = (IDEMMMOverlaySettings_0601)dem.GetIDEMI("IDEMMMOverlaySettings_0601");
                    if (value == "app")
                        Console.WriteLine("let application decide: " + mm.EnableLetApplicationDecideForOverlayAdjust(adapter));
                    else
                    {
                        string[] items = value.Split(',');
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
                    Console.WriteLine("overlay: " + mm.GetMMOverlayAdjustInfo(adapter, out adjust, ref letApplicationDecide) + ", let application decide " + letApplicationDecide);
                    foreach (MMOverlayDataStruct a in adjust)
                        if (a.OverlayAdjustable)
                            Console.WriteLine("  item " + a.OverlayItemIndex + ": " + a.CurrentValue + " (default " + a.DefaultValue + ", " + a.MinValue + ".." + a.MaxValue + ")");
                    break;
                }
            }
        }
        // J17: workstation, FireMV and stereo facts of the adapter
        var ws = (IDEMWorkstationSettings_0601)dem.GetIDEMI("IDEMWorkstationSettings_0601");
        bool workstation = false, fireMV = false;
        int stereo = 0;
        ws.IsWorkstation(adapter, ref workstation);
        ws.IsFireMV(adapter, ref fireMV);
        ws.GetStereoSupport(adapter, ref stereo);
        Console.WriteLine("workstation " + workstation + ", FireMV " + fireMV + ", stereo " + (STEREOSUPPORTTYPE)stereo);
    }
}
