/*
 * Defines the data a DEM hands out about the OS and its display adapters, together with three
 * interfaces derived from IDEMI: one for system facts, one for adapters and desktop topology, and
 * one for display modes. Adapter and mode calls address an adapter by an int demAdapterIndex_, and
 * GetActive also accepts an OS device name. Getters that fill a struct take it by ref, so the
 * caller supplies the instance.
 */
using System;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;
using PRIRETIA.ACE.DEM.Foundation;

namespace PRIRETIA.ACE.DEM.OS
{
    /// <summary>
    /// OS facts: processor, memory, version, page file, computer name.
    /// </summary>
    public struct OSInfoDataStruct
    {
        public int CPUSpeed;
        public int WindowsType;
        public long PhysicalMemory;
        public long VirtualMemory;
        public string WindowsVersion;
        public long PageFileSize;
        public string ComputerName;
    }

    /// <summary>
    /// One display device that has a matching video controller.
    /// </summary>
    public struct OSAdapterInfoDataStruct
    {
        public string DispDeviceName;
        public ushort OSVideoControllerIndex;
        public int DriverIndex;
        public string DeviceIDPath;
        public string AdapterName;
        public string PNPDeviceID;
        public uint DriverVersion;
    }

    /// <summary>
    /// The OS facts a DEM hands out (OSInfo_0602).
    /// </summary>
    public interface IDEMOSInfo_0602 : IDEMI
    {
        int GetOSInfo(ref OSInfoDataStruct osInfoData_);
        bool IsRestrictedUser();
        bool RebootSystem();
        int GetServiceStartMode(string serviceName_, ref string ServiceStartMode_);
        int ChangeServiceStartMode(string serviceName_, string ServiceStartMode_);
        /// <summary>
        /// This method reports through a ref parameter rather than a return value, unlike the other
        /// bool queries of this interface.
        /// </summary>
        void GetWMISupport(ref bool isWMISupport_);
        bool IsOSTypeBelowXP();
        bool IsOSTypeLHOrAbove();
        bool IsOS64AndACE32();
        bool IsRemoteSession();
        void InitialAtiama();
    }

    /// <summary>
    /// The display adapters and the desktop topology (OSAdapterInfo_0602).
    /// </summary>
    public interface IDEMOSAdapterInfo_0602 : IDEMI
    {
        void RefreshAdapterInfo();
        int GetAdapterCount();
        int GetOSAdapterInfo(int demAdapterIndex_, ref OSAdapterInfoDataStruct oneOSAdapterInfoData_);
        bool GetActive(int demAdapterIndex_);
        bool GetActive(string deviceName_);
        int GetPrimary();
        bool IsSetToPrimaryAvailable(int demAdapterIndex_);
        /// <summary>
        /// The topology setters report success as a bool, while the mode setters of
        /// IDEMOSModeInfo_0602 return an int.
        /// </summary>
        bool SetPrimary(int demAdapterIndex_);
        bool IsPrimary(int demAdapterIndex_);
        bool SetActive(int demAdapterIndex_, bool adapterStatus_);
        string GetAdapterName(int demAdapterIndex_);
        void EnumAllOSMode();
        bool IsPRIRETIAAdapter(int demAdapterIndex_);
        int GetAccelerationLevel(int demAdapterIndex_);
        void CleanUnattachedDevicesModeInRegistery();
    }

    /// <summary>
    /// The display modes of an adapter (OSModeInfo_0602).
    /// </summary>
    public interface IDEMOSModeInfo_0602 : IDEMI
    {
        bool IsGDIRotationSupported(int demAdapterIndex_);
        int GetOSModeInfo(int demAdapterIndex_, ref DisplayModeInfoDataStruct osModeInfo_);
        int SetOSModeInfo(int demAdapterIndex_, DisplayModeInfoDataStruct osModeInfo_);
        /// <summary>
        /// Because the list is an out parameter, every implementation must assign it before
        /// returning normally, even when it finds no modes.
        /// </summary>
        int GetOSAllPossibleModeListInfo(int demAdapterIndex_, out DisplayModeInfoDataStruct[] osModeInfoList_);
    }
}
