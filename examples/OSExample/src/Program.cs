/*
 * Reads what the OS device layer reports about the OS, adapters and display modes, then applies
 * display commands from the command line in order. Main resolves three interface objects by name
 * through OS.GetIDEMI. The adapter and mode objects go into static fields because PrintAdapters
 * reads them again after every command. Each command takes a verb and an adapter index, and "mode"
 * also takes a mode string. Parse lays that string over the adapter's current mode, and Text
 * formats modes for both the listing and the command echo.
 */
using System;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;
using PRIRETIA.ACE.DEM.OS;

namespace PRIRETIA.Examples
{
    /// <summary>
    /// The host's part of the OS device layer: gets the three objects through OS.GetIDEMI, prints
    /// what they report, then carries out the command line, in order:
    ///   mode ADAPTER WIDTHxHEIGHT[xBPP[xHZ]][@ANGLE]   attach ADAPTER   detach ADAPTER   primary ADAPTER
    /// RALSANIX.DLL lies beside it (OS loads it from its own folder).
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Set once in Main before the first PrintAdapters call and then only read, by Main and
        /// PrintAdapters alike.
        /// </summary>
        private static IDEMOSAdapterInfo_0602 adapters;
        private static IDEMOSModeInfo_0602 modes;

        public static int Main(string[] args)
        {
            // The as-casts turn a missing or mismatched object into null, so the single check
            // below covers all three lookups.
            var osInfo = OS.GetIDEMI("IDEMOSInfo_0602") as IDEMOSInfo_0602;
            adapters = OS.GetIDEMI("IDEMOSAdapterInfo_0602") as IDEMOSAdapterInfo_0602;
            modes = OS.GetIDEMI("IDEMOSModeInfo_0602") as IDEMOSModeInfo_0602;
            if (osInfo == null || adapters == null || modes == null)
            {
                Console.WriteLine("RALSANIX.DLL was not loaded from " + AppDomain.CurrentDomain.BaseDirectory);
                return 1;
            }

            var info = new OSInfoDataStruct();
            osInfo.GetOSInfo(ref info);
            Console.WriteLine("OS: type {0} version {1} on {2}, CPU {3} MHz, memory {4} KB, virtual {5} KB, page file {6}",
                info.WindowsType, info.WindowsVersion, info.ComputerName, info.CPUSpeed, info.PhysicalMemory, info.VirtualMemory, info.PageFileSize);
            Console.WriteLine("Below XP: {0}, Longhorn or above: {1}, remote session: {2}, 64-bit OS with 32-bit ACE: {3}",
                osInfo.IsOSTypeBelowXP(), osInfo.IsOSTypeLHOrAbove(), osInfo.IsRemoteSession(), osInfo.IsOS64AndACE32());

            PrintAdapters();
            DisplayModeInfoDataStruct[] list;
            // Lists what adapter 0 reports; the printed count is the returned value, while the
            // loop walks the array itself.
            int count = modes.GetOSAllPossibleModeListInfo(0, out list);
            Console.WriteLine("Adapter 0 lists {0} modes:", count);
            foreach (var m in list)
            {
                Console.Write(" " + Text(m));
            }
            Console.WriteLine();

            // Commands come as verb and adapter pairs, and the i + 1 < args.Length test stops
            // before a verb with no adapter after it. For example, "attach 1 primary 1" runs two
            // steps, at i = 0 and i = 2.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                int adapter = int.Parse(args[i + 1]);
                switch (args[i])
                {
                    case "mode":
                        // The position and anything not given stay as the adapter has them now.
                        var mode = new DisplayModeInfoDataStruct();
                        // The current mode is read first, so Parse overwrites only what the text
                        // gives and keeps the rest, position included.
                        modes.GetOSModeInfo(adapter, ref mode);
                        Parse(args[i + 2], ref mode);
                        // Steps over the mode string; with the loop's i += 2, a mode command takes
                        // three arguments.
                        i++;
                        Console.WriteLine("> mode {0} {1}: {2}", adapter, Text(mode), modes.SetOSModeInfo(adapter, mode));
                        break;
                    case "attach":
                    case "detach":
                        // Both verbs share one call, and the flag is true only for "attach".
                        Console.WriteLine("> {0} {1}: {2}", args[i], adapter, adapters.SetActive(adapter, args[i] == "attach"));
                        break;
                    case "primary":
                        Console.WriteLine("> primary {0}: {1}", adapter, adapters.SetPrimary(adapter));
                        break;
                    default:
                        Console.WriteLine("unknown command " + args[i]);
                        return 2;
                }
                // Lists every adapter again after each command, so the effect of that command
                // shows.
                PrintAdapters();
            }
            return 0;
        }

        private static void PrintAdapters()
        {
            // GetAdapterCount is asked again on every pass of the loop rather than read once.
            for (int i = 0; i < adapters.GetAdapterCount(); i++)
            {
                var a = new OSAdapterInfoDataStruct();
                var mode = new DisplayModeInfoDataStruct();
                adapters.GetOSAdapterInfo(i, ref a);
                modes.GetOSModeInfo(i, ref mode);
                // An attached adapter's mode is labelled "current" and a detached one's
                // "registry"; GetActive picks the label.
                Console.WriteLine("Adapter {0}: {1} \"{2}\" driver {3} {4}{5}{6}, {7} mode {8}", i, a.DispDeviceName, a.AdapterName, a.DriverVersion,
                    adapters.IsPRIRETIAAdapter(i) ? "PRIRETIA" : "other vendor", adapters.GetActive(i) ? ", attached" : ", detached",
                    adapters.IsPrimary(i) ? ", primary" : "", adapters.GetActive(i) ? "current" : "registry", Text(mode));
            }
        }

        private static string Text(DisplayModeInfoDataStruct m)
        {
            return string.Format("{0}x{1}x{2}@{3}Hz/{4}deg({5},{6})", m.XRes, m.YRes, m.ColourDepth, m.RefreshRate, m.Orientation, m.XPos, m.YPos);
        }

        /// <summary>
        /// For "1024x768@90", angle is ["1024x768", "90"] and v is ["1024", "768"]. That gives XRes
        /// 1024, YRes 768 and Orientation 90, and colour depth and refresh rate keep their earlier
        /// values. Width and height must both be given.
        /// </summary>
        private static void Parse(string text, ref DisplayModeInfoDataStruct mode)
        {
            string[] angle = text.Split('@');
            string[] v = angle[0].Split('x');
            mode.XRes = int.Parse(v[0]);
            mode.YRes = int.Parse(v[1]);
            mode.ColourDepth = v.Length > 2 ? int.Parse(v[2]) : mode.ColourDepth;
            mode.RefreshRate = v.Length > 3 ? int.Parse(v[3]) : mode.RefreshRate;
            mode.Orientation = angle.Length > 1 ? int.Parse(angle[1]) : mode.Orientation;
        }
    }
}
