// Stand-in for the ACE runtime server: the aspects of an adapter (colour, DFP, component video,
// TV). Each keeps its state as a snapshot without live objects; Put takes the client-writable
// targets, Commit makes them current, Modes tells what the device adds to the mode list.
using System;
using System.Collections.Generic;
using PRIRETIA.ACE.CLI.Foundation;
using PRIRETIA.ACE.CLI.Aspect.CustomFormats.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceCV.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceCV2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceDFP.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceDFP2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceProperty.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceProperty2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceTV.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceTV2.Graphics.Shared;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;
using Colour1 = PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared;
using Colour2 = PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared;

namespace AceRuntime
{
    public abstract class Aspect : MarshalByRefObject, IAspect
    {
        public string Name;
        internal Adapter m_Adapter;
        internal int m_Display = -1;
        internal SAspect m_State;
        internal bool m_bPreview;
        internal Subscribers<NotifyAspect> m_Changes = new Subscribers<NotifyAspect>();

        public override object InitializeLifetimeService() { return null; }

        public event NotifyAspect AspectValueChanges { add { m_Changes.Add(value); } remove { m_Changes.Remove(value); } }

        /// <summary>
        /// Only records that the targets are being shown.
        /// </summary>
        public bool Preview { set { m_bPreview = value; } }

        public void Put(SAspect sAspect)
        {
            lock (m_Adapter.m_Runtime.m_Lock) Take(sAspect);
        }

        protected abstract void Take(SAspect sAspect);
        internal abstract void Commit();

        internal virtual IEnumerable<ModeInfo> Modes(bool bTarget) { return new ModeInfo[0]; }

        internal SAspect Snapshot()
        {
            SAspect s = Copy.Of(m_State);
            s.iAspect = this;
            s.version = m_Adapter.m_Runtime.m_Counter;
            return s;
        }

        /// <summary>
        /// A device is enabled while its display is connected and mapped.
        /// </summary>
        internal void SetDevice(bool bEnabled, int adapterIndex, int controllerIndex)
        {
            SDeviceProperty p = m_State as SDeviceProperty;
            SDeviceProperty2 p2 = m_State as SDeviceProperty2;
            if (p != null)
            {
                p.DeviceInfo.DisplayState = bEnabled ? DevicePropertyState.DevicePropertyState_Enabled : DevicePropertyState.DevicePropertyState_Disabled;
                p.DeviceInfo.ActualAdapterIndex = adapterIndex;
                p.DeviceInfo.ControllerIndex = controllerIndex;
            }
            else if (p2 != null)
            {
                p2.DeviceInfo.DisplayState = bEnabled ? DeviceProperty2State.DisplayEnabled : DeviceProperty2State.DisplayDisabled;
                p2.DeviceInfo.ActualAdapterIndex = adapterIndex;
                p2.DeviceInfo.ControllerIndex = controllerIndex;
            }
        }

        internal static ModeInfo Mode(int x, int y, int refresh)
        {
            ModeInfo mode = new ModeInfo();
            mode.Initialize();
            mode.XRes = x;
            mode.YRes = y;
            mode.RefreshRate = refresh;
            return mode;
        }
    }

    /// <summary>
    /// DisplaysColour (version 1) or DisplaysColour2: nine controls for the desktop and for full
    /// screen 3D, each held within the range of its channel.
    /// </summary>
    public class ColourAspect : Aspect, Colour1.IAspect_DisplaysColour, Colour2.IAspect_DisplaysColour2
    {
        /// <summary>
        /// Minimum and maximum per channel, in ColorChannel order (brightness, contrast, gamma).
        /// </summary>
        internal float[,] m_Range = new float[3, 2];
        internal bool m_bPreviewDesktop, m_bPreview3D;

        public bool PreviewDesktop { set { m_bPreviewDesktop = value; } }
        public bool Preview3D { set { m_bPreview3D = value; } }

        internal static Colour1.SDisplaysColourFeature Feature(SAspect s, int selection)
        {
            Colour1.SDisplaysColour c1 = s as Colour1.SDisplaysColour;
            Colour2.SDisplaysColour2 c2 = s as Colour2.SDisplaysColour2;
            if (c1 != null)
                return selection == 0 ? c1.Desktop : c1.FullScreen3D;
            return selection == 0 ? c2.Desktop : c2.FullScreen3D;
        }

        /// <summary>
        /// The nine controls in ColorChannel order, red, green, blue each.
        /// </summary>
        internal static SPropertySetting<float>[] Controls(Colour1.SDisplaysColourFeature f)
        {
            return new SPropertySetting<float>[] {
                f.BrightnessRedControl, f.BrightnessGreenControl, f.BrightnessBlueControl,
                f.ContrastRedControl, f.ContrastGreenControl, f.ContrastBlueControl,
                f.GammaRedControl, f.GammaGreenControl, f.GammaBlueControl };
        }

        private float Clamp(int channel, float value)
        {
            return Math.Max(m_Range[channel, 0], Math.Min(m_Range[channel, 1], value));
        }

        private void SetAllChannel(int selection, int channel, float value)
        {
            lock (m_Adapter.m_Runtime.m_Lock)
            {
                SPropertySetting<float>[] controls = Controls(Feature(m_State, selection));
                for (int i = 0; i < 3; i++)
                    controls[channel * 3 + i].T = Clamp(channel, value);
            }
        }

        void Colour1.IAspect_DisplaysColour.SetAllChannel(Colour1.DisplaysColourSelection selection, Colour1.ColorChannel channel, float value)
        {
            SetAllChannel((int)selection, (int)channel, value);
        }

        void Colour2.IAspect_DisplaysColour2.SetAllChannel(Colour2.DisplaysColourSelection selection, Colour2.ColorChannel channel, float value)
        {
            SetAllChannel((int)selection, (int)channel, value);
        }

        protected override void Take(SAspect sAspect)
        {
            for (int selection = 0; selection < 2; selection++)
            {
                SPropertySetting<float>[] mine = Controls(Feature(m_State, selection));
                SPropertySetting<float>[] theirs = Controls(Feature(sAspect, selection));
                for (int i = 0; i < mine.Length; i++)
                    mine[i].T = Clamp(i / 3, theirs[i].T);
            }
        }

        internal override void Commit()
        {
            for (int selection = 0; selection < 2; selection++)
                foreach (SPropertySetting<float> control in Controls(Feature(m_State, selection)))
                    control.C = control.T;
        }
    }

    /// <summary>
    /// DeviceDFP or DeviceDFP2: the force flags (stored only where offered) add the validated base
    /// modes, and the custom formats add their own modes.
    /// </summary>
    public class DFPAspect : Aspect
    {
        internal SProperty<TroubleShoot> Forces
        {
            get { SDeviceDFP d = m_State as SDeviceDFP; return d != null ? d.TroubleShootControls : ((SDeviceDFP2)m_State).TroubleShootControls; }
        }

        internal SCustomFormats Formats
        {
            get { SDeviceDFP d = m_State as SDeviceDFP; return d != null ? d.CustomFormats : ((SDeviceDFP2)m_State).CustomFormats; }
        }

        protected override void Take(SAspect sAspect)
        {
            SDeviceDFP d = sAspect as SDeviceDFP;
            TroubleShoot theirs = d != null ? d.TroubleShootControls.Control.T : ((SDeviceDFP2)sAspect).TroubleShootControls.Control.T;
            TroubleShoot mine = Forces.Control.T;
            if (mine.bForce720TroubleShootEnabled) mine.bForce720TroubleShoot = theirs.bForce720TroubleShoot;
            if (mine.bForce1080TroubleShootEnabled) mine.bForce1080TroubleShoot = theirs.bForce1080TroubleShoot;
            if (mine.bForce1080pTroubleShootEnabled) mine.bForce1080pTroubleShoot = theirs.bForce1080pTroubleShoot;
            Forces.Control.T = mine;
        }

        internal override void Commit()
        {
            Forces.Control.C = Forces.Control.T;
        }

        internal override IEnumerable<ModeInfo> Modes(bool bTarget)
        {
            TroubleShoot ts = bTarget ? Forces.Control.T : Forces.Control.C;
            SCustomFormats f = Formats;
            if (ts.bForce720TroubleShoot)
                yield return Mode(f.VALID_BASE_MODE_WIDTH_720p, f.VALID_BASE_MODE_HEIGHT_720p, f.VALID_REFRESH_RATE_720p);
            if (ts.bForce1080TroubleShoot)
                yield return Mode(f.VALID_BASE_MODE_WIDTH_1080i, f.VALID_BASE_MODE_HEIGHT_1080i, f.VALID_REFRESH_RATE_1080i);
            if (ts.bForce1080pTroubleShoot)
                yield return Mode(f.VALID_BASE_MODE_WIDTH_1080p, f.VALID_BASE_MODE_HEIGHT_1080p, f.VALID_REFRESH_RATE_1080p);
            if (f.Supported && f.Available)
                foreach (DisplayCustomizedMode c in f.Control.C.Formats)
                    yield return Mode((int)c.modeWidth, (int)c.modeHeight, (int)c.refreshRate);
        }
    }

    /// <summary>
    /// DeviceCV or DeviceCV2: the enabled formats (the custom ones while UseCustomSettings is on,
    /// else the dongle's) add 640x480@60, and the base and optimized sizes of 720p and 1080i.
    /// </summary>
    public class CVAspect : Aspect
    {
        internal SProperty_bool UseCustom
        {
            get { SDeviceCV d = m_State as SDeviceCV; return d != null ? d.UseCustomSettings : ((SDeviceCV2)m_State).UseCustomSettings; }
        }

        internal SFormatSettings Settings
        {
            get { SDeviceCV d = m_State as SDeviceCV; return d != null ? d.FormatSettings : ((SDeviceCV2)m_State).FormatSettings; }
        }

        internal SCustomFormats Formats
        {
            get { SDeviceCV d = m_State as SDeviceCV; return d != null ? d.CustomFormats : ((SDeviceCV2)m_State).CustomFormats; }
        }

        protected override void Take(SAspect sAspect)
        {
            SDeviceCV d = sAspect as SDeviceCV;
            SDeviceCV2 d2 = sAspect as SDeviceCV2;
            UseCustom.Control.T = d != null ? d.UseCustomSettings.Control.T : d2.UseCustomSettings.Control.T;
            Settings.CustomSettings.T = d != null ? d.FormatSettings.CustomSettings.T : d2.FormatSettings.CustomSettings.T;
        }

        internal override void Commit()
        {
            UseCustom.Control.C = UseCustom.Control.T;
            Settings.CustomSettings.C = Settings.CustomSettings.T;
        }

        internal override IEnumerable<ModeInfo> Modes(bool bTarget)
        {
            bool bCustom = bTarget ? UseCustom.Control.T : UseCustom.Control.C;
            FormatsInfo formats = !bCustom ? Settings.DongleSettings : bTarget ? Settings.CustomSettings.T : Settings.CustomSettings.C;
            SCustomFormats f = Formats;
            if (formats.F_480p)
                yield return Mode(640, 480, 60);
            if (formats.F_720p)
            {
                yield return Mode(f.VALID_BASE_MODE_WIDTH_720p, f.VALID_BASE_MODE_HEIGHT_720p, f.VALID_REFRESH_RATE_720p);
                yield return Mode(f.VALID_CV_OPTIMIZED_MODE_WIDTH_720p, f.VALID_CV_OPTIMIZED_MODE_HEIGHT_720p, f.VALID_REFRESH_RATE_720p);
            }
            if (formats.F_1080i)
            {
                yield return Mode(f.VALID_BASE_MODE_WIDTH_1080i, f.VALID_BASE_MODE_HEIGHT_1080i, f.VALID_REFRESH_RATE_1080i);
                yield return Mode(f.VALID_CV_OPTIMIZED_MODE_WIDTH_1080i, f.VALID_CV_OPTIMIZED_MODE_HEIGHT_1080i, f.VALID_REFRESH_RATE_1080i);
            }
        }
    }

    /// <summary>
    /// DeviceTV (overscan within its range) or DeviceTV2 (screen size within its maximum, and
    /// position).
    /// </summary>
    public class TVAspect : Aspect
    {
        protected override void Take(SAspect sAspect)
        {
            SDeviceTV tv = m_State as SDeviceTV;
            if (tv != null)
            {
                ScreenOverscan overscan = tv.ScreenAdjustment.Overscan.T;
                overscan.nOverscanCurrent = Math.Max(overscan.nOverscanMin, Math.Min(overscan.nOverscanMax,
                    ((SDeviceTV)sAspect).ScreenAdjustment.Overscan.T.nOverscanCurrent));
                tv.ScreenAdjustment.Overscan.T = overscan;
                return;
            }
            STV2ScreenAdjustment mine = ((SDeviceTV2)m_State).ScreenAdjustment;
            STV2ScreenAdjustment theirs = ((SDeviceTV2)sAspect).ScreenAdjustment;
            ScreenSize size = mine.ScreenSizeCtrl.T;
            size.nHorCurrent = Math.Max(0, Math.Min(size.nHorMax, theirs.ScreenSizeCtrl.T.nHorCurrent));
            size.nVerCurrent = Math.Max(0, Math.Min(size.nVerMax, theirs.ScreenSizeCtrl.T.nVerCurrent));
            mine.ScreenSizeCtrl.T = size;
            mine.ScreenPositionCtrl.T = theirs.ScreenPositionCtrl.T;
        }

        internal override void Commit()
        {
            SDeviceTV tv = m_State as SDeviceTV;
            if (tv != null)
            {
                tv.ScreenAdjustment.Overscan.C = tv.ScreenAdjustment.Overscan.T;
                return;
            }
            // The client's scratch copies start as the targets
            STV2ScreenAdjustment mine = ((SDeviceTV2)m_State).ScreenAdjustment;
            mine.ScreenSizeCtrl.C = mine.ScreenSizeCtrl.L = mine.ScreenSizeCtrl.T;
            mine.ScreenPositionCtrl.C = mine.ScreenPositionCtrl.L = mine.ScreenPositionCtrl.T;
        }
    }
}
