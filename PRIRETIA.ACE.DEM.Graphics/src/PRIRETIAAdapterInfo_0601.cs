using System;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Facts about the adapters that the driver knows and the OS does not.
    /// </summary>
    public class PRIRETIAAdapterInfo_0601 : DemBase
    {
        public PRIRETIAAdapterInfo_0601(DemDriverDI demDITemp_, DemDriverCI demCITemp_, OSAdapterInfo adapterInformation_)
            : base(demDITemp_, demCITemp_, adapterInformation_)
        {
        }

        /// <summary>
        /// Asks the driver of demAdapterIndex_ whether searchAdapterIndex_ sits on the same
        /// physical adapter; isTheSame_ is left as passed when no DC can be made for the display.
        /// </summary>
        /// <returns>0 for success, the driver's error otherwise.</returns>
        public int IsSamePhysicalAdapter(int demAdapterIndex_, int searchAdapterIndex_, ref bool isTheSame_)
        {
            int retCode = 0;
            try
            {
                Gdi32APICI.CI2DEVICESIN1ADAPTER deviceKeyData = new Gdi32APICI.CI2DEVICESIN1ADAPTER();
                deviceKeyData.cDeviceKey = AdapterInformation.GetDeviceIDPath(searchAdapterIndex_);
                retCode = DemCI.CIGetTwodevicesInOneAdapter(AdapterInformation.GetDeviceName(demAdapterIndex_), deviceKeyData, ref isTheSame_);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return retCode;
        }
    }
}
