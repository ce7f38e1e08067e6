using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.DEM.Foundation.ErrorHandle;

//VideoTheaterMode structs

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Both values are indexes of options, not raw settings.
    /// </summary>
    public interface IDEMVideoTheaterModeSettings_0601 : IDEMI
    {
        //Function: Get the VideoTheaterMode information
        //Input:
        //      demAdapterIndex_
        //Output:
        //      retCode -> error code
        //      OverlayDisplayMode_ -> the index of the current Overlay Display Mode
        //      TheaterModeSettings_ -> the index of the current Theater Mode Settings

        int GetVideoTheaterModeInfo(int demAdapterIndex_, ref int overlayDisplayMode_, ref int theaterModeSettings_);

        //Function: Set the VideoTheaterMode information
        //Input:
        //      demAdapterIndex_
        //      OverlayDisplayMode_ -> the index of the Overlay Display Mode to set
        //      TheaterModeSettings_ -> the index of the Theater Mode Settings to set
        //Output:
        //      retcode
        int SetVideoTheaterModeInfo(int demAdapterIndex_, int overlayDisplayMode_, int theaterModeSettings_);
    };
}
