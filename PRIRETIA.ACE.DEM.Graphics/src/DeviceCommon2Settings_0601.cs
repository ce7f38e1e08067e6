/*
 * Reads and writes three per-display color adjustments: saturation, temperature and hue. For each
 * item, the reader asks the DemDI driver for the range and adjustable flag, then for the current
 * value, and fills one item struct. The writer sends current values only for items marked
 * adjustable. Both paths fold the code of each driver call into one overall code that keeps the
 * first failure. The reader alone turns a first failure of RET_ON_DI_FAIL into SUCCESS.
 */
using System;

using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.DEM.Foundation.ErrorHandle;

namespace PRIRETIA.ACE.DEM.Graphics
{
    public class DeviceCommon2Settings_0601 : DemBase, IDEMDeviceCommon2Settings_0601
    {
        // Constructor
        public DeviceCommon2Settings_0601(DemDriverDI demDITemp_, DemDriverCI demCITemp_, OSAdapterInfo adapterInformation_)
            : base(demDITemp_, demCITemp_, adapterInformation_)
        {
        }

        /// <summary>
        /// Items are fetched independently: if one fails, its struct stays at defaults, and the
        /// remaining items are still queried and filled.
        /// </summary>
        public int GetDeviceCommon2DisplayDataAndInfo(int demAdapterIndex_, int displayIndex_, ref DeviceCommon2InfoStruct deviceCommon2Info_)
        {
            int retCodeAll = (int)DEMRetCode.SUCCESS;
            int retCodeSingleCall = (int)DEMRetCode.SUCCESS;

            deviceCommon2Info_ = new DeviceCommon2InfoStruct();

            // These three locals are shared by all items; GetOneItemFromDI resets them before each
            // query, so one item's values cannot leak into the next.
            Gdi32APIDI.ADJUSTMENTINFO retInfo = new Gdi32APIDI.ADJUSTMENTINFO();
            int retData = 0;
            bool adjustable = false;

            try
            {
                retCodeSingleCall = GetOneItemFromDI(demAdapterIndex_, displayIndex_, (int)DisplayParameter.PPARAM_SATURATION,
                    ref retInfo, ref retData, ref adjustable);
                if (retCodeSingleCall == (int)DEMRetCode.SUCCESS)
                {

                    GenerateOneSingleItem(ref deviceCommon2Info_.Saturation, retInfo,
                        retData, adjustable);
                }
                GetErrorCode(ref retCodeAll, retCodeSingleCall);

                retCodeSingleCall = GetOneItemFromDI(demAdapterIndex_, displayIndex_, (int)DisplayParameter.PPARAM_TEMPERATURE,
                    ref retInfo, ref retData, ref adjustable);
                if (retCodeSingleCall == (int)DEMRetCode.SUCCESS)
                {

                    GenerateOneSingleItem(ref deviceCommon2Info_.Temperature, retInfo,
                        retData, adjustable);
                }
                GetErrorCode(ref retCodeAll, retCodeSingleCall);

                retCodeSingleCall = GetOneItemFromDI(demAdapterIndex_, displayIndex_, (int)DisplayParameter.PPARAM_HUE,
                    ref retInfo, ref retData, ref adjustable);
                if (retCodeSingleCall == (int)DEMRetCode.SUCCESS)
                {

                    GenerateOneSingleItem(ref deviceCommon2Info_.Hue, retInfo,
                        retData, adjustable);
                }
                GetErrorCode(ref retCodeAll, retCodeSingleCall);

            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            // Only the first recorded failure is checked here. Example: saturation returns
            // RET_ON_DI_FAIL and hue returns ERROR; retCodeAll keeps RET_ON_DI_FAIL, so the method
            // returns SUCCESS. If the order were reversed, ERROR would be returned.
            if (retCodeAll == (int)DEMRetCode.RET_ON_DI_FAIL)
            {
                retCodeAll = (int)DEMRetCode.SUCCESS;
            }
            return retCodeAll;
        }

        /// <summary>
        /// Two driver calls per item: adjustment info first, then the current value, which is read
        /// only if the info call succeeded. The returned code is that of the last call made.
        /// </summary>
        private int GetOneItemFromDI(int demAdapterIndex_, int displayIndex_, 
            int displayParameterItem_, ref Gdi32APIDI.ADJUSTMENTINFO displayInfo_, 
            ref int displayData_, ref bool adjustable_)
        {
            int retCode = (int)DEMRetCode.SUCCESS;

            displayInfo_ = new Gdi32APIDI.ADJUSTMENTINFO();
            displayData_ = 0;
            adjustable_ = false;

            Gdi32APIDI.DI_ADJUSTMENTINFOEX displayInfo = new Gdi32APIDI.DI_ADJUSTMENTINFOEX();

            retCode = DemDI.DIGetDisplayAdjustmentInfoEx(AdapterInformation.GetDeviceName(demAdapterIndex_),
                displayIndex_, displayParameterItem_, ref displayInfo);

            if (retCode == (int)DEMRetCode.SUCCESS)
            {
                displayInfo_ = displayInfo.sRangeInfo;
                // Any nonzero ulInfoType marks the item adjustable.
                adjustable_ = (displayInfo.ulInfoType == 0) ? false : true;

                retCode = DemDI.DIGetDisplayAdjustmentData(AdapterInformation.GetDeviceName(demAdapterIndex_),
                    displayIndex_, displayParameterItem_, ref displayData_);
            }

            return retCode;
        }

        private void GenerateOneSingleItem(ref DeviceCommon2SingleItemGenStruct destAll_,
            Gdi32APIDI.ADJUSTMENTINFO sourceInfo_, Int32 currentValue_, bool adjustable_)
        {
            destAll_.DefaultValue = sourceInfo_.lDefault;
            destAll_.MinValue = sourceInfo_.lMin;
            destAll_.MaxValue = sourceInfo_.lMax;
            destAll_.CurrentValue = currentValue_;
            destAll_.Step = sourceInfo_.lStep;

            destAll_.Adjustable = adjustable_;
        }

        /// <summary>
        /// Overwrites the overall code only while it is still SUCCESS, so the first non-success
        /// code is the one that is kept.
        /// </summary>
        private void GetErrorCode(ref int retCode_, int retCodeSingleCall_)
        {
            if (retCode_ == (int)DEMRetCode.SUCCESS)
            {
                retCode_ = retCodeSingleCall_;
            }

        }

        /// <summary>
        /// Writes each adjustable item's CurrentValue, in the order saturation, temperature, hue. A
        /// skipped item leaves retCodeSingleCall_ at the previous call's code, and folding that
        /// code in again changes nothing. This setter does not translate RET_ON_DI_FAIL into
        /// SUCCESS.
        /// </summary>
        public int SetDeviceCommon2DisplayDataAndInfo(int demAdapterIndex_, int displayIndex_, DeviceCommon2InfoStruct deviceCommon2Info_)
        {
            int retCodeAll_ = (int)DEMRetCode.SUCCESS;
            int retCodeSingleCall_ = (int)DEMRetCode.SUCCESS;

            try
            {
                if (false != deviceCommon2Info_.Saturation.Adjustable)
                {
                    retCodeSingleCall_ = DemDI.DISetDisplayAdjustmentData(AdapterInformation.GetDeviceName(demAdapterIndex_),
                        displayIndex_, (int)DisplayParameter.PPARAM_SATURATION, deviceCommon2Info_.Saturation.CurrentValue);
                }
                GetErrorCode(ref retCodeAll_, retCodeSingleCall_);

                if (false != deviceCommon2Info_.Temperature.Adjustable)
                {
                    retCodeSingleCall_ = DemDI.DISetDisplayAdjustmentData(AdapterInformation.GetDeviceName(demAdapterIndex_),
                        displayIndex_, (int)DisplayParameter.PPARAM_TEMPERATURE, deviceCommon2Info_.Temperature.CurrentValue);
                }
                GetErrorCode(ref retCodeAll_, retCodeSingleCall_);

                if (false != deviceCommon2Info_.Hue.Adjustable)
                {
                    retCodeSingleCall_ = DemDI.DISetDisplayAdjustmentData(AdapterInformation.GetDeviceName(demAdapterIndex_),
                        displayIndex_, (int)DisplayParameter.PPARAM_HUE, deviceCommon2Info_.Hue.CurrentValue);
                }
                GetErrorCode(ref retCodeAll_, retCodeSingleCall_);

            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return retCodeAll_;
        }
    }
}
