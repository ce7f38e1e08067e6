using System;
using System.Runtime.InteropServices;
using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.DEM.Foundation.ErrorHandle;

//DeInterlacing structs

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// The deinterlacing state for one adapter; CurrentMethod and TemporaryMethod are both 1-based
    /// indexes into DeIntLacingProperties.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct MMDeIntLacingDataStruct
    {
        /// <summary>
        /// 1-based, so a value of 3 selects DeIntLacingProperties[2]; it should lie in
        /// 1..NoOfProperties.
        /// </summary>
        public int CurrentMethod;                      //index+1 to NoOfProperties -> pick up DeIntLacingProperties[index]
        /// <summary>
        /// Zero or less means no temporary choice is being tried; a positive value is again a
        /// 1-based index.
        /// </summary>
        public int TemporaryMethod;                    //>0 means applied temp. value -> DemParam.TestPageMMDeintLacing.PropDeIntLacing[this-1]
        /// <summary>
        /// Expected to match the length of DeIntLacingProperties; index with this count, not a
        /// guess.
        /// </summary>
        public int NoOfProperties;                     //the number of properties of this item
        public MMDeIntLacingPropertyStruct[] DeIntLacingProperties;
    };

    /// <summary>
    /// One selectable deinterlacing method and where it ranks against the others.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct MMDeIntLacingPropertyStruct
    {
        public int DeIntMethod;                      //property A
        public bool Supported;                      //property B
        /// <summary>
        /// A lower value ranks the method higher, so sorting ascending puts the best-quality method
        /// first.
        /// </summary>
        public int PreferenceOrder;                  //PreferenceOrder: The order in which the factors improve the quality of video. The lower the number, the better the quality is improved in the preference group.
        // Numbers increasing from 1 to 63, means it starts from the most optimum method
    };

    /// <summary>
    /// GetMMDeIntLacingInfo reports "Let application decide" through a separate flag rather than
    /// through CurrentMethod.
    /// </summary>
    public interface IDEMMMDeIntLacingSettings_0601 : IDEMI
    {
        //Function: Get the Multimedia DeInterlacing Info
        //Input:
        //      demAdapterIndex_
        //      MMDeIntLacingData_  null
        //      letApplicationDecide_  ignore
        //Output:
        //      retCode -> error code
        //      MMDeIntLacingData_: the structure of the Multimedia DeInterlacing Info
        //      letApplicationDecide_: true -> the current setting is "Let application decide" 
        int GetMMDeIntLacingInfo(int demAdapterIndex_, out MMDeIntLacingDataStruct MMDeIntLacingData_, ref bool letApplicationDecide_);

        //Function: Set the Multimedia DeInterlacing data
        //Input:
        //      demAdapterIndex_
        //      deIntLacingMethod_ -> the DeInterlacing method to set
        //      Commited -> whether write these info to the registry or not
        //Output:
        //      retCode -> error code
        int SetMMDeIntLacingData(int demAdapterIndex_, int deIntLacingMethod_, bool Commited);

        //Function: Let Application Decide for MM DeInterlacing
        //Input:
        //      demAdapterIndex_
        //Output:
        //      retCode -> error code
        int EnableLetApplicationDecideForDeIntLacing(int demAdapterIndex_);
    };
}
