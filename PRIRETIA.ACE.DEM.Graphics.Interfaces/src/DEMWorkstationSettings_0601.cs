using System;
using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.DEM.Foundation.ErrorHandle;

//Struct

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Flags may combine, e.g. 12 = 4|8 means both signal types.
    /// </summary>
    [Flags]
    public enum STEREOSUPPORTTYPE
    {
        /// <summary>
        /// Bits 1 and 2 that GetStereoSupport can report have no member here, so check those bits
        /// on the raw int.
        /// </summary>
        NOT_SUPPORT = 0,
        STEREO_HAS_CONNECTOR = 4,
        STEREO_BLUE_LINE = 8
    } 

    /// <summary>
    /// Each query reports through a ref bool or int alongside the return code.
    /// </summary>
    public interface IDEMWorkstationSettings_0601 : IDEMI
    {
        //Function: To know whether this adapter supports IDENTIFY("Workstation").
        //Input:
        //     demAdapterIndex: Number of the adapter
        //Output:
        //     workstationSupport: support "Workstation" or not to the applicable display adapter
        int IsWorkstation(int demAdapterIndex_, ref bool workstationSupport_);

        //Function: To know whether this adapter supports  FireMV  or not.
        //Input:
        //     demAdapterIndex: Number of the adapter
        //Output:
        //     fireMV: support "FireMV" or not to the applicable display adapter
        int IsFireMV(int demAdapterIndex_, ref bool fireMV_);
        
        //Function: Get the stereo support of the current adapter.
        //Input:
        //      demAdapterIndex_: Number of the application adapter.
        //Output:
        //      stereoSupportType_: Bit representing the modes supported.
        //              none -> 0;
        //              StereoVPU Duplix output supported -> 1;
        //              StereView GL API supported -> 2;
        //              Stereo has Analogic Differ Signal supported -> 4;
        //              Stereo has BlueLine Signal supported -> 8; 
        //      resCode:
        int GetStereoSupport(int demAdapterIndex_, ref int stereoSupportType_);
    };
}
