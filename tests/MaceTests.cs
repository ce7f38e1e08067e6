/*
 * Drives MACE's window procedure with colour and display messages against a runtime served
 * in-process by Stand, then checks the runtime's aspects and adapters. Each fact calls Stand.Serve
 * first, which reloads machine.xml, edited if asked, and republishes a fresh runtime, so one
 * fact's settings don't carry into the next. Colour values cross the message interface on a
 * 0..10000 scale of each control's range. Queries report the committed value until a commit. The
 * registry fact starts a process named ehshell and watches MACE react to it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Text.RegularExpressions;
using System.Threading;
using AceRuntime;
using Microsoft.Win32;
using PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Caste.Graphics.Shared;
using PRIRETIA.ACE.LOG.Foundation;
using PRIRETIA.MACE;
using Xunit;

namespace PRIRETIA.Tests
{
    /// <summary>
    /// The "Runtime" collection keeps these facts from running in parallel, since they share
    /// Stand's statics and the published "Runtime" object.
    /// </summary>
    [Collection("Runtime")]
    public class MaceTests
    {
        /// <summary>
        /// Both aspect versions expose a Desktop feature of the same type, so callers read controls
        /// without knowing which version the loaded file holds.
        /// </summary>
        private static PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared.SDisplaysColourFeature Desktop(Runtime runtime, string name)
        {
            object aspect = runtime.GetSAspect(0, name);
            return aspect is SDisplaysColour2 ? ((SDisplaysColour2)aspect).Desktop : ((SDisplaysColour)aspect).Desktop;
        }

        [Fact]
        public void ColourIsSetCommittedAndQueriedBack()
        {
            Runtime runtime = Stand.Serve();
            using (Mace mace = Mace.Start())
            {
                // The numbers fit a contrast range of 0..200 with a default of 100: 100 sits
                // halfway at 5000, and 7500 gives 0.75 × 200 = 150.
                Assert.Equal(5000, mace.Send(COLOR.QUERYCONSATURATION));
                Assert.Equal(1, mace.Send(COLOR.SETCONSATURATION, 7500));
                // T is read as the value that is set but not yet committed, and C is read after
                // the commit; blue and green both show 150.
                Assert.Equal(150f, Desktop(runtime, "DisplaysColour2").ContrastBlueControl.T);
                // A query reads the committed value until the commit
                Assert.Equal(5000, mace.Send(COLOR.QUERYCONSATURATION));
                Assert.Equal(1, mace.Send(COLOR.COMMITCOLORSETTINGS));
                Assert.Equal(7500, mace.Send(COLOR.QUERYCONSATURATION));
                Assert.Equal(150f, Desktop(runtime, "DisplaysColour2").ContrastGreenControl.C);
            }
        }

        [Fact]
        public void GammaAndBrightnessMapToTheirRangesTimes100()
        {
            Runtime runtime = Stand.Serve();
            using (Mace mace = Mace.Start())
            {
                // gamma 1.0 of 0.5..3.5, brightness 0 of -100..100
                Assert.Equal(1666, mace.Send(COLOR.QUERYGAMMAREDRED));
                Assert.Equal(5000, mace.Send(COLOR.QUERYBRIGHTRED));
                // Gamma 1.0 gives (1.0 − 0.5) / 3.0 × 10000 = 1666 after truncation. A value of
                // 5000 gives 0.5 + 0.5 × 3.0 = 2.0, and brightness 7500 gives −100 + 0.75 × 200 =
                // 50.
                mace.Send(COLOR.SETGAMMAREDRED, 5000);
                mace.Send(COLOR.SETBRIGHTRED, 7500);
                mace.Send(COLOR.COMMITCOLORSETTINGS);
                Assert.Equal(2.0f, Desktop(runtime, "DisplaysColour2").GammaRedControl.C);
                Assert.Equal(50f, Desktop(runtime, "DisplaysColour2").BrightnessRedControl.C);
                Assert.Equal(5000, mace.Send(COLOR.QUERYGAMMAREDRED));
                Assert.Equal(7500, mace.Send(COLOR.QUERYBRIGHTRED));
            }
        }

        [Fact]
        public void CancelBringsBackTheCommittedColour()
        {
            Runtime runtime = Stand.Serve();
            using (Mace mace = Mace.Start())
            {
                mace.Send(COLOR.SETCONSATURATION, 2000);
                // Cancel returns red's T to 100, so the later commit still leaves 5000.
                Assert.Equal(1, mace.Send(COLOR.CANCELCOLORSETTINGS));
                Assert.Equal(100f, Desktop(runtime, "DisplaysColour2").ContrastRedControl.T);
                mace.Send(COLOR.COMMITCOLORSETTINGS);
                Assert.Equal(5000, mace.Send(COLOR.QUERYCONSATURATION));
            }
        }

        [Fact]
        public void DisplaysColour2IsPreferredThenDisplaysColourThenNone()
        {
            const string colour2 = "<aspect name=\"DisplaysColour2\"";
            // DisplaysColour is inserted before DisplaysColour2, yet the commit changes only
            // DisplaysColour2, so the choice does not follow document order.
            Runtime runtime = Stand.Serve(xml => xml.Replace(colour2,
                "<aspect name=\"DisplaysColour\" brightness=\"-100 100 0\" contrast=\"0 200 100\" gamma=\"0.5 3.5 1\" />" + colour2));
            using (Mace mace = Mace.Start())
            {
                mace.Send(COLOR.SETCONSATURATION, 7500);
                mace.Send(COLOR.COMMITCOLORSETTINGS);
                Assert.Equal(150f, Desktop(runtime, "DisplaysColour2").ContrastRedControl.C);
                Assert.Equal(100f, Desktop(runtime, "DisplaysColour").ContrastRedControl.C);
            }

            runtime = Stand.Serve(xml => xml.Replace(colour2, "<aspect name=\"DisplaysColour\""));
            using (Mace mace = Mace.Start())
            {
                mace.Send(COLOR.SETCONSATURATION, 7500);
                mace.Send(COLOR.COMMITCOLORSETTINGS);
                Assert.Equal(150f, Desktop(runtime, "DisplaysColour").ContrastRedControl.C);
            }

            // The pattern removes the DisplaysColour2 opening tag through its first '>'. With no
            // colour aspect left, the set answers 0.
            Stand.Serve(xml => Regex.Replace(xml, colour2 + "[^>]*>", ""));
            using (Mace mace = Mace.Start())
                Assert.Equal(0, mace.Send(COLOR.SETCONSATURATION, 7500));
        }

        [Fact]
        public void PrimaryDisplayIsSetWhereItCanBeSwappedIn()
        {
            Runtime runtime = Stand.Serve();
            using (Mace mace = Mace.Start())
            {
                // CRT on the first controller; DFP, TV, CV and LCD connected and free
                Assert.Equal(0x3E, mace.Send(DISPLAY.QUERYAVAILABLEDISPLAYS));
                Assert.Equal(0x02, mace.Send(DISPLAY.QUERYPRIMARYDISPLAY));
                // 0x10 is one of the bits in the available mask 0x3E.
                Assert.Equal(1, mace.Send(DISPLAY.SETPRIMARYDISPLAY, 0x10));
                Assert.Equal(0x10, mace.Send(DISPLAY.QUERYPRIMARYDISPLAY));
                // The runtime's notice of the change cleared the dirty flag
                Assert.Equal(0, mace.Send(DISPLAY.ISDISPLAYDIRTY));
                Assert.Equal(new[] { 1 }, ((SGraphicsAdapter)runtime.GetSAdapter(0)).displaysManagerInfo.mapping.Control.C.FirstController.ToArray());
            }
        }

        [Fact]
        public void DisplayTheActiveControllerCannotDriveIsDisabledAndRefused()
        {
            Stand.Serve();
            using (Mace mace = Mace.Start())
            {
                // The LCD is on the second controller's list only
                Assert.Equal(0x20, mace.Send(DISPLAY.GETDISABLED));
                // A refused request answers 0, leaves the primary at 0x02 and keeps the dirty flag
                // set.
                Assert.Equal(0, mace.Send(DISPLAY.SETPRIMARYDISPLAY, 0x20));
                Assert.Equal(0x02, mace.Send(DISPLAY.QUERYPRIMARYDISPLAY));
                Assert.Equal(1, mace.Send(DISPLAY.ISDISPLAYDIRTY));
            }
        }

        [Fact]
        public void MediaColoursAreAppliedWhileEhshellRunsAndOriginalsRestored()
        {
            // Mono keeps the current user's registry under $HOME/.mono/registry; the key's values are
            // cleared before and after (deleting the key itself trips Mono's key cache)
            const string szKey = @"Software\PRIRETIA Technologies\Multimedia\MCE\Color";
            ClearValues(szKey);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(szKey))
            {
                // These values differ from the defaults of 5000, so applying them can be seen.
                key.SetValue("Bright", "8000");
                key.SetValue("Contrast", "6000");
            }
            Func<string, object> read = name => Registry.CurrentUser.OpenSubKey(szKey).GetValue(name);

            Stand.Serve();
            using (Mace mace = Mace.Start())
            {
                string shell = Path.Combine(Path.GetTempPath(), "ehshell");
                // Copying /bin/sleep under the name ehshell gives a process with that name that
                // runs for 30 seconds.
                File.Copy("/bin/sleep", shell, true);
                Process process = Process.Start(shell, "30");
                try
                {
                    // The change is polled for rather than expected at once. Gamma keeps 1666
                    // because no media gamma is stored, and the replaced values are saved under
                    // the Orig names.
                    Assert.True(Wait(() => mace.Send(COLOR.QUERYBRIGHTRED) == 8000));
                    Assert.Equal(6000, mace.Send(COLOR.QUERYCONSATURATION));
                    Assert.Equal(1666, mace.Send(COLOR.QUERYGAMMAREDRED));
                    Assert.Equal("5000", read("OrigBright"));
                    Assert.Equal("5000", read("OrigContrast"));
                }
                finally
                {
                    // WaitForExit makes sure the copy has stopped before it is deleted.
                    process.Kill();
                    process.WaitForExit();
                    File.Delete(shell);
                }
                // After exit the originals come back, Gamma is written out, and Contrast keeps the
                // media value.
                Assert.True(Wait(() => mace.Send(COLOR.QUERYBRIGHTRED) == 5000));
                Assert.Equal(5000, mace.Send(COLOR.QUERYCONSATURATION));
                Assert.True(Wait(() => "1666".Equals(read("Gamma"))));
                Assert.Equal("6000", read("Contrast"));
            }
            ClearValues(szKey);
        }

        private static void ClearValues(string szKey)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(szKey))
                foreach (string name in key.GetValueNames())
                    key.DeleteValue(name);
        }

        /// <summary>
        /// Polls up to 100 times at 100 ms, about ten seconds. The final check counts a condition
        /// that is met during the last sleep.
        /// </summary>
        private static bool Wait(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
                Thread.Sleep(100);
            return done();
        }

        [Fact]
        public void DroppedDeviceWrappersUnsubscribeAndClosingStopsTheColourTimer()
        {
            Runtime runtime = Stand.Serve();
            Mace mace = Mace.Start();
            Aspect dfp = (Aspect)runtime.GetSAspect(0, "DeviceDFP2").iAspect;
            // Each caste change refreshes the resolution layer: the device wrappers it drops are
            // collected and unsubscribe
            Assert.Equal(1, mace.Send(DISPLAY.SETPRIMARYDISPLAY, 0x10));
            mace.Send(COLOR.SETCONSATURATION, 7500);
            Assert.Equal(1, mace.Send(COLOR.COMMITCOLORSETTINGS));
            // Waiting for pending finalizers lets the dropped wrappers unsubscribe, which must
            // leave one handler on the aspect.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.Equal(1, Stand.Subscribers(dfp));

            object layer = mace.Layer("m_Colour");
            // The timer is taken before Dispose, because Timer.Change throws
            // ObjectDisposedException once the timer is disposed.
            var timer = (Timer)layer.GetType().GetField("m_Timer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(layer);
            mace.Dispose();
            Assert.Throws<ObjectDisposedException>(() => timer.Change(0, 0));
        }

        [Fact]
        public void ConnectToObjectGivesNullWithoutARuntime()
        {
            Runtime runtime = Stand.Serve();
            Assert.NotNull(Services.ConnectToObject("Runtime"));
            RemotingServices.Disconnect(runtime);
            try
            {
                // With the object disconnected, ConnectToObject returns null instead of throwing.
                Assert.Null(Services.ConnectToObject("Runtime"));
            }
            finally
            {
                // Republishes the runtime even if the assertion fails.
                RemotingServices.Marshal(runtime, "Runtime");
            }
        }
    }
}
