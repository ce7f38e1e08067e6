using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.DEM.Foundation.ErrorHandle;

//VPURecoverInfo structs

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// The dump path and the reboot flag are both returned by reference.
    /// </summary>
    public interface IDEMVPURecoverInfo_0601 : IDEMI
    {
        //Input:
        //      demAdapterIndex_
        //Output:
        //      retCode -> error code
        //      needReboot_
        //      filePath_
        int GetDriverDumpData(ref bool needReboot_, ref string filePath_, ref int demAdapterIndex_);
    };
}
