/*
 * Declares the abstract contract for driver-specific CI calls that sit on top of DemDriverBase, so
 * callers can work with any concrete driver through one shape. Every operation is an internal
 * abstract method that takes a display name string as its first argument, which selects the target
 * display, and returns an int. Read operations fill a caller-supplied struct or value passed by
 * ref. Write operations take their data by value, and some of them also hand back a result through
 * a ref parameter. The class holds no instance state, so calls need no set order here.
 */
namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Driver CI Class
    /// </summary>
    public abstract class DemDriverCI : DemDriverBase
    {
        /// <summary>
        /// Static and readonly, so one value of 4096 is shared by every driver instance and cannot
        /// change after type initialization.
        /// </summary>
        internal static readonly int MaxBufferSize = 4096;

        #region Constructor, Destructor

        /// <summary>
        /// Protected so that only derived drivers can construct this type; it only chains to the
        /// base constructor.
        /// </summary>
        protected DemDriverCI()
            : base()
        {
        }

        #endregion Constructor, Destructor

        #region DemDriverCI Private CI Calls

        /// <summary>
        /// Because these members are internal abstract, only classes in the same assembly can
        /// override them, so no concrete driver can be written outside it.
        /// </summary>
        internal abstract int CIGetChipSetID(
            string displayName_,
            ref Gdi32APICI.CICHIPSETID chipSetID_);

        internal abstract int CIGetAsicID(
            string displayName_,
            ref Gdi32APICI.CIASICID asicID_);

        /// <summary>
        /// The registry calls share one addressing scheme: a display name, a driver path option, a
        /// subkey and a key name locate the value, and the getters write into a ref value that the
        /// caller supplies.
        /// </summary>
        internal abstract int CIGetRegistryStringValue(
            string displayName_,
            int driverPathOption_,
            string subKey_,
            string registryKey_,
            ref string registryValue_);

        internal abstract int CIGetRegistryDWordValue(
            string displayName_,
            int driverPathOption_,
            string subKey_,
            string registryKey_,
            ref int registryValue_);

        internal abstract int CISetRegistryStringValue(
            string displayName_,
            int driverPathOption_,
            string subKey_,
            string registryKey_,
            string registryValue_);

        internal abstract int CISetRegistryDWordValue(
            string displayName_,
            int driverPathOption_,
            string subKey_,
            string registryKey_,
            int registryValue_);

        /// <summary>
        /// The byte array and its length travel as separate ref arguments, so an implementation can
        /// replace the array and report how many bytes are valid.
        /// </summary>
        internal abstract int CIGetRegistryBinaryValue(
            string displayName_,
            int driverPathOption_,
            string subKey_,
            string registryKey_,
            int registryKeyType_,
            ref byte[] registryValue_,
            ref int binaryLength_);

        /// <summary>
        /// The caller passes the count of bytes to write in binaryLength_, separate from the array
        /// itself.
        /// </summary>
        internal abstract int CISetRegistryBinaryValue(
            string displayName_,
            int driverPathOption_,
            string subKey_,
            string registryKey_,
            int registryKeyType_,
            byte[] registryValue_,
            int binaryLength_);

        internal abstract int CIHideModeChange(
            string displayName_,
            bool hidden);

        internal abstract int CIGetWorkstationFlag(
            string displayName_,
            ref Gdi32APICI.CIWSINFO Workstation_);

        internal abstract int CIGetDriverCaps(
            string displayName_,
            ref Gdi32APICI.CIDRIVERCAPS driverCaps_);

        internal abstract int CIGetTheaterMode(
            string displayName_,
            ref Gdi32APICI.CIOVLTHEATERMODE theaterMode_);

        internal abstract int CISetTheaterMode(
            string displayName_,
            Gdi32APICI.CIOVLTHEATERMODE theaterMode_);

        internal abstract int CIGetUserSelections(
            string displayName_,
            ref Gdi32APICI.CIUSERSELECTIONS userSelections_);

        internal abstract int CISetUserSelections(
            string displayName_,
            Gdi32APICI.CIUSERSELECTIONS userSelections_);

        internal abstract int CIGetRotation(
            string displayName_,
            ref Gdi32APICI.CIROTATION rotation_);

        /// <summary>
        /// Besides applying the rotation, this fills rotationSupport_ through ref, so the caller
        /// gets a result back from a set call.
        /// </summary>
        internal abstract int CISetRotation(
            string displayName_,
            Gdi32APICI.CIROTATION rotation_,
            ref Gdi32APICI.CIULONG rotationSupport_);

        /// <summary>
        /// Has the same parameters as CISetRotation and also reports its result through
        /// rotationSupport_.
        /// </summary>
        internal abstract int CIValidationRotation(
            string displayName_,
            Gdi32APICI.CIROTATION rotation_,
            ref Gdi32APICI.CIULONG rotationSupport_);

        internal abstract int CIGetMouseTrack(
            string displayName_,
            ref Gdi32APICI.CIMOUSEORIENTATION mouseOrientation_);

        internal abstract int CISetMouseTrack(
            string displayName_,
            Gdi32APICI.CIMOUSEORIENTATION mouseOrientation_);

        internal abstract int CIGetACEAspect(string displayName_, ref Gdi32APICI.CIACEASPECT aspect_);

        internal abstract int CIRestoreACEDefault(string displayName);

        internal abstract int CIGetVideoBiosInfo(
            string displayName_,
            ref Gdi32APICI.CIVIDEOBIOSINFO videoBiosInfo_);

        internal abstract int CIGetMultiVPU(
            string displayName_,
            ref Gdi32APICI.CIMULTIVPUSTATUS multiVPUStatus_);

        internal abstract int CIGetMultiVPUSelectedSlave(
            string displayName_,
            uint slaveBit_,
            ref Gdi32APICI.CIMULTIVPUSTATUS multiVPUStatus_);

        /// <summary>
        /// Takes an enable bit mask by value and gets the updated status back in the same call
        /// through the ref struct.
        /// </summary>
        internal abstract int CISetMultiVPU(
            string displayName_,
            uint enableBit_,
            ref Gdi32APICI.CIMULTIVPUSTATUS multiVPUStatus_);

        internal abstract int CIGetMultiVPUCaps(
            string displayName_,
            ref Gdi32APICI.CIMULTIVPUCAPS multiVPUCaps_);

        /// <summary>
        /// The device key data goes in by value, and the ref bool carries the answer back to the
        /// caller.
        /// </summary>
        internal abstract int CIGetTwodevicesInOneAdapter(
            string displayName_,
            Gdi32APICI.CI2DEVICESIN1ADAPTER deviceKeyData_,
            ref bool isInTheOneAdapter_);

        internal abstract int CIGetDumpData(
            string displayName_,
            ref Gdi32APICI.CIDRIVERDUMP dumpData_);

        internal abstract int CIGetVeryLargeDesktop(
            string displayName_,
            ref Gdi32APICI.CIVLDMODEGET vldmodeget_);

        /// <summary>
        /// Passes the requested mode as a CIVLDMODESET and gets the resulting state back as a
        /// CIVLDMODEGET, the same struct the matching getter fills.
        /// </summary>
        internal abstract int CISetVeryLargeDesktop(
            string displayName_,
            Gdi32APICI.CIVLDMODESET vldmodeset_,
            ref Gdi32APICI.CIVLDMODEGET vldmodeget_);
        #endregion DemDriverCI Private CI Calls
    }
}
