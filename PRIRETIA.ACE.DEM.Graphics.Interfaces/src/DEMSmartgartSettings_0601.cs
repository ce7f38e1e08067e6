using System;
using System.Runtime.InteropServices;
using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.DEM.Foundation.ErrorHandle;

// Smartgart structs

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// AGP and PCI read/write states together with the supported AGP speeds.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct SmartgartDataStruct
    {
        public bool AGPRead;                                   //AGP Read Enabled/Disabled    
        public bool AGPWrite;                                  //AGP Write Enabled/Disabled    
        /// <summary>
        /// Only meaningful when IsFastWriteSupport is true.
        /// </summary>
        public bool FastWrite;                                 //AGP Fast Write Enabled/Disabled 
        public bool IsFastWriteSupport;                        //Fast Write Support        
        public bool PCIRead;                                   //PCI Read Enabled/Disabled    
        public bool PCIWrite;                                  //PCI Write Enabled/Disabled    
        public int AGPSpeed;                                   //current agp speed
        /// <summary>
        /// The listed speeds are 1, 2, 4 and 8, each a power of two.
        /// </summary>
        public int AGPSpeedRange;                              //agp speed range (1, 2, 4 ,8)
        public int AGPSpeedSupport;                            //agp speed support (1, 2, 4, 8)
    };

    /// <summary>
    /// The service check only reports whether the service is installed.
    /// </summary>
    public interface IDEMSmartgartSettings_0601 : IDEMI
    {
        //Function: Get the smartgart information
        //Input:
        //      demAdapterIndex_
        //Output:
        //      retCode -> error code
        //      SmartgartDataStruct -> the structure of the Smartgart Info
        int GetSmartgartInfo(int demAdapterIndex_, ref SmartgartDataStruct smartgartData_);

        //Function: If Catalyst Smart Service installed in your machine
        //Input:
        //      demAdapterIndex_
        //Output:
        //      retCode -> error code
        //      priretiaSmartServiceProgInstalled_ -> store the results, true means installed, false means uninstalled
        int GetPRIRETIASmartServiceProgramInsalled(int demAdapterIndex_, ref bool priretiaSmartServiceProgInstalled_);
    };
}
