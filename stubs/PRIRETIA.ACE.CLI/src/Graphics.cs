// Stand-in for the ACE runtime's client contract: the graphics caste
// (PRIRETIA.ACE.CLI.Caste.Graphics.Shared) and the displays-manager data an adapter snapshot
// carries (PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared, beside ModeInfo and
// MappingInfo). Only the members MACE calls.
using System;
using System.Collections;
using PRIRETIA.ACE.CLI.Foundation;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;

namespace PRIRETIA.ACE.CLI.Caste.Graphics.Shared
{
    public interface IGraphicsCaste : ICaste
    {
        int GetPrimary();
        SAdapter GetSAdapter(int adapterIndex);
        SAspect GetSAspect(int adapterIndex, string aspectName);
        bool RequestValidateTModeInList(int adapterIndex, bool bNearest, bool bKeepCurrent);
    }

    [Serializable]
    public class SGraphicsCaste : SCaste
    {
        public const string CasteName = "Graphics";
    }

    [Serializable]
    public class SGraphicsAdapter : SAdapter
    {
        public DisplaysManagerInfo displaysManagerInfo = new DisplaysManagerInfo();
        public bool displaysManagerCloneSupported;
        public bool displaysManagerStretchSupported;
        public bool displaysManagerExtendedSupported;
    }
}

namespace PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared
{
    /// <summary>
    /// One display of an adapter: its DisplayType, whether it is connected, the adapter it is
    /// mapped to (-1 when unmapped) and the controller (0, 1, or -1).
    /// </summary>
    [Serializable]
    public struct DISPLAYINFO
    {
        public int displayShowType;
        public bool displayStatus;
        public int adapterIndex;
        public int controllerIndex;
        public int displayIndex;
    }

    /// <summary>
    /// The displays of an adapter, their mapping to the two controllers, the mode and the modes
    /// the adapter lists. The controller lists hold the display sets (ArrayLists of display
    /// indexes) each controller can drive.
    /// </summary>
    [Serializable]
    public class DisplaysManagerInfo
    {
        public DISPLAYINFO[] availableDisplays = new DISPLAYINFO[0];
        public SProperty<MappingInfo> mapping = new SProperty<MappingInfo>();
        public SProperty<ModeInfo> mode = new SProperty<ModeInfo>();
        public ModeInfo[] modeList = new ModeInfo[0];
        public ArrayList[] firstControllerList = new ArrayList[0];
        public ArrayList[] secondControllerList = new ArrayList[0];
    }
}
