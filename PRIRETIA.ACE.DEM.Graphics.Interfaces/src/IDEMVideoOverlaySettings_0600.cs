using System;
using System.Runtime.InteropServices;
using PRIRETIA.ACE.DEM.Foundation;

//VideoOverlay structs

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// One overlay item with its range; OverlayItemIndex is the driver's 1-based item number.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct OverlayDataStruct
    {
        public int OverlayItemIndex;
        public int DefaultValue;
        public int CurrentValue;
        public int MinValue;
        public int MaxValue;
        public int Step;
        public bool OverlayAdjustable;
    };

    public interface IDEMVideoOverlaySettings_0600 : IDEMI
    {
        //Function: Get / set the overlay theater mode and its saved settings
        int GetVideoOverlayTheaterModeInfo(int demAdapterIndex_, ref int overlayTheaterMode_, ref int overlaySavedSettings_);
        int SetVideoOverlayTheaterModeInfo(int demAdapterIndex_, int overlayTheaterMode_, int overlaySavedSettings_);

        //Function: Get the overlay items (brightness, contrast, de-interlace, green and red saturation)
        int GetVideoOverlayAdjustDataAndInfo(int demAdapterIndex_, out OverlayDataStruct[] videoOverlayData_);

        //Function: Set the current value of every item given, or of one item by its number
        int SetVideoOverlayAdjustData(int demAdapterIndex_, OverlayDataStruct[] videoOverlayData_);
        int SetVideoOverlayAdjustData(int demAdapterIndex_, int overlayItemNumber_, int overlayValue_);
    };
}
