/*
 * Queries the driver's CI calls for workstation-related capabilities of an adapter, identified by
 * a device name looked up from the adapter index. IsWorkstation and IsFireMV each read the same
 * workstation flag word and test a single bit. GetStereoSupport reads the driver capability word
 * and reduces its stereo bits to one value. Every method rethrows exceptions carrying only the
 * message.
 */
using System;
using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.Foundation;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Workstation settings handling class. 
    /// </summary>
    public class WorkstationSettings_0601 : DemBase, IDEMWorkstationSettings_0601
    {

        /// <summary>
        /// WorkstationSettings constructor
        /// </summary>
        public WorkstationSettings_0601(DemDriverDI demDITemp_, DemDriverCI demCITemp_, OSAdapterInfo adapterInformation_) : base(demDITemp_, demCITemp_, adapterInformation_)
		{
		}

        /// <summary>
        /// Returns info that the card is a PRIRETIA Workstation product.
        /// </summary>
        public int IsWorkstation(int demAdapterIndex_, ref bool workstation_)         
		{            
            int ret_code = 0;            
            try
            {
                Gdi32APICI.CIWSINFO diWSInfo = new Gdi32APICI.CIWSINFO();

                // The driver call's return value is not kept. The method returns 0 whenever no
                // exception occurs, and the flag is decided from whatever diWSInfo holds after the
                // call.
                DemCI.CIGetWorkstationFlag(AdapterInformation.GetDeviceName(demAdapterIndex_), ref diWSInfo);
                // Tests bit 0. For example, ulWSCaps1 = 3 gives 3 & 1 = 1, so true; ulWSCaps1 = 2
                // gives 0, so false.
                if (1 == (diWSInfo.ulWSCaps1 & 0x00000001))
                {                    
                    workstation_ = true;
                }
                else
                {                    
                    workstation_ = false;
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            return ret_code;
		}

        /// <summary>
        /// Returns info that the card is a FireMV product
        /// </summary>
        public int IsFireMV(int demAdapterIndex_, ref bool fireMV_)         
		{
            int ret_code = 0;            
            try
            {
                Gdi32APICI.CIWSINFO diWSInfo = new Gdi32APICI.CIWSINFO();

                DemCI.CIGetWorkstationFlag(AdapterInformation.GetDeviceName(demAdapterIndex_), ref diWSInfo);
                // Tests bit 1. For example, ulWSCaps1 = 3 gives 3 & 2 = 2, so true; ulWSCaps1 = 1
                // gives 0, so false.
                if (2 == (diWSInfo.ulWSCaps1 & 0x00000002))
                {

                    fireMV_ = true;
                }
                else
                {
                    fireMV_ = false;
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            return ret_code;
		}

        /// <summary>
        /// Reports one stereo emitter type for the adapter. The output is written only when the
        /// capability query returns zero, and that code is returned to the caller.
        /// </summary>
        public int GetStereoSupport(int demAdapterIndex_, ref int stereoSupportType_)
        {
            int ret_code = 0;

            try
            {
                // stereo bits facility
                Gdi32APICI.CIDRIVERCAPS ciDriverCaps = new Gdi32APICI.CIDRIVERCAPS();
                ciDriverCaps.ulSize = (uint) System.Runtime.InteropServices.Marshal.SizeOf(ciDriverCaps);

                ret_code = DemCI.CIGetDriverCaps(AdapterInformation.GetDeviceName(demAdapterIndex_), ref ciDriverCaps);

                // On a nonzero code stereoSupportType_ is left as the caller passed it.
                if (0 == ret_code)
                {
                    // The hardware-emitter bit is checked first. If both emitter bits are set,
                    // only the hardware emitter is reported.
                    if ((ciDriverCaps.ulDriverCaps1 & (uint)(Gdi32APICI.CIDRIVERCAPSSTEREO.CIDC_HW_STEREO_EMITTER)) > 0)
                    {
                        stereoSupportType_ = (int)Gdi32APICI.CIDRIVERCAPSSTEREO.CIDC_HW_STEREO_EMITTER;
                    }
                    else if ((ciDriverCaps.ulDriverCaps1 & (uint)(Gdi32APICI.CIDRIVERCAPSSTEREO.CIDC_DUALCARD_STEREO_EMITTER)) > 0)
                    {
                        stereoSupportType_ = (int)Gdi32APICI.CIDRIVERCAPSSTEREO.CIDC_DUALCARD_STEREO_EMITTER;
                    }
                    else
                    {
                        stereoSupportType_ = (int)Gdi32APICI.CIDRIVERCAPSSTEREO.CIDC_NO_STEREO_EMITTER;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            return ret_code;

        }

    }
}
