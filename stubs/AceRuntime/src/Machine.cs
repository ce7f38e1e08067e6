// Stand-in for the ACE runtime server: reads the machine it serves from its data file
// (machine.xml: adapters, displays, mapping, mode, and the aspects with their facts).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Xml;
using PRIRETIA.ACE.CLI.Foundation;
using PRIRETIA.ACE.CLI.Caste.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.CustomFormats.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceCV.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceCV2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceDFP.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceDFP2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceTV.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceTV2.Graphics.Shared;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;
using Colour1 = PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared;
using Colour2 = PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared;

namespace AceRuntime
{
    public partial class Runtime
    {
        public static Runtime Load(string szFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(szFile);
            Runtime runtime = new Runtime();
            runtime.m_Primary = Int(doc.DocumentElement, "primary");
            foreach (XmlElement a in doc.DocumentElement.SelectNodes("adapter"))
            {
                Adapter adapter = new Adapter();
                adapter.m_Runtime = runtime;
                SGraphicsAdapter s = adapter.m_State;
                s.index = Int(a, "index");
                s.displaysManagerCloneSupported = Bool(a, "clone");
                s.displaysManagerStretchSupported = Bool(a, "stretch");
                s.displaysManagerExtendedSupported = Bool(a, "extended");

                foreach (XmlElement d in a.SelectNodes("display"))
                {
                    Display display = new Display();
                    display.Index = Int(d, "index");
                    display.Type = (int)typeof(DisplayType).GetField(d.GetAttribute("type")).GetValue(null);
                    display.Connected = Bool(d, "connected");
                    display.Controllers = Ints(d, "controllers").ToList();
                    display.Modes = Words(d, "modes").Select(m => Mode(m)).ToList();
                    adapter.m_Displays.Add(display);
                }
                // Each controller can drive each of its displays alone
                s.displaysManagerInfo.firstControllerList = Drivable(adapter, 0);
                s.displaysManagerInfo.secondControllerList = Drivable(adapter, 1);

                XmlElement mapping = (XmlElement)a.SelectSingleNode("mapping");
                MappingInfo map = new MappingInfo();
                map.FirstController.AddRange(Ints(mapping, "first"));
                map.SecondController.AddRange(Ints(mapping, "second"));
                s.displaysManagerInfo.mapping.Control.T = map;
                s.displaysManagerInfo.mode.Control.C = Mode(((XmlElement)a.SelectSingleNode("mode")).GetAttribute("current"));
                s.displaysManagerInfo.mode.Control.T = s.displaysManagerInfo.mode.Control.C;

                foreach (XmlElement e in a.SelectNodes("aspect"))
                    adapter.m_Aspects.Add(NewAspect(e, adapter));
                foreach (Aspect aspect in adapter.m_Aspects)
                    aspect.Commit();
                s.displaysManagerInfo.mapping.Control.C = new MappingInfo(map);
                adapter.Derive();
                runtime.m_Adapters.Add(adapter);
            }
            return runtime;
        }

        private static ArrayList[] Drivable(Adapter adapter, int controller)
        {
            return adapter.m_Displays.Where(d => d.Controllers.Contains(controller))
                .Select(d => new ArrayList(new int[] { d.Index })).ToArray();
        }

        private static Aspect NewAspect(XmlElement e, Adapter adapter)
        {
            string szName = e.GetAttribute("name");
            Aspect aspect;
            switch (szName)
            {
                case "DisplaysColour":
                case "DisplaysColour2":
                    ColourAspect colour = new ColourAspect();
                    colour.m_State = szName == "DisplaysColour" ? (SAspect)new Colour1.SDisplaysColour() : new Colour2.SDisplaysColour2();
                    string[] channels = { "brightness", "contrast", "gamma" };
                    for (int channel = 0; channel < 3; channel++)
                    {
                        float[] range = Floats(e, channels[channel]);
                        colour.m_Range[channel, 0] = range[0];
                        colour.m_Range[channel, 1] = range[1];
                        for (int selection = 0; selection < 2; selection++)
                            for (int i = 0; i < 3; i++)
                                ColourAspect.Controls(ColourAspect.Feature(colour.m_State, selection))[channel * 3 + i].T = range[2];
                    }
                    aspect = colour;
                    break;
                case "DeviceDFP":
                case "DeviceDFP2":
                    DFPAspect dfp = new DFPAspect();
                    dfp.m_State = szName == "DeviceDFP" ? (SAspect)new SDeviceDFP() : new SDeviceDFP2();
                    string[] offered = Words(e, "offered"), forced = Words(e, "forced");
                    TroubleShoot ts = new TroubleShoot();
                    ts.bForce720TroubleShootEnabled = offered.Contains("720p");
                    ts.bForce1080TroubleShootEnabled = offered.Contains("1080i");
                    ts.bForce1080pTroubleShootEnabled = offered.Contains("1080p");
                    ts.bForce720TroubleShoot = forced.Contains("720p");
                    ts.bForce1080TroubleShoot = forced.Contains("1080i");
                    ts.bForce1080pTroubleShoot = forced.Contains("1080p");
                    dfp.Forces.Control.T = ts;
                    Valid(e, dfp.Formats);
                    DisplayCustomizedModeList list = new DisplayCustomizedModeList();
                    foreach (XmlElement c in e.SelectNodes("custom"))
                    {
                        int[] mode = Numbers(c.GetAttribute("mode")), b = Numbers(c.GetAttribute("base"));
                        DisplayCustomizedMode format = new DisplayCustomizedMode();
                        format.modeWidth = (uint)mode[0];
                        format.modeHeight = (uint)mode[1];
                        format.refreshRate = (uint)mode[2];
                        format.baseModeWidth = (uint)b[0];
                        format.baseModeHeight = (uint)b[1];
                        list.Formats.Add(format);
                    }
                    dfp.Formats.Control.C = dfp.Formats.Control.T = list;
                    aspect = dfp;
                    break;
                case "DeviceCV":
                case "DeviceCV2":
                    CVAspect cv = new CVAspect();
                    cv.m_State = szName == "DeviceCV" ? (SAspect)new SDeviceCV() : new SDeviceCV2();
                    cv.UseCustom.Control.T = Bool(e, "useCustom");
                    cv.Settings.DongleSettings = Formats(e, "dongle");
                    cv.Settings.CustomSettings.T = Formats(e, "custom");
                    Valid(e, cv.Formats);
                    aspect = cv;
                    break;
                default:
                    TVAspect tv = new TVAspect();
                    ScreenOverscan overscan = new ScreenOverscan();
                    overscan.bOverscanSupported = Bool(e, "overscan");
                    if (szName == "DeviceTV")
                    {
                        SDeviceTV tv1 = new SDeviceTV();
                        int[] range = Ints(e, "range");
                        overscan.nOverscanMin = range[0];
                        overscan.nOverscanMax = range[1];
                        overscan.nOverscanCurrent = range[2];
                        tv1.ScreenAdjustment.Overscan.T = overscan;
                        tv.m_State = tv1;
                    }
                    else
                    {
                        SDeviceTV2 tv2 = new SDeviceTV2();
                        tv2.ScreenAdjustment.Overscan.T = overscan;
                        // size: current, maximum and default as WxH; position: horizontal vertical
                        int[][] sizes = Words(e, "size").Select(w => Numbers(w)).ToArray();
                        ScreenSize size = new ScreenSize();
                        size.nHorMax = sizes[1][0];
                        size.nVerMax = sizes[1][1];
                        size.nHorCurrent = sizes[2][0];
                        size.nVerCurrent = sizes[2][1];
                        tv2.ScreenAdjustment.ScreenSizeCtrl.D = size;
                        size.nHorCurrent = sizes[0][0];
                        size.nVerCurrent = sizes[0][1];
                        tv2.ScreenAdjustment.ScreenSizeCtrl.T = size;
                        int[] position = Ints(e, "position");
                        ScreenPosition pos = new ScreenPosition();
                        pos.nHorCurrent = position[0];
                        pos.nVerCurrent = position[1];
                        tv2.ScreenAdjustment.ScreenPositionCtrl.T = pos;
                        tv.m_State = tv2;
                    }
                    aspect = tv;
                    break;
            }
            aspect.Name = szName;
            aspect.m_Adapter = adapter;
            aspect.m_Display = e.HasAttribute("display") ? Int(e, "display") : -1;
            return aspect;
        }

        /// <summary>
        /// The validated HD base modes (WxH@R) and the component-video optimized sizes (WxH).
        /// </summary>
        private static void Valid(XmlElement e, SCustomFormats f)
        {
            int[] m720 = Numbers(e.GetAttribute("base720p")), m1080i = Numbers(e.GetAttribute("base1080i")), m1080p = Numbers(e.GetAttribute("base1080p"));
            f.VALID_BASE_MODE_WIDTH_720p = m720[0]; f.VALID_BASE_MODE_HEIGHT_720p = m720[1]; f.VALID_REFRESH_RATE_720p = m720[2];
            f.VALID_BASE_MODE_WIDTH_1080i = m1080i[0]; f.VALID_BASE_MODE_HEIGHT_1080i = m1080i[1]; f.VALID_REFRESH_RATE_1080i = m1080i[2];
            f.VALID_BASE_MODE_WIDTH_1080p = m1080p[0]; f.VALID_BASE_MODE_HEIGHT_1080p = m1080p[1]; f.VALID_REFRESH_RATE_1080p = m1080p[2];
            if (e.HasAttribute("optimized720p"))
            {
                int[] o720 = Numbers(e.GetAttribute("optimized720p")), o1080i = Numbers(e.GetAttribute("optimized1080i"));
                f.VALID_CV_OPTIMIZED_MODE_WIDTH_720p = o720[0]; f.VALID_CV_OPTIMIZED_MODE_HEIGHT_720p = o720[1];
                f.VALID_CV_OPTIMIZED_MODE_WIDTH_1080i = o1080i[0]; f.VALID_CV_OPTIMIZED_MODE_HEIGHT_1080i = o1080i[1];
            }
            f.Supported = Bool(e, "customSupported");
            f.Available = Bool(e, "customAvailable");
        }

        private static FormatsInfo Formats(XmlElement e, string szAttr)
        {
            string[] words = Words(e, szAttr);
            FormatsInfo formats = new FormatsInfo();
            formats.F_480p = words.Contains("480p");
            formats.F_720p = words.Contains("720p");
            formats.F_1080i = words.Contains("1080i");
            return formats;
        }

        private static ModeInfo Mode(string szMode)
        {
            int[] n = Numbers(szMode);
            return AceRuntime.Aspect.Mode(n[0], n[1], n[2]);
        }

        /// <summary>
        /// The numbers of "1280x720@60" or "1280x720".
        /// </summary>
        private static int[] Numbers(string s)
        {
            return s.Split('x', '@').Select(n => int.Parse(n, CultureInfo.InvariantCulture)).ToArray();
        }

        private static string[] Words(XmlElement e, string szAttr)
        {
            return e.GetAttribute(szAttr).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static int[] Ints(XmlElement e, string szAttr) { return Words(e, szAttr).Select(w => int.Parse(w, CultureInfo.InvariantCulture)).ToArray(); }
        private static float[] Floats(XmlElement e, string szAttr) { return Words(e, szAttr).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray(); }
        private static int Int(XmlElement e, string szAttr) { return int.Parse(e.GetAttribute(szAttr), CultureInfo.InvariantCulture); }
        private static bool Bool(XmlElement e, string szAttr) { return e.GetAttribute(szAttr) == "true"; }
    }
}
