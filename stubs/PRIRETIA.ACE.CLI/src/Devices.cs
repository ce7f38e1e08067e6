// Stand-in for the ACE runtime's client contract: the device aspects of the displays (device
// state, DFP, component video, TV, each in version 1 and 2) and the custom formats. Only the
// members MACE calls.
using System;
using System.Collections.Generic;
using PRIRETIA.ACE.CLI.Foundation;
using PRIRETIA.ACE.CLI.Aspect.CustomFormats.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceDFP2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceCV.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceTV.Graphics.Shared;

namespace PRIRETIA.ACE.CLI.Aspect.DeviceProperty.Graphics.Shared
{
    /// <summary>
    /// Callers spell the enabled state two ways; both names mean the same value.
    /// </summary>
    public enum DevicePropertyState
    {
        DevicePropertyState_Disabled = 0,
        DevicePropertyState_Enabled = 1,
        DEVICE_SETTING_ACTIVE = 1
    }

    [Serializable]
    public class SDeviceProperty : SAspect
    {
        public SDeviceInfo<DevicePropertyState> DeviceInfo = new SDeviceInfo<DevicePropertyState>();
    }
}

namespace PRIRETIA.ACE.CLI.Aspect.DeviceProperty2.Graphics.Shared
{
    public enum DeviceProperty2State
    {
        DisplayDisabled = 0,
        DisplayEnabled = 1,
        DeviceEnabled = 1
    }

    [Serializable]
    public class SDeviceProperty2 : SAspect
    {
        public SDeviceInfo<DeviceProperty2State> DeviceInfo = new SDeviceInfo<DeviceProperty2State>();
    }
}

namespace PRIRETIA.ACE.CLI.Aspect.CustomFormats.Graphics.Shared
{
    /// <summary>
    /// A custom format: a mode of its own size built on a base mode, at the base mode's refresh.
    /// </summary>
    [Serializable]
    public struct DisplayCustomizedMode
    {
        public uint modeWidth, modeHeight, baseModeWidth, baseModeHeight, refreshRate;
    }

    [Serializable]
    public class DisplayCustomizedModeList
    {
        public List<DisplayCustomizedMode> Formats = new List<DisplayCustomizedMode>();
        public int Count { get { return Formats.Count; } }
        public DisplayCustomizedMode GetFormatAt(int index) { return Formats[index]; }
    }

    /// <summary>
    /// The validated HD base modes and refresh rates of a device, the component-video optimized
    /// sizes, and (for DFP) the custom formats.
    /// </summary>
    [Serializable]
    public class SCustomFormats
    {
        public int VALID_BASE_MODE_WIDTH_720p, VALID_BASE_MODE_HEIGHT_720p, VALID_REFRESH_RATE_720p;
        public int VALID_BASE_MODE_WIDTH_1080i, VALID_BASE_MODE_HEIGHT_1080i, VALID_REFRESH_RATE_1080i;
        public int VALID_BASE_MODE_WIDTH_1080p, VALID_BASE_MODE_HEIGHT_1080p, VALID_REFRESH_RATE_1080p;
        public int VALID_CV_OPTIMIZED_MODE_WIDTH_720p, VALID_CV_OPTIMIZED_MODE_HEIGHT_720p;
        public int VALID_CV_OPTIMIZED_MODE_WIDTH_1080i, VALID_CV_OPTIMIZED_MODE_HEIGHT_1080i;
        public bool Supported, Available;
        public SPropertySetting<DisplayCustomizedModeList> Control = new SPropertySetting<DisplayCustomizedModeList>();
    }
}

namespace PRIRETIA.ACE.CLI.Aspect.DeviceDFP2.Graphics.Shared
{
    /// <summary>
    /// The DFP force (troubleshoot) flags; each ...Enabled flag tells whether that force is offered.
    /// </summary>
    [Serializable]
    public struct TroubleShoot
    {
        public bool bForce720TroubleShoot, bForce1080TroubleShoot, bForce1080pTroubleShoot;
        public bool bForce720TroubleShootEnabled, bForce1080TroubleShootEnabled, bForce1080pTroubleShootEnabled;
    }

    [Serializable]
    public class SDeviceDFP2 : PRIRETIA.ACE.CLI.Aspect.DeviceProperty2.Graphics.Shared.SDeviceProperty2
    {
        public SProperty<TroubleShoot> TroubleShootControls = new SProperty<TroubleShoot>();
        public SCustomFormats CustomFormats = new SCustomFormats();
    }
}

namespace PRIRETIA.ACE.CLI.Aspect.DeviceDFP.Graphics.Shared
{
    [Serializable]
    public class SDeviceDFP : PRIRETIA.ACE.CLI.Aspect.DeviceProperty.Graphics.Shared.SDeviceProperty
    {
        public SProperty<TroubleShoot> TroubleShootControls = new SProperty<TroubleShoot>();
        public SCustomFormats CustomFormats = new SCustomFormats();
    }
}

namespace PRIRETIA.ACE.CLI.Aspect.DeviceCV.Graphics.Shared
{
    [Serializable]
    public struct FormatsInfo
    {
        public bool F_480p, F_720p, F_1080i;
    }

    [Serializable]
    public class SPropertySetting_FormatsInfo : SPropertySetting<FormatsInfo> { }

    /// <summary>
    /// The formats the dongle reports, and the custom formats used when UseCustomSettings is on.
    /// </summary>
    [Serializable]
    public class SFormatSettings
    {
        public SPropertySetting_FormatsInfo CustomSettings = new SPropertySetting_FormatsInfo();
        public FormatsInfo DongleSettings;
    }

    [Serializable]
    public class SDeviceCV : PRIRETIA.ACE.CLI.Aspect.DeviceProperty.Graphics.Shared.SDeviceProperty
    {
        public SProperty_bool UseCustomSettings = new SProperty_bool();
        public SFormatSettings FormatSettings = new SFormatSettings();
        public SCustomFormats CustomFormats = new SCustomFormats();
    }
}

namespace PRIRETIA.ACE.CLI.Aspect.DeviceCV2.Graphics.Shared
{
    [Serializable]
    public class SDeviceCV2 : PRIRETIA.ACE.CLI.Aspect.DeviceProperty2.Graphics.Shared.SDeviceProperty2
    {
        public SProperty_bool UseCustomSettings = new SProperty_bool();
        public SFormatSettings FormatSettings = new SFormatSettings();
        public SCustomFormats CustomFormats = new SCustomFormats();
    }
}

namespace PRIRETIA.ACE.CLI.Aspect.DeviceTV.Graphics.Shared
{
    [Serializable]
    public struct ScreenOverscan
    {
        public bool bOverscanSupported;
        public int nOverscanMin, nOverscanMax, nOverscanCurrent;
    }

    [Serializable]
    public class STVScreenAdjustment
    {
        public SPropertySetting<ScreenOverscan> Overscan = new SPropertySetting<ScreenOverscan>();
    }

    [Serializable]
    public class SDeviceTV : PRIRETIA.ACE.CLI.Aspect.DeviceProperty.Graphics.Shared.SDeviceProperty
    {
        public STVScreenAdjustment ScreenAdjustment = new STVScreenAdjustment();
    }
}

namespace PRIRETIA.ACE.CLI.Aspect.DeviceTV2.Graphics.Shared
{
    [Serializable]
    public struct ScreenSize
    {
        public int nHorCurrent, nVerCurrent, nHorMax, nVerMax;
    }

    [Serializable]
    public struct ScreenPosition
    {
        public int nHorCurrent, nVerCurrent;
    }

    [Serializable]
    public class SPropertySetting_ScreenSize : SPropertySetting<ScreenSize> { }

    [Serializable]
    public class SPropertySetting_ScreenPosition : SPropertySetting<ScreenPosition> { }

    [Serializable]
    public class STV2ScreenAdjustment : STVScreenAdjustment
    {
        public SPropertySetting_ScreenSize ScreenSizeCtrl = new SPropertySetting_ScreenSize();
        public SPropertySetting_ScreenPosition ScreenPositionCtrl = new SPropertySetting_ScreenPosition();
    }

    [Serializable]
    public class SDeviceTV2 : PRIRETIA.ACE.CLI.Aspect.DeviceProperty2.Graphics.Shared.SDeviceProperty2
    {
        public STV2ScreenAdjustment ScreenAdjustment = new STV2ScreenAdjustment();
    }
}
