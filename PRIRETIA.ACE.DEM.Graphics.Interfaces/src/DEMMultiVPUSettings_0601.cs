using System;
using System.Runtime.InteropServices;
using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.DEM.Foundation.ErrorHandle;

// Multi VPU structs

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// This structure includes Multi VPU setting which may be unknown when only do get operation.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct MultiVPUInfoStruct
    {
        /// <summary>
        /// The three bools come first and the two slave indexes after; the layout is sequential, so
        /// moving fields changes the marshalled layout.
        /// </summary>
        public bool CurrentStatus;			//! Flag saying whether Multi VPU is currently enabled
        public bool DefaultStatus;			//! Whether the Multi VPU should be enabled/disabled by default (this does not act as an override, if LDM is overrided by the command line for example)
        public bool Supported;              //! Flag saying whether Multi VPU is supported

        /// <summary>
        /// Both slave fields hold adapter indexes, the same kind of number as demAdapterIndex_.
        /// </summary>
        public int CurrentSlaveIndex;         //! The adapter index of the Current Slave
        public int DefaultSlaveIndex;         //! The adapter index of default Slave

        //from here we do not need to fill out..
        public int[] PossibleSlaves;              //The adapter index of possible Slaves of adapterDD. if this adapter has no Slave, put -1.
        /// <summary>
        /// A -1 entry marks that the adapter has no partner, so treat -1 as "none" rather than as
        /// an index.
        /// </summary>
        public int[] PossibleMasters;              //The adapter index of possible Master of adapterDD. if this adapter has no Slave, put -1.

        /// <summary>
        /// Zero means no special state; any other value carries a status explanation.
        /// </summary>
        public int State;                       // MultiVPU State, If != 0 a status explanation is set 

        /// <summary>
        /// Worked example: with a 768 MB frame buffer the one-third rule gives 256 MB.
        /// </summary>
        public int MaxFBSize;                   // The maximum average size that any single User Mode Device can request without affecting performance (currently equal 1/3 of total FB Size )
        public int DeviceIndex;                 // Index of device 0 - n, depends on number of Graphics Cards and Masters
        public int MaxVisFBSize;                // The maximum average size that any single User Mode Device can request without affecting performance (currently equal 1/3 of total FB Size )
        /// <summary>
        /// Zero asks for the default pipe count.
        /// </summary>
        public int MaxPipes;                    // Application assigned maximum pipes per card pairs to use when rendering a frame in Multi-GPU, Multi_pair Crossfire mode (0 - default)
    }

    /// <summary>
    /// The overload taking demSlaveIndex_ fills only currentStatus, currentSlave and State, so
    /// other fields keep whatever the caller put in them.
    /// </summary>
    public interface IDEMMultiVPUSettings_0601: IDEMI
    {
        /// <summary>
        /// get the MultiVPU information which is available.
        /// </summary>
        /// <param name="demAdapterIndex_">input</param>
        /// <param name="multiVPUInfo_">output</param>
        /// <returns>HRESULT - RET_CODE type integer</returns>
        int GetMultiVPUInfo(int demAdapterIndex_, ref MultiVPUInfoStruct multiVPUInfo_);

        // DEM will return the data about the slave with demSlaveIndex_ and SelectedMasterAdapterIndex of
        // this slave device.
        // In this case DEM will return currentStatus, currentSlave and State.
        int GetMultiVPUInfo(int demAdapterIndex_, ref MultiVPUInfoStruct multiVPUInfo_, int demSlaveIndex_);

        /// <summary>
        /// set new Multi VPU setting.
        /// NOTICE: The structure which DEM gives to Application here is a complex structure,
        /// Application can't change the value without asking the data related to
        /// Multi VPU. Since it could contains device handles of devices in other process, we
        /// don't allow to do this.
        /// </summary>
        /// <param name="demAdapterIndex_">input</param> 
        /// <param name="multiVPUInfo_">input</param> 
        /// <returns>HRESULT - RET_CODE type integer</returns>
        int SetMultiVPUInfo(int demAdapterIndex_, ref MultiVPUInfoStruct multiVPUInfo_);
    };
}
