using System;
using System.Runtime.InteropServices;
using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.DEM.Foundation.ErrorHandle;

//Overlay structs

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// One adjustable overlay item with its range; CurrentValue and TemporaryValue are expected to
    /// stay within MinValue..MaxValue, moving in multiples of Step.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct MMOverlayDataStruct
    {
        /// <summary>
        /// Zero-based, unlike the 1-based deinterlacing method indexes.
        /// </summary>
        public int OverlayItemIndex; //start from 0
        public float DefaultValue;
        public float CurrentValue;
        public float TemporaryValue;
        public float MinValue;
        public float MaxValue;
        public float Step;
        /// <summary>
        /// When false, the range fields describe the item but a set request should not be expected
        /// to change it.
        /// </summary>
        public bool OverlayAdjustable;   //whether these values could be adjusted
    };

    /// <summary>
    /// One entry of a set request; OverlayItemIndex must match an OverlayItemIndex returned by
    /// GetMMOverlayAdjustInfo.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct MMOverlaySetDataStruct
    {
        public int OverlayItemIndex;
        public float CurrentValue;
        /// <summary>
        /// Each entry carries its own commit flag alongside the commitedFlag_ argument of
        /// SetMMOverlayAdjustData.
        /// </summary>
        public bool Commited;
    };

    /// <summary>
    /// Overlay values are floats, so compare them with a tolerance rather than for exact equality.
    /// </summary>
    public interface IDEMMMOverlaySettings_0601 : IDEMI
    {
        //Function: Get the Multimedia Overlay Adjustment Info
        //Input:
        //      demAdapterIndex_
        //      MMOverlayData  -> null
        //      letApplicationDecide_ ignore
        //Output:
        //      retCode -> error code
        //      MMOverlayData: the structure of the Multimedia Overlay Adjustment data
        //      letApplicationDecide_: true -> the current setting is "Let application decide" 
        int GetMMOverlayAdjustInfo(int demAdapterIndex_, out MMOverlayDataStruct[] MMOverlayData, ref bool letApplicationDecide_);

        //Function: Set the Multimedia Overlay Adjustment data
        //Input:
        //      demAdapterIndex_
        //      commitedFlag_ -> whether write these info to the registry or not
        //      MMOverlaySetData: the data structure contained the info need to be set
        //Output:
        //      retCode -> error code
        int SetMMOverlayAdjustData(int demAdapterIndex_, MMOverlaySetDataStruct[] MMOverlaySetData, bool commitedFlag_);
     
        //Function: Let Application Decide for MM Overlay Adjustment
        //Input:
        //      demAdapterIndex_
        //Output:
        //      retCode -> error code
        int EnableLetApplicationDecideForOverlayAdjust(int demAdapterIndex_);
    };
}
