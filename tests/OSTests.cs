using System;
using System.IO;
using System.Linq;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;
using PRIRETIA.ACE.DEM.OS;
using Xunit;

namespace PRIRETIA.Tests
{
    /// <summary>
    /// The OS device layer as a host reaches it: OS.GetIDEMI loads RALSANIX.DLL from its own folder,
    /// over the display and WMI stand-ins and their data files in the test folder.
    /// </summary>
    public class OSTests
    {
        /// <summary>
        /// Counts calls to Get, so that each call gives display.dat a different write time.
        /// </summary>
        private static int resets;

        /// <summary>
        /// The display stand-in reads its data file again when the file's time changes, so each
        /// test starts from the same displays.
        /// </summary>
        private static T Get<T>() where T : class
        {
            File.SetLastWriteTimeUtc(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "display.dat"), new DateTime(2000, 1, 1).AddSeconds(++resets));
            // The as cast gives null if the object found for the name doesn't implement T.
            return OS.GetIDEMI(typeof(T).Name) as T;
        }

        private static DisplayModeInfoDataStruct Mode(int adapter)
        {
            var mode = new DisplayModeInfoDataStruct();
            ((IDEMOSModeInfo_0602)OS.GetIDEMI("IDEMOSModeInfo_0602")).GetOSModeInfo(adapter, ref mode);
            return mode;
        }

        private static DisplayModeInfoDataStruct Mode(int x, int y, int orientation)
        {
            return new DisplayModeInfoDataStruct { XRes = x, YRes = y, ColourDepth = 32, RefreshRate = 60, Orientation = orientation };
        }

        [Fact]
        public void OSFactsComeFromWmi()
        {
            var os = Get<IDEMOSInfo_0602>();
            var info = new OSInfoDataStruct();
            // A return of 0 means success, and the struct then holds the facts from the WMI data
            // file.
            Assert.Equal(0, os.GetOSInfo(ref info));
            Assert.Equal(new object[] { 2400, 18, 4194304L, 8388608L, "6.1.7601", 4294967296L, "TESTBOX" },
                new object[] { info.CPUSpeed, info.WindowsType, info.PhysicalMemory, info.VirtualMemory, info.WindowsVersion, info.PageFileSize, info.ComputerName });
            Assert.False(os.IsRemoteSession());

            string mode = null;
            // The start mode is set, read back, and then set to Manual again. An unknown service
            // makes the read return −1.
            Assert.Equal(0, os.ChangeServiceStartMode("Spooler", "Disabled"));
            os.GetServiceStartMode("Spooler", ref mode);
            Assert.Equal("Disabled", mode);
            Assert.Equal(0, os.ChangeServiceStartMode("Spooler", "Manual"));
            Assert.Equal(-1, os.GetServiceStartMode("NoSuchService", ref mode));
        }

        [Fact]
        public void ObjectsAreFoundByShortAndFullInterfaceName()
        {
            // Called only for its reset of the display data.
            Get<IDEMOSInfo_0602>();
            Assert.IsAssignableFrom<IDEMOSInfo_0602>(OS.GetIDEMI("IDEMOSInfo_0602"));
            // A full name with its namespace resolves like a short name, while an unknown name
            // gives null.
            Assert.IsAssignableFrom<IDEMOSAdapterInfo_0602>(OS.GetIDEMI(typeof(IDEMOSAdapterInfo_0602).FullName));
            Assert.IsAssignableFrom<IDEMOSModeInfo_0602>(OS.GetIDEMI("IDEMOSModeInfo_0602"));
            Assert.Null(OS.GetIDEMI("IDEMNoSuchInfo_0602"));

            // OS starts again in another current directory: RALSANIX.DLL still comes from OS's folder.
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Path.GetTempPath();
            try
            {
                // Invoking the type initializer reruns OS's static setup while the temporary
                // folder is current. The finally block puts the old directory back.
                typeof(OS).TypeInitializer.Invoke(null, null);
                Assert.IsAssignableFrom<IDEMOSInfo_0602>(OS.GetIDEMI("IDEMOSInfo_0602"));
            }
            finally { Environment.CurrentDirectory = cwd; }
        }

        [Theory]
        [InlineData("5.0.2195", true, false)]
        [InlineData("5.1.2600", false, false)]
        [InlineData("6.1.7601", false, true)]
        [InlineData("10.0.19041", true, false)]
        public void OSTypeComesFromTheVersionString(string version, bool belowXP, bool lhOrAbove)
        {
            var os = Get<IDEMOSInfo_0602>();
            string file = Path.GetTempFileName();
            // A one-line WMI file supplies Win32_OperatingSystem, so only the version string
            // varies between rows.
            File.WriteAllText(file, "Win32_OperatingSystem OSType=18|Version=" + version + "\n");
            Environment.SetEnvironmentVariable("WMI_DATA", file);
            try
            {
                Assert.Equal(belowXP, os.IsOSTypeBelowXP());
                Assert.Equal(lhOrAbove, os.IsOSTypeLHOrAbove());
            }
            finally
            {
                // Setting the variable to null removes it, so later facts read the default data
                // again.
                Environment.SetEnvironmentVariable("WMI_DATA", null);
                File.Delete(file);
            }
        }

        [Fact]
        public void AdaptersAreTheDisplaysWithAMatchingVideoController()
        {
            var adapters = Get<IDEMOSAdapterInfo_0602>();
            var info = new OSAdapterInfoDataStruct();
            // Three adapters are found, and index 2 is then read in full.
            Assert.Equal(3, adapters.GetAdapterCount());
            adapters.GetOSAdapterInfo(2, ref info);
            Assert.Equal(@"\\.\DISPLAY3", info.DispDeviceName);
            Assert.Equal("Other Vendor VGA", adapters.GetAdapterName(2));
            Assert.StartsWith(@"PCI\VEN_10DE&DEV_0191", info.PNPDeviceID);
            Assert.Equal(11u, info.DriverVersion);
            Assert.True(adapters.IsPRIRETIAAdapter(1));
            Assert.False(adapters.IsPRIRETIAAdapter(2));
            Assert.Equal(0, adapters.GetPrimary());
            // Adapters 0 and 2 are active and adapter 1 is not, which the attach and mode facts
            // depend on.
            Assert.Equal(new[] { true, false, true }, Enumerable.Range(0, 3).Select(i => adapters.GetActive(i)));

            // A controller whose id is no PCI vendor string is no PRIRETIA adapter.
            WithData(() =>
            {
                // The replaced data is only picked up after RefreshAdapterInfo.
                adapters.RefreshAdapterInfo();
                Assert.False(adapters.IsPRIRETIAAdapter(2));
            }, @"PCI\VEN_10DE&DEV_0191&SUBSYS_00000000&REV_A2", @"ROOT\BasicDisplay");
            // WithData has cleared its variables by now, so this refresh reloads the default data.
            adapters.RefreshAdapterInfo();
        }

        /// <summary>
        /// Runs the action over copies of display.dat and wmi.dat with the one text replaced.
        /// </summary>
        private static void WithData(Action action, string text, string replacement)
        {
            var files = new[] { "display.dat", "wmi.dat" }.Select(name => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name)).ToArray();
            // One temporary file per source, matched by index.
            var copies = files.Select(file => Path.GetTempFileName()).ToArray();
            try
            {
                for (int i = 0; i < files.Length; i++)
                    File.WriteAllText(copies[i], File.ReadAllText(files[i]).Replace(text, replacement));
                Environment.SetEnvironmentVariable("DISPLAY_DATA", copies[0]);
                Environment.SetEnvironmentVariable("WMI_DATA", copies[1]);
                action();
            }
            finally
            {
                Environment.SetEnvironmentVariable("DISPLAY_DATA", null);
                Environment.SetEnvironmentVariable("WMI_DATA", null);
                // The copies are deleted even if the action throws.
                Array.ForEach(copies, File.Delete);
            }
        }

        [Fact]
        public void AttachPlacesTheRegistryModeRightOfTheDesktopAndDetachRemovesIt()
        {
            var adapters = Get<IDEMOSAdapterInfo_0602>();
            Assert.True(adapters.SetActive(1, true));
            Assert.True(adapters.GetActive(1));
            DisplayModeInfoDataStruct mode = Mode(1);
            // Adapter 1 comes up at 1024x768 with XPos 1280 + 1024 = 2304.
            Assert.Equal(new[] { 1024, 768, 1280 + 1024 }, new[] { mode.XRes, mode.YRes, mode.XPos });

            Assert.True(adapters.SetActive(1, false));
            Assert.False(adapters.GetActive(1));
            // Detaching adapter 0, the primary, still answers true, yet the adapter stays active.
            Assert.True(adapters.SetActive(0, false));
            Assert.True(adapters.GetActive(0));
        }

        [Fact]
        public void SetPrimaryMovesTheDisplayToTheOriginAndTheOthersWithIt()
        {
            var adapters = Get<IDEMOSAdapterInfo_0602>();
            Assert.True(adapters.SetPrimary(2));
            Assert.Equal(2, adapters.GetPrimary());
            Assert.False(adapters.IsPrimary(0));
            // Adapter 2 moves to the origin, and adapter 0, 1280 wide, moves to −1280, ending
            // where the new primary begins.
            Assert.Equal(0, Mode(2).XPos);
            Assert.Equal(-1280, Mode(0).XPos);
        }

        [Fact]
        public void ModesAreReadListedAndSet()
        {
            var modes = Get<IDEMOSModeInfo_0602>();
            DisplayModeInfoDataStruct[] list;
            Assert.Equal(1280, Mode(0).XRes);
            // Adapter 0 lists 8 × 4 = 32 modes.
            Assert.Equal(8 * 4, modes.GetOSAllPossibleModeListInfo(0, out list));
            Assert.Equal(0, modes.SetOSModeInfo(0, Mode(1024, 768, 0)));
            Assert.Equal(new[] { 1024, 768, 32, 60 }, new[] { Mode(0).XRes, Mode(0).YRes, Mode(0).ColourDepth, Mode(0).RefreshRate });
            // Adapter 1 is inactive in the default data, so setting a mode on it fails with −1.
            Assert.Equal(-1, modes.SetOSModeInfo(1, Mode(1024, 768, 0)));
        }

        [Fact]
        public void ARefusedModeGivesWayToTheNearestListedMode()
        {
            var modes = Get<IDEMOSModeInfo_0602>();
            // 1030x770 is not a listed mode, yet the call answers 0 and sets 1024x768 at 60 Hz.
            Assert.Equal(0, modes.SetOSModeInfo(0, Mode(1030, 770, 0)));
            Assert.Equal(new[] { 1024, 768, 60 }, new[] { Mode(0).XRes, Mode(0).YRes, Mode(0).RefreshRate });
        }

        [Fact]
        public void RotatedModesSwapWidthAndHeight()
        {
            var modes = Get<IDEMOSModeInfo_0602>();
            DisplayModeInfoDataStruct[] list;
            modes.GetOSAllPossibleModeListInfo(0, out list);
            // The list already holds rotated entries, but GDI rotation reads as unsupported until
            // a rotated mode is set.
            Assert.Contains(list, m => m.Orientation == 270 && m.XRes == 1600 && m.YRes == 1200);
            Assert.False(modes.IsGDIRotationSupported(0));

            Assert.Equal(0, modes.SetOSModeInfo(0, Mode(1280, 1024, 90)));
            DisplayModeInfoDataStruct mode = Mode(0);
            // The 90° mode keeps XRes 1280 and YRes 1024 as they were requested.
            Assert.Equal(new[] { 90, 1280, 1024 }, new[] { mode.Orientation, mode.XRes, mode.YRes });
            Assert.True(modes.IsGDIRotationSupported(0));
        }
    }
}
