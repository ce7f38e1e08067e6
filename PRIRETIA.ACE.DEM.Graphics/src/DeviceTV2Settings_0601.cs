/*
 * Reads and writes the TV-output adjustments of one display on an adapter through the driver's DI
 * calls, converting between the driver's ADJUSTMENTINFO range records and the TV2 structs.
 * GetTV2DisplayDataAndInfo queries each adjustment in turn. For each one, GetOneItemFromDI fetches
 * the range and the current value, and a GenerateOneSingleItem overload copies them into the
 * matching field. SetTV2DisplayDataAndInfo writes back only the items whose Adjustable flag is
 * set. Both methods fold the per-item return codes through GetErrorCode, which keeps the first
 * nonzero code. The size, position, underscan, DDC and limits methods call base-class helpers or
 * the DI calls directly, and copy fields only when the call returns zero.
 */
using System;
using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.Foundation;

namespace PRIRETIA.ACE.DEM.Graphics
{	
    /// <summary>
    /// TV2 settings handling class. 
    /// </summary>
    public class DeviceTV2Settings_0601 : DemDeviceBase, IDEMDeviceTV2Settings_0601     
    {    
		/// <summary>																
		/// DeviceTV2Settings_0601 constructor.				
		/// </summary>
		public DeviceTV2Settings_0601(DemDriverDI demDITemp_, DemDriverCI demCITemp_, OSAdapterInfo adapterInformation_) : 
                                                        base(demDITemp_, demCITemp_, adapterInformation_)
		{
		}

        /// <summary>
        /// Gets all information about TV2 settings
        /// </summary>
        public int GetTV2DisplayDataAndInfo(int demAdapterIndex_, int displayIndex_, ref TV2InfoStruct  tv2Info_)         
		{
            // Holds the first nonzero code returned by any item query. GetErrorCode never
            // overwrites it once it is set, so a later success cannot hide an earlier failure.
            int ret_code = (int)ERRORCODE.SUCCESS;

            int current_retcode = (int)ERRORCODE.SUCCESS;

            // Replaces whatever the caller passed in, so fields of items that fail to read hold
            // fresh defaults rather than stale caller data.
            tv2Info_ = new TV2InfoStruct(); 

            // These scratch outputs are shared by every item below. GetOneItemFromDI resets them
            // at the start of each query, so nothing carries over from one item to the next.
            Gdi32APIDI.ADJUSTMENTINFO displayInfo = new Gdi32APIDI.ADJUSTMENTINFO();
            int displayData = 0;
            bool adjustable = false;

            try
            {                
                // saturation
                current_retcode = GetOneItemFromDI(demAdapterIndex_, displayIndex_,                    
                                                    (int)Gdi32APIDI.CUIDI.CUIDA_SATURATION, 
                                                    ref displayInfo,
                                                    ref displayData,
                                                    ref adjustable);
                // Only a zero return fills the field. The code is folded into ret_code whether or
                // not the query succeeded.
                if( 0 == current_retcode )
                {
                    // fill in structure
                    GenerateOneSingleItem(ref tv2Info_.Saturation, displayInfo, displayData, adjustable);
                }
                // Worked example: if saturation returns 0 and contrast returns 5, ret_code becomes
                // 5 and stays 5 even if every later item returns 0.
                GetErrorCode(ref ret_code, current_retcode);

                // contrast
                current_retcode = GetOneItemFromDI(demAdapterIndex_, displayIndex_,
                                                    (int)Gdi32APIDI.CUIDI.CUIDA_CONTRAST,
                                                    ref displayInfo,
                                                    ref displayData,
                                                    ref adjustable);
                if (0 == current_retcode)
                {
                    // fill in structure
                    GenerateOneSingleItem(ref tv2Info_.Contrast, displayInfo, displayData, adjustable);
                }
                GetErrorCode(ref ret_code, current_retcode);

                // Overscan
                current_retcode = GetOneItemFromDI(demAdapterIndex_, displayIndex_,
                                                    (int)Gdi32APIDI.CUIDI.CUIDA_OVERSCAN,
                                                    ref displayInfo,
                                                    ref displayData,
                                                    ref adjustable);
                if (0 == current_retcode)
                {
                    // fill in structure
                    GenerateOneSingleItem(ref tv2Info_.Overscan, displayInfo, displayData, adjustable);
                }
                GetErrorCode(ref ret_code, current_retcode);

                
                // Signal standard
                current_retcode = GetOneItemFromDI(demAdapterIndex_, displayIndex_,
                                                    (int)Gdi32APIDI.CUIDI.CUIDA_VIDEO_STANDARD, 
                                                    ref displayInfo,
                                                    ref displayData,
                                                    ref adjustable);
                if (0 == current_retcode)
                {
                    // fill in structure
                    GenerateOneSingleItem(ref tv2Info_.SingalStandard, displayInfo, displayData, adjustable);
                }
                GetErrorCode(ref ret_code, current_retcode);
                
                // Multimedia pass-thru
                current_retcode = GetOneItemFromDI(demAdapterIndex_, displayIndex_,
                                                    (int)Gdi32APIDI.CUIDI.CUIDA_MULTIMEDIA,
                                                    ref displayInfo,
                                                    ref displayData,
                                                    ref adjustable);
                if (0 == current_retcode)
                {
                    // fill in structure
                    GenerateOneSingleItem(ref tv2Info_.MultimediaPassThru, displayInfo, displayData, adjustable);
                }
                GetErrorCode(ref ret_code, current_retcode);
                
                // Video format
                current_retcode = GetOneItemFromDI(demAdapterIndex_, displayIndex_,
                                                    (int)Gdi32APIDI.CUIDI.CUIDA_VIDEO_FORMAT,
                                                    ref displayInfo,
                                                    ref displayData,
                                                    ref adjustable);
                if (0 == current_retcode)
                {
                    // fill in structure
                    GenerateOneSingleItem(ref tv2Info_.VideoFormat, displayInfo, displayData, adjustable);
                }
                GetErrorCode(ref ret_code, current_retcode);

                // Luma flicker removal
                current_retcode = GetOneItemFromDI(demAdapterIndex_, displayIndex_,
                                                    (int)Gdi32APIDI.CUIDI.CUIDA_TFC,
                                                    ref displayInfo,
                                                    ref displayData,
                                                    ref adjustable);
                if (0 == current_retcode)
                {
                    // fill in structure
                    GenerateOneSingleItem(ref tv2Info_.LumaFlickerRemoval, displayInfo, displayData, adjustable);
                }
                GetErrorCode(ref ret_code, current_retcode);

                // The output type is read once and used only to override adjustability of the two
                // filter-control items. Its return value is not checked and does not feed into
                // ret_code.
                int displayOutPutType = 0;
                GetDisplayOutputTypeInfo(demAdapterIndex_, displayIndex_, ref displayOutPutType);

                // Filter control <S-video>
                current_retcode = GetOneItemFromDI(demAdapterIndex_, displayIndex_,
                                                    (int)Gdi32APIDI.CUIDI.CUIDA_FILTER_S_VIDEO,
                                                    ref displayInfo,
                                                    ref displayData,
                                                    ref adjustable);
                // This override must come after GetOneItemFromDI, because that call resets
                // adjustable and then sets it from the driver. Placed earlier, the override would
                // be lost. On an S-video output, the S-video filter is reported as not adjustable
                // whatever the driver said.
                if (displayOutPutType == (int)DemDisplayType.SVideoOut )
                {
                    adjustable = false;
                }

                if (0 == current_retcode)
                {
                    // fill in structure
                    GenerateOneSingleItem(ref tv2Info_.FilterControlSVideo, displayInfo, displayData, adjustable);
                }          
                GetErrorCode(ref ret_code, current_retcode);

                // Filter control <Composite>
                current_retcode = GetOneItemFromDI(demAdapterIndex_, displayIndex_,
                                                    (int)Gdi32APIDI.CUIDI.CUIDA_FILTER_COMPOSITE,
                                                    ref displayInfo,
                                                    ref displayData,
                                                    ref adjustable);
                // Same ordering rule as the S-video case. On a composite output, the composite
                // filter is reported as not adjustable.
                if( displayOutPutType == (int)DemDisplayType.CompositeOut )
                {
                    adjustable = false;
                }

                if ( 0 == current_retcode )
                {
                    // fill in structure
                    GenerateOneSingleItem(ref tv2Info_.FilterControlComp, displayInfo, displayData, adjustable);
                }
                GetErrorCode(ref ret_code,  current_retcode);
                      
                // Dot crawl
                current_retcode = GetOneItemFromDI(demAdapterIndex_, displayIndex_,
                                                    (int)Gdi32APIDI.CUIDI.CUIDA_DOTCRAWL,
                                                    ref displayInfo,
                                                    ref displayData,
                                                    ref adjustable);
                if (0 == current_retcode)
                {
                    // fill in structure
                    GenerateOneSingleItem(ref tv2Info_.DotCrawl, displayInfo, displayData, adjustable);
                }
                GetErrorCode(ref ret_code, current_retcode);
            }
            catch (Exception ex)
            {
                // The new exception carries only the message text. The original exception type,
                // inner exception and stack trace are not passed on.
                throw new System.Exception(ex.Message);
            }                               
            
			// Because ret_code holds the first nonzero code, this mapping applies only when the
			// first failing item returned FAILURETOSETSOMEFEATURES. Any other nonzero code is
			// returned as is.
			if( (int) ERRORCODE.FAILURETOSETSOMEFEATURES	== ret_code	)
			{
				ret_code = (int) ERRORCODE.SUCCESS;
			}

			return ret_code;
        }

        /// <summary>
        /// Gets one display DI item from the driver
        /// </summary>
        private int GetOneItemFromDI(int demAdapterIndex_, int displayIndex_, 
                                      int displayParameterItem_, 
                                      ref Gdi32APIDI.ADJUSTMENTINFO displayInfo_,
                                      ref int displayData_,
                                      ref bool adjustable_)
        {
            // Makes two driver calls in sequence: range information first, then the current value.
            // The value is read only when the range call returned zero.
            int retCode = 0;
            // Resets all outputs before the driver is asked. If the first call fails, the caller
            // sees an empty range, value 0 and not adjustable, rather than the previous item's
            // results.
            displayInfo_ = new Gdi32APIDI.ADJUSTMENTINFO();
            displayData_ = 0;
            adjustable_ = false;

            Gdi32APIDI.DI_ADJUSTMENTINFOEX diAdjustmentInfoEx = new Gdi32APIDI.DI_ADJUSTMENTINFOEX();

            // get single item from DEM
            retCode = DemDI.DIGetDisplayAdjustmentInfoEx(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, 
                                                     displayParameterItem_, ref diAdjustmentInfoEx);
            if (0 == retCode)
            {
                displayInfo_ = diAdjustmentInfoEx.sRangeInfo;
                // Any nonzero ulInfoType counts as adjustable; zero means read-only.
                adjustable_  = (diAdjustmentInfoEx.ulInfoType == 0 ? false: true);

                {
                    // The returned code is that of this second call. If it fails, displayInfo_ and
                    // adjustable_ are already filled, but the caller skips the item because the
                    // code is nonzero.
                    retCode = 
                        DemDI.DIGetDisplayAdjustmentData(AdapterInformation.GetDeviceName(demAdapterIndex_),
                                                          displayIndex_,                                               
                                                          displayParameterItem_,
                                                          ref displayData_);
                }
            }


            return retCode;                                      
        }
                        
        /// <summary>
        /// Copy ranage and current value from Gdiapi structure to ddiapi structure
        /// </summary>
        private void GenerateOneSingleItem(ref TV2SingleItemRangeBitVectorStruct destAll_, 
                                           Gdi32APIDI.ADJUSTMENTINFO sourceInfo_, int currentValue_, bool adjustable_)
        {
            destAll_.DefaultValue   = sourceInfo_.lDefault;
            // The bit-vector form stores lMax as the supported-range bit vector. lMin and lStep
            // are not copied for this kind of item.
            destAll_.SuppportedRangeBitVector       = sourceInfo_.lMax;
            destAll_.CurrentValue = currentValue_;

            destAll_.Adjustable = adjustable_;
        }

        private void GenerateOneSingleItem(ref TV2SingleItemGenStruct destAll_, 
                                           Gdi32APIDI.ADJUSTMENTINFO sourceInfo_, int currentValue_, bool adjustable_)
        {
            // The general numeric form copies the full range (default, min, max, step) along with
            // the current value.
            destAll_.DefaultValue = sourceInfo_.lDefault;
            destAll_.MinValue     = sourceInfo_.lMin;
            destAll_.MaxValue     = sourceInfo_.lMax;
            destAll_.CurrentValue = currentValue_;
            destAll_.Step         = sourceInfo_.lStep;

            destAll_.Adjustable = adjustable_;
        }

        private void GenerateOneSingleItem(ref TV2SingleItemEnumStruct destAll_,
                                           Gdi32APIDI.ADJUSTMENTINFO sourceInfo_, int currentValue_, bool adjustable_)
        {
            // The enumerated form copies only the default and current values. Range fields are
            // ignored.
            destAll_.DefaultValue = sourceInfo_.lDefault;
            destAll_.CurrentValue = currentValue_;

            destAll_.Adjustable = adjustable_;
        }

        private void GenerateOneSingleItem(ref TV2SingleItemBoolStruct destAll_,
                                           Gdi32APIDI.ADJUSTMENTINFO sourceInfo_, int currentValue_, bool adjustable_)
        {
            // Any value greater than zero becomes true. For example, lDefault 2 gives true, while
            // 0 or -1 gives false; the current value is treated the same way.
            destAll_.DefaultValue = (sourceInfo_.lDefault > 0 ? true : false);
            destAll_.CurrentValue = (currentValue_ > 0 ? true : false);

            destAll_.Adjustable = adjustable_;
        }

        
        /// <summary>
        /// helper function to get error/sucess codes (-1/0) for TVSETTINGS
        /// </summary>
		private void GetErrorCode(ref int retCode, int retCodeSingleCall)
		{
            // set to -1 if error and retain value (probably -1) if running from before
            retCode = (retCode != 0 ? retCode : retCodeSingleCall);
		}
      
        /// <summary>
        /// Sets all TV2 information
        /// </summary>
        public int SetTV2DisplayDataAndInfo(int demAdapterIndex_, int displayIndex_, TV2InfoStruct tv2Info_)        
		{
            // Collects the first nonzero write result through GetErrorCode, as in the getter.
            int ret_code    = (int)ERRORCODE.SUCCESS;
            // current_retcode is not reset between items. A skipped item folds in the previous
            // item's code again. This cannot change ret_code, because any nonzero code was already
            // kept.
            int current_retcode = 0;

            try
            {
                // The Adjustable flags in the struct passed in decide which items are written.
                // Items with the flag cleared are not sent to the driver at all.
                if (tv2Info_.Saturation.Adjustable)
                {
                    current_retcode = DemDI.DISetDisplayAdjustmentData(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, (int)Gdi32APIDI.CUIDI.CUIDA_SATURATION, tv2Info_.Saturation.CurrentValue);
                }
                GetErrorCode(ref ret_code, current_retcode);

                if (tv2Info_.Contrast.Adjustable)
                {
                    current_retcode = DemDI.DISetDisplayAdjustmentData(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, (int)Gdi32APIDI.CUIDI.CUIDA_CONTRAST, tv2Info_.Contrast.CurrentValue);
                }
                GetErrorCode(ref ret_code, current_retcode);

                
                if (tv2Info_.Overscan.Adjustable)
                {
                    current_retcode = DemDI.DISetDisplayAdjustmentData(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, (int)Gdi32APIDI.CUIDI.CUIDA_OVERSCAN, tv2Info_.Overscan.CurrentValue);
                }
                GetErrorCode(ref ret_code, current_retcode);

                if (tv2Info_.SingalStandard.Adjustable)
                {
                    current_retcode = DemDI.DISetDisplayAdjustmentData(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, (int)Gdi32APIDI.CUIDI.CUIDA_VIDEO_STANDARD, tv2Info_.SingalStandard.CurrentValue);
                }
                GetErrorCode(ref ret_code, current_retcode);

                if (tv2Info_.MultimediaPassThru.Adjustable)
                {
                    // The pass-through item is a boolean on this side, so it is sent to the driver
                    // as 1 for true and 0 for false.
                    current_retcode = DemDI.DISetDisplayAdjustmentData(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, (int)Gdi32APIDI.CUIDI.CUIDA_MULTIMEDIA, (tv2Info_.MultimediaPassThru.CurrentValue ? 1 : 0));
                }
                GetErrorCode(ref ret_code, current_retcode);

                if (tv2Info_.VideoFormat.Adjustable)
                {
                    current_retcode = DemDI.DISetDisplayAdjustmentData(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, (int)Gdi32APIDI.CUIDI.CUIDA_VIDEO_FORMAT, tv2Info_.VideoFormat.CurrentValue);
                }
                GetErrorCode(ref ret_code, current_retcode);

                if (tv2Info_.LumaFlickerRemoval.Adjustable)
                {
                    current_retcode = DemDI.DISetDisplayAdjustmentData(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, (int)Gdi32APIDI.CUIDI.CUIDA_TFC, tv2Info_.LumaFlickerRemoval.CurrentValue);
                }
                GetErrorCode(ref ret_code, current_retcode);

                if (tv2Info_.FilterControlSVideo.Adjustable)
                {
                    current_retcode = DemDI.DISetDisplayAdjustmentData(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, (int)Gdi32APIDI.CUIDI.CUIDA_FILTER_S_VIDEO, tv2Info_.FilterControlSVideo.CurrentValue);
                }
                GetErrorCode(ref ret_code, current_retcode);

                if (tv2Info_.FilterControlComp.Adjustable)
                {
                    current_retcode = DemDI.DISetDisplayAdjustmentData(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, (int)Gdi32APIDI.CUIDI.CUIDA_FILTER_COMPOSITE, tv2Info_.FilterControlComp.CurrentValue);
                }
                GetErrorCode(ref ret_code, current_retcode);

                if (tv2Info_.DotCrawl.Adjustable)
                {
                    current_retcode = DemDI.DISetDisplayAdjustmentData(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, (int)Gdi32APIDI.CUIDI.CUIDA_DOTCRAWL, tv2Info_.DotCrawl.CurrentValue);
                }
                GetErrorCode(ref ret_code, current_retcode);
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
			// Unlike GetTV2DisplayDataAndInfo, this method does not map FAILURETOSETSOMEFEATURES
			// to success. The first nonzero write code is returned unchanged.
			return ret_code;
        }


        /// <summary>
        /// Gets the underscan support bit for SingleDisplay2
        /// </summary>
        public int IsTV2DisplaySupportUnderScan(int demAdapterIndex_, int displayIndex_, ref bool supportUnderScan_)
		{
            // Passes straight to the base-class helper, which returns both the code and the
            // underscan flag.
            return IsDevice2DisplaySupportUnderScan(demAdapterIndex_, displayIndex_, ref supportUnderScan_);
        }

        /// <summary>
        /// Gets the Display Size and Position (SingleDisplay2)
        /// </summary>
        public int GetTV2DisplaySizeAndPosition(int demAdapterIndex_, int displayIndex_, ref TV2InfoSizeAndPosStruct tv2InfoSizeAndPos_)
		{
            // Unlike the TV2 info getter, the output struct is not reset. On a nonzero code the
            // caller's struct is left exactly as it was passed in.
            int ret_code = 0;
			bool adjustable	= false;

            try
            {
                Gdi32APIDI.UNDERSCANINFO underscan_info = new Gdi32APIDI.UNDERSCANINFO();
                Gdi32APIDI.UNDERSCANDESC underscan_desc = new Gdi32APIDI.UNDERSCANDESC();

                // The base helper fills the underscan range record, the current size and position,
                // and one adjustable flag. That flag is then copied to the whole struct and to
                // each of its four parts.
                ret_code = GetDevice2DisplaySizeAndPosition(demAdapterIndex_, displayIndex_, ref underscan_info, ref underscan_desc, ref adjustable);
                if (ret_code == 0)
                {
                    tv2InfoSizeAndPos_.Adjustable = adjustable;

                    tv2InfoSizeAndPos_.ScreenSizeVertical.Adjustable = adjustable;
                    // The driver values are unsigned. In an unchecked context, a value above
                    // int.MaxValue would wrap to a negative int in these casts.
                    tv2InfoSizeAndPos_.ScreenSizeVertical.MinValue = (int)underscan_info.ulMinHeight;
                    tv2InfoSizeAndPos_.ScreenSizeVertical.MaxValue = (int)underscan_info.ulMaxHeight;
                    tv2InfoSizeAndPos_.ScreenSizeVertical.Step = (int)underscan_info.ulVStep;
                    tv2InfoSizeAndPos_.ScreenSizeVertical.DefaultValue = (int)underscan_info.ulDefaultHeight;
                    tv2InfoSizeAndPos_.ScreenSizeVertical.CurrentValue = (int)underscan_desc.ulHeight;

                    tv2InfoSizeAndPos_.ScreenSizeHorizontal.Adjustable = adjustable;
                    tv2InfoSizeAndPos_.ScreenSizeHorizontal.MinValue = (int)underscan_info.ulMinWidth;
                    tv2InfoSizeAndPos_.ScreenSizeHorizontal.MaxValue = (int)underscan_info.ulMaxWidth;
                    tv2InfoSizeAndPos_.ScreenSizeHorizontal.Step = (int)underscan_info.ulHStep;
                    tv2InfoSizeAndPos_.ScreenSizeHorizontal.DefaultValue = (int)underscan_info.ulDefaultWidth;
                    tv2InfoSizeAndPos_.ScreenSizeHorizontal.CurrentValue = (int)underscan_desc.ulWidth;

                    // The position items get only a default and a current value. No min, max or
                    // step is set for them here.
                    tv2InfoSizeAndPos_.ScreenPosVertical.Adjustable = adjustable;
                    tv2InfoSizeAndPos_.ScreenPosVertical.DefaultValue = (int)underscan_info.ulDefaultPositionY;
                    tv2InfoSizeAndPos_.ScreenPosVertical.CurrentValue = (int)underscan_desc.ulPositionY;

                    tv2InfoSizeAndPos_.ScreenPosHorizontal.Adjustable = adjustable;
                    tv2InfoSizeAndPos_.ScreenPosHorizontal.DefaultValue = (int)underscan_info.ulDefaultPositionX;
                    tv2InfoSizeAndPos_.ScreenPosHorizontal.CurrentValue = (int)underscan_desc.ulPositionX;
                }

            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }                               

            return ret_code;
        }
        
        /// <summary>
        /// Sets the Display Size and Position (SingleDisplay2)
        /// </summary>
        public int SetTV2DisplaySizeAndPosition(int demAdapterIndex_, int displayIndex_, TV2InfoSizeAndPosStruct tv2InfoSizeAndPos_)
		{												
            // Only the four CurrentValue fields are passed on, in the order: horizontal size,
            // vertical size, horizontal position, vertical position. The Adjustable flags and
            // ranges in the struct are not consulted.
            return SetDevice2DisplaySizeAndPosition(demAdapterIndex_, displayIndex_,
                                                    tv2InfoSizeAndPos_.ScreenSizeHorizontal.CurrentValue, 
                                                    tv2InfoSizeAndPos_.ScreenSizeVertical.CurrentValue,
                                                    tv2InfoSizeAndPos_.ScreenPosHorizontal.CurrentValue,
                                                    tv2InfoSizeAndPos_.ScreenPosVertical.CurrentValue
                                                    );

        }

        /// <summary>
        /// Gets DDC information of an attached display device. (ctvalias, SingleDisplay2)
        /// </summary>
        public int GetTV2DDCInfo(int demAdapterIndex_, int displayIndex_, ref TV2DDCStruct retStruct_)
		{            
            int ret_code = 0;
			Gdi32APIDI.DISPLAYDDCINFO displayDDCInfo = new Gdi32APIDI.DISPLAYDDCINFO();

            // The base helper fills the DDC record. The output fields below are set only when it
            // returns zero; otherwise retStruct_ is left as passed in.
            ret_code = GetDDCInfo(demAdapterIndex_, displayIndex_, ref displayDDCInfo);

            if (ret_code == 0)
            {
                // Any nonzero ulSupportsDDC is reported as supported.
                retStruct_.Supported        = (displayDDCInfo.ulSupportsDDC == 0 ? false : true);
                retStruct_.DisplayName      = displayDDCInfo.cDisplayName;
                retStruct_.MaxResolutionX   = (int)displayDDCInfo.ulMaxHResolution;
                retStruct_.MaxResolutionY   = (int)displayDDCInfo.ulMaxVResolution;
                retStruct_.MaxRefreshRate   = (int)displayDDCInfo.ulMaxRefresh;
            }

            return ret_code;
		}

        /// <summary>
        /// Gets Display Limits for Display (SingleDisplay2)
        /// </summary>
        public int GetTV2DisplayLimitsInfo(int demAdapterIndex_, int displayIndex_,
                                            ref TV2DisplayLimitsInfoStruct displayLimitsInfo_)
		{            
            int ret_code = (int)ERRORCODE.SUCCESS;

            // The output is replaced up front, so a failed driver call returns a fresh default
            // struct rather than the caller's old values.
            displayLimitsInfo_ = new TV2DisplayLimitsInfoStruct();

            Gdi32APIDI.DISPLAYLIMITS displayLimits = new Gdi32APIDI.DISPLAYLIMITS();
            // ulSize is set to the marshalled size of the record before the record is passed to
            // the driver.
            displayLimits.ulSize = (uint) System.Runtime.InteropServices.Marshal.SizeOf(displayLimits);

            try
            {
                ret_code = DemDI.DIGetDisplayLimits(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayLimits);
                if (0 == ret_code)
                {
                    displayLimitsInfo_.MaxResolutionX = (int) displayLimits.ulMaxHResolution;
                    displayLimitsInfo_.MaxResolutionY = (int) displayLimits.ulMaxVResolution;
                    displayLimitsInfo_.MaxRefreshRate = (int) displayLimits.ulMaxRefresh;
                    // The override field is passed through as an integer, not converted to a
                    // boolean.
                    displayLimitsInfo_.UsePRIRETIAOverride = (int) displayLimits.ulUsePRIRETIAOverride;
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return ret_code;
		}

        /// <summary>
        /// Sets Display Limits for Display (SingleDisplay2)
        /// </summary>
        public int SetTV2DisplayLimitsInfo(int demAdapterIndex_, int displayIndex_,
                                            TV2DisplayLimitsInfoStruct displayLimitsInfo_)
		{
            int ret_code = (int)ERRORCODE.SUCCESS;
            Gdi32APIDI.DISPLAYLIMITS displayLimits = new Gdi32APIDI.DISPLAYLIMITS();
            // The size field is filled the same way as in the getter, before the record is passed
            // to the driver.
            displayLimits.ulSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(displayLimits);

            // The int values are cast to uint. In an unchecked context, a negative input such as
            // -1 becomes a large unsigned value rather than an error.
            displayLimits.ulMaxHResolution  = (uint) displayLimitsInfo_.MaxResolutionX;
            displayLimits.ulMaxVResolution  = (uint) displayLimitsInfo_.MaxResolutionY;
            displayLimits.ulMaxRefresh      = (uint) displayLimitsInfo_.MaxRefreshRate;
            displayLimits.ulUsePRIRETIAOverride  = (uint) displayLimitsInfo_.UsePRIRETIAOverride;

            try
            {
                ret_code = DemDI.DISetDisplayLimits(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_,
                                        displayLimits);
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
			return ret_code;
        }       
    }
}
