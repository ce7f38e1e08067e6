/*
 * Reads and writes component-video display settings for one adapter and display through the DemDI
 * driver layer, finding the adapter by the device name AdapterInformation returns for
 * demAdapterIndex_. Most methods fill a Gdi32APIDI structure stamped with its size, call one DemDI
 * function, copy fields between that structure and the shared ACE data structures, and return the
 * driver's int status, where DemRetVals.DEM_OK means success. The colour setters first read the
 * whole current display config, change only the chosen items and then write the whole config back.
 * Underscan size and position calls go to base-class methods, and both dongle-mode setters go
 * through the private SetDisplayDeviceConfig. An exception caught here is rethrown as a plain
 * Exception that keeps only its message.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;

using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;

namespace PRIRETIA.ACE.DEM.Graphics
{
	//---------------------------------------------------------------------------
	// Device component video settings class.
	//---------------------------------------------------------------------------
	public class DeviceComponentVideoSettings_0601 : DemDeviceBase, IDEMDeviceComponentVideoSettings_0601
	{
		//-----------------------------------------------------------------------        
		// Constructor.
		//-----------------------------------------------------------------------        
		public DeviceComponentVideoSettings_0601(DemDriverDI demDITemp_, DemDriverCI demCITemp_,
                                                 OSAdapterInfo adapterInformation_)
			: base( demDITemp_, demCITemp_, adapterInformation_)
		{
		}

		//-----------------------------------------------------------------------
		// Get colour data for component stream.
		//-----------------------------------------------------------------------
		public int GetComponentVideoColourDataAndInfo( int demAdapterIndex_, int displayIndex_,
                                                       out ComponentVideoDisplayColourDataStruct[] colourData_)
		{
			int funcResult = 0;
			// The array always has three slots and is allocated before any driver call. A failed
			// read therefore still returns a non-null array, but its slots are left unfilled.
			colourData_ = new  ComponentVideoDisplayColourDataStruct[3];
			try
			{
				Gdi32APIDI.DISPLAYINFO tempDisplayInfo;
				tempDisplayInfo = new Gdi32APIDI.DISPLAYINFO();
				// ulSize is set to the marshalled size of the structure before the call, as is
				// done for every structure this file hands to DemDI directly.
				tempDisplayInfo.ulSize = (UInt32)Marshal.SizeOf(tempDisplayInfo);
				// DISPLAYINFO supplies only the ranges of each colour item (default, min, max and
				// step). The current values come separately from the DISPLAYCONFIG read below.
				funcResult = DemDI.DIGetDisplayInfo(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref tempDisplayInfo);

				Gdi32APIDI.DISPLAYCONFIG tempDisplayConfig;
				tempDisplayConfig = new Gdi32APIDI.DISPLAYCONFIG();
				tempDisplayConfig.ulSize = (UInt32)Marshal.SizeOf(tempDisplayConfig);
				// The config read is skipped when the info read fails, so funcResult keeps the
				// first error code and the array is not filled.
				if (funcResult == (int)DemRetVals.DEM_OK)
				{
					funcResult = DemDI.DIGetDisplayConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref tempDisplayConfig);
				} // if

				if (funcResult == (int)DemRetVals.DEM_OK)
				{
					// Slot 0 is brightness, slot 1 is contrast and slot 2 is colour control. Each
					// slot takes its range from the info and its current value from the config.
					colourData_[0] = new ComponentVideoDisplayColourDataStruct();
					colourData_[0].ColourItemIndex = (int)DisplayManager3.ColourItemConst.ColourItemBrightness;
					colourData_[0].DefaultValue = tempDisplayInfo.Brightness.lDefault;
					colourData_[0].MinValue = tempDisplayInfo.Brightness.lMin;
					colourData_[0].MaxValue = tempDisplayInfo.Brightness.lMax;
					colourData_[0].CurrentValue = tempDisplayConfig.lBrightness;
					colourData_[0].Step = tempDisplayInfo.Brightness.lStep;

					colourData_[1] = new ComponentVideoDisplayColourDataStruct();
					colourData_[1].ColourItemIndex = (int)DisplayManager3.ColourItemConst.ColourItemContrast;
					colourData_[1].DefaultValue = tempDisplayInfo.Contrast.lDefault;
					colourData_[1].MinValue = tempDisplayInfo.Contrast.lMin;
					colourData_[1].MaxValue = tempDisplayInfo.Contrast.lMax;
					colourData_[1].CurrentValue = tempDisplayConfig.lContrast;
					colourData_[1].Step = tempDisplayInfo.Contrast.lStep;

					colourData_[2] = new ComponentVideoDisplayColourDataStruct();
					colourData_[2].ColourItemIndex = (int)DisplayManager3.ColourItemConst.ColourItemColourControl;
					colourData_[2].DefaultValue = tempDisplayInfo.ColourControl.lDefault;
					colourData_[2].MinValue = tempDisplayInfo.ColourControl.lMin;
					colourData_[2].MaxValue = tempDisplayInfo.ColourControl.lMax;
					colourData_[2].CurrentValue = tempDisplayConfig.lColourControl;
					colourData_[2].Step = tempDisplayInfo.ColourControl.lStep;

					// A colour-control range of 0..0 makes slot 2 be rebuilt from the saturation
					// range and value, while keeping the ColourControl item index, so callers
					// always see three items. For example, ColourControl min 0 and max 0 with
					// Saturation 0..200 gives slot 2 a MinValue of 0 and a MaxValue of 200, with
					// its current value taken from lSaturation.
					if ((tempDisplayInfo.ColourControl.lMin == 0) && (tempDisplayInfo.ColourControl.lMax == 0))
					{
						colourData_[2] = new ComponentVideoDisplayColourDataStruct();
						colourData_[2].ColourItemIndex = (int)DisplayManager3.ColourItemConst.ColourItemColourControl;
						colourData_[2].DefaultValue = tempDisplayInfo.Saturation.lDefault;
						colourData_[2].MinValue = tempDisplayInfo.Saturation.lMin;
						colourData_[2].MaxValue = tempDisplayInfo.Saturation.lMax;
						colourData_[2].CurrentValue = tempDisplayConfig.lSaturation;
						colourData_[2].Step = tempDisplayInfo.Saturation.lStep;
					} // if
				} // if
			} // try
			catch (Exception e)
			{
				// The exception is rethrown as a plain Exception carrying only the message, so the
				// caller sees neither the original exception type nor its stack trace.
				throw new Exception(e.Message);
			} // catch

			return funcResult;
		}

		//-----------------------------------------------------------------------
		// Set colour data for component stream.
		//-----------------------------------------------------------------------
		public int SetComponentVideoColourData(int demAdapterIndex_, int displayIndex_,
											   ComponentVideoDisplayColourDataStruct[] colourData_)
		{
			int funcResult = 0;
			try
			{
				Gdi32APIDI.DISPLAYINFO tempDisplayInfo;
				tempDisplayInfo = new Gdi32APIDI.DISPLAYINFO();
				tempDisplayInfo.ulSize = (UInt32)Marshal.SizeOf(tempDisplayInfo);
				// The info is read only for its ColourControl range, which decides below whether
				// the third item writes saturation or colour control.
				funcResult = DemDI.DIGetDisplayInfo(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref tempDisplayInfo);

				Gdi32APIDI.DISPLAYCONFIG tempDisplayConfig;
				tempDisplayConfig = new Gdi32APIDI.DISPLAYCONFIG();
				tempDisplayConfig.ulSize = (UInt32)Marshal.SizeOf(tempDisplayConfig);
				// The config is read only when the info read succeeded, whose ranges decide below.
				if (funcResult == (int)DemRetVals.DEM_OK)
				{
					funcResult = DemDI.DIGetDisplayConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref tempDisplayConfig);
				}

				// A null colourData_ skips the write and returns the status of the reads. An empty
				// array still writes back the config exactly as it was read.
				if ((funcResult == (int)DemRetVals.DEM_OK) && (colourData_ != null))
				{
					// Entries are applied in array order to one config, so if an item appears
					// twice the later value wins. Item indexes not listed in the switch are
					// ignored.
					foreach (ComponentVideoDisplayColourDataStruct newData in colourData_)
					{
						switch (newData.ColourItemIndex)
						{
							case (int)DisplayManager3.ColourItemConst.ColourItemBrightness:
								tempDisplayConfig.lBrightness = newData.CurrentValue;
								break;

							case (int)DisplayManager3.ColourItemConst.ColourItemContrast:
								tempDisplayConfig.lContrast = newData.CurrentValue;
								break;

							case (int)DisplayManager3.ColourItemConst.ColourItemColourControl:
								// This is the same 0..0 rule the getter uses, so a value read from
								// slot 2 is written back to the same field it came from.
								if ((tempDisplayInfo.ColourControl.lMin == 0) && (tempDisplayInfo.ColourControl.lMax == 0))//this mean no saturation, set one
								{
									tempDisplayConfig.lSaturation = newData.CurrentValue;
								}
								else
								{
									tempDisplayConfig.lColourControl = newData.CurrentValue;
								} // if
								break;

							default:
								break;
						} // switch
					} // foreach
					// One write sends the whole config, including every field that no entry
					// changed, still holding the values read above.
					funcResult = DemDI.DISetDisplayConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, tempDisplayConfig);
				} // if
			} // try
			catch (Exception e)
			{
				throw new Exception(e.Message);
			} // catch

			return funcResult;
		}

		//-----------------------------------------------------------------------
		// Set colour data for component stream.
		//-----------------------------------------------------------------------
		public int SetComponentVideoColourData(int demAdapterIndex_, int displayIndex_, int colourItemNumber_, int colourValue_)
		{
			int funcResult = 0;
			try
			{
				Gdi32APIDI.DISPLAYINFO tempDisplayInfo;
				tempDisplayInfo = new Gdi32APIDI.DISPLAYINFO();
				tempDisplayInfo.ulSize = (UInt32)Marshal.SizeOf(tempDisplayInfo);
				funcResult = DemDI.DIGetDisplayInfo(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref tempDisplayInfo);

				Gdi32APIDI.DISPLAYCONFIG tempDisplayConfig;
				tempDisplayConfig = new Gdi32APIDI.DISPLAYCONFIG();
				tempDisplayConfig.ulSize = (UInt32)Marshal.SizeOf(tempDisplayConfig);
				// Unlike the array overload, this config read runs whatever the info result was
				// and overwrites funcResult. Whether to write is therefore decided by the config
				// read alone.
				funcResult = DemDI.DIGetDisplayConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref tempDisplayConfig);

				if (funcResult == (int)DemRetVals.DEM_OK)
				{
					// An unknown colourItemNumber_ changes no field, but the config is still
					// written back unchanged.
					switch (colourItemNumber_)
					{
						case (int)DisplayManager3.ColourItemConst.ColourItemBrightness:
							tempDisplayConfig.lBrightness = colourValue_;
							break;

						case (int)DisplayManager3.ColourItemConst.ColourItemContrast:
							tempDisplayConfig.lContrast = colourValue_;
							break;

						case (int)DisplayManager3.ColourItemConst.ColourItemColourControl:
							// The getter's 0..0 colour-control rule decides whether colourValue_
							// goes to lSaturation or lColourControl.
							if ((tempDisplayInfo.ColourControl.lMin == 0) && (tempDisplayInfo.ColourControl.lMax == 0))//this mean no saturation, set one
							{
								tempDisplayConfig.lSaturation = colourValue_;
							}
							else
							{
								tempDisplayConfig.lColourControl = colourValue_;
							} // if
							break;

						default:
							break;
					} // switch
					funcResult = DemDI.DISetDisplayConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, tempDisplayConfig);
				} // if
			} // try
			catch (Exception e)
			{
				throw new Exception(e.Message);
			} // catch

			return funcResult;
		}

		//-----------------------------------------------------------------------
		// Get centre timing support status for component stream.
		//-----------------------------------------------------------------------
		public int GetComponentVideoCentreTimingSupport(int demAdapterIndex_, int displayIndex_,
                                                        ref Boolean centreTimingSupport_)
		{
			int funcResult = 0;
			try
			{
				Gdi32APIDI.DISPLAYCAPS displayCaps;
				displayCaps = new Gdi32APIDI.DISPLAYCAPS();

				displayCaps.ulSize = (UInt32)Marshal.SizeOf(displayCaps);
				funcResult = DemDI.DIGetDisplayCaps(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayCaps);
				if (funcResult == (int)DemRetVals.DEM_OK)
				{
                    // Support is bit 0x10 of ulExtendedCaps. For example, 0x13 gives true and 0x0F
                    // gives false. If the read fails, centreTimingSupport_ keeps the value the
                    // caller passed in.
                    centreTimingSupport_ = ((displayCaps.ulExtendedCaps & 0x10u) > 0) ? true : false;
				} // if
			} // try
			catch (Exception e)
			{
				throw new Exception(e.Message);
			} // catch

			return funcResult;
		}

		//-----------------------------------------------------------------------
		// Get centre timing status for component stream.
		//-----------------------------------------------------------------------
		public int GetComponentVideoCentreTiming(int demAdapterIndex_, int displayIndex_, ref Boolean centreTimingEnabled_)
		{
			int funcResult = 0;
			try
			{
				Gdi32APIDI.DI_DISPLAYOPTION displayOption;
				displayOption = new Gdi32APIDI.DI_DISPLAYOPTION();
				displayOption.ulSize = (UInt32)Marshal.SizeOf(displayOption);
				// This getter and SetComponentVideoCentreTiming both use option number 2, so the
				// two must change together.
				displayOption.ulOption = 2u;

				funcResult = DemDI.DIGetDisplayOption(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayOption);
				if (funcResult == (int)DemRetVals.DEM_OK)
				{
					// Any nonzero ulValue counts as enabled. If the read fails, the ref argument
					// is left untouched.
					centreTimingEnabled_ = displayOption.ulValue > 0 ? true : false;
				} // if
			} // try
			catch (Exception e)
			{
				throw new Exception(e.Message);
			} // catch

			return funcResult;
		}

		//-----------------------------------------------------------------------
		// Set centre timing status for component stream.
		//-----------------------------------------------------------------------
		public int SetComponentVideoCentreTiming(int demAdapterIndex_, int displayIndex_, Boolean centreTimingEnabled_)
		{
			int funcResult = 0;
			try
			{
				Gdi32APIDI.DI_DISPLAYOPTION displayOption;
				displayOption = new Gdi32APIDI.DI_DISPLAYOPTION();
				displayOption.ulSize = (UInt32)Marshal.SizeOf(displayOption);

				displayOption.ulOption = 2u;
				// true is sent as 1 and false as 0, which agrees with the getter's nonzero test.
				// The option is written directly, with no read first.
				displayOption.ulValue = (UInt32)(centreTimingEnabled_ ? 1 : 0);

				funcResult = DemDI.DISetDisplayOption(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, displayOption);
			} // try
			catch (Exception e)
			{
				throw new Exception(e.Message);
			} // catch

			return funcResult;
		}

		//-----------------------------------------------------------------------
		// Get controller timing data.
		//-----------------------------------------------------------------------
		public int GetComponentVideoControllerTimingData(int demAdapterIndex_, out ComponentVideoControllerTimingDataStruct controllerTimingDataOut_)
		{
			int funcResult = 0;
			int controllerIndex = -1;
			// The out structure is created before the try, so it is assigned even when the driver
			// call fails; in that case it keeps its default field values.
			controllerTimingDataOut_ = new ComponentVideoControllerTimingDataStruct();

			try
			{
				// The timing call is addressed by controller index, not display index.
				// GetControllerIndex derives that index from the adapter index, replacing the
				// initial -1.
				controllerIndex = GetControllerIndex(demAdapterIndex_);
				Gdi32APIDI.CONTROLLERTIMINGDATA controllerTimingData;
				controllerTimingData = new Gdi32APIDI.CONTROLLERTIMINGDATA();

				controllerTimingData.ulSize = (UInt32)Marshal.SizeOf(controllerTimingData);
				funcResult = DemDI.DIGetControllerTimingData(AdapterInformation.GetDeviceName(demAdapterIndex_), controllerIndex, ref controllerTimingData);
				if (funcResult == (int)DemRetVals.DEM_OK)
				{
					// Unsigned driver fields are cast to int, and the overscan fields to short.
					// Casts are unchecked unless the build enables checking, so large values wrap:
					// an overscan of 40000 becomes -25536.
					controllerTimingDataOut_.HDisp = (int)controllerTimingData.ulHDisp;
					controllerTimingDataOut_.HSyncStart = (int)controllerTimingData.ulHSyncStart;
					controllerTimingDataOut_.HSyncWidth = (int)controllerTimingData.ulHSyncWidth;
					controllerTimingDataOut_.HTotal = (int)controllerTimingData.ulHTotal;
					controllerTimingDataOut_.ProgClockRate = (int)controllerTimingData.ulProgClockRate;
					controllerTimingDataOut_.VActiveStart = (int)controllerTimingData.ulVActiveStart;
					controllerTimingDataOut_.VDisp = (int)controllerTimingData.ulVDisp;
					controllerTimingDataOut_.VSyncStart = (int)controllerTimingData.ulVSyncStart;
					controllerTimingDataOut_.VSyncWidth = (int)controllerTimingData.ulVSyncWidth;
					controllerTimingDataOut_.VTotal = (int)controllerTimingData.ulVTotal;
					controllerTimingDataOut_.HOverscanLeft = (short)controllerTimingData.usHOverscanLeft;
					controllerTimingDataOut_.HOverscanRight = (short)controllerTimingData.usHOverscanRight;
					controllerTimingDataOut_.VOverscanBottom = (short)controllerTimingData.usVOverscanBottom;
					controllerTimingDataOut_.VOverscanTop = (short)controllerTimingData.usVOverscanTop;
				} // if
			} // try
			catch (Exception e)
			{
				throw new Exception(e.Message);
			} // catch

			return funcResult;
		}   

		//-----------------------------------------------------------------------
		// Change device config support with overscan and post-scale.
		//-----------------------------------------------------------------------
		public int GetComponentVideoFormatChangeSupport(int demAdapterIndex_, int displayIndex_,
                                                        ref Boolean formatchangeSupport_)
		{
			int funcResult = 0;
			try
			{
				Gdi32APIDI.DISPLAYGETDEVICECONFIG displayGetDeviceConfigTemp;
				displayGetDeviceConfigTemp = new Gdi32APIDI.DISPLAYGETDEVICECONFIG();

				displayGetDeviceConfigTemp.ulSize = (UInt32)Marshal.SizeOf(displayGetDeviceConfigTemp);
				funcResult = DemDI.DIGetDisplayDeviceConfig(AdapterInformation.GetDeviceName(demAdapterIndex_),
															displayIndex_, ref displayGetDeviceConfigTemp);

				if (funcResult == (int)DemRetVals.DEM_OK)
				{
					// The result is inverted: bit 0x08 of ulDeviceConfigCapEx being set gives
					// false. For example, 0x0C gives false and 0x04 gives true. If the read fails,
					// the ref argument keeps its value.
					formatchangeSupport_ = ((displayGetDeviceConfigTemp.ulDeviceConfigCapEx & 0x08) > 0) ? false : true;
				} // if
			} // try
			catch (Exception e)
			{
				throw new Exception(e.Message);
			} // catch
			return funcResult;
		}

		//-----------------------------------------------------------------------
		// Is CV2 display support under scan.
		//-----------------------------------------------------------------------
		public Int32 IsCV2DisplaySupportUnderScan(Int32 demAdapterIndex_, Int32 displayIndex_,
                                                  ref Boolean supportUnderScan_)
		{
			// The call is passed straight to the base-class underscan check, and its status is
			// returned unchanged.
			return IsDevice2DisplaySupportUnderScan(demAdapterIndex_, displayIndex_, ref supportUnderScan_);
		}

		//-----------------------------------------------------------------------
		// Get CV2 size and position.
		//-----------------------------------------------------------------------
		public int GetCV2DisplaySizeAndPosition(int demAdapterIndex_, int displayIndex_,
                                                ref CV2InfoSizeAndPosStruct cv2InfoSizeAndPos_)
		{
			int funcResult = 0;
			// adjustable starts false and is set by the base call. It is copied out only when that
			// call returns DEM_OK.
			Boolean adjustable = false;
			try
			{
				Gdi32APIDI.UNDERSCANINFO underscanInfo;
				underscanInfo = new Gdi32APIDI.UNDERSCANINFO();
				Gdi32APIDI.UNDERSCANDESC underscanDesc;
				underscanDesc = new Gdi32APIDI.UNDERSCANDESC();
				// The base method fills the underscan ranges (underscanInfo), the current size and
				// position (underscanDesc) and the adjustable flag together.
				funcResult = GetDevice2DisplaySizeAndPosition(demAdapterIndex_, displayIndex_, ref underscanInfo,
															  ref underscanDesc, ref adjustable);
				if (funcResult == (int)DemRetVals.DEM_OK)
				{
					// The single adjustable flag is copied to the whole structure and to each of
					// its four items.
					cv2InfoSizeAndPos_.Adjustable = adjustable;

					cv2InfoSizeAndPos_.ScreenSizeVertical.Adjustable = adjustable;
					// Height and width limits come from the info, the current size from the
					// descriptor, and the vertical and horizontal steps from ulVStep and ulHStep.
					cv2InfoSizeAndPos_.ScreenSizeVertical.MinValue = (int)underscanInfo.ulMinHeight;
					cv2InfoSizeAndPos_.ScreenSizeVertical.MaxValue = (int)underscanInfo.ulMaxHeight;
					cv2InfoSizeAndPos_.ScreenSizeVertical.Step = (int)underscanInfo.ulVStep;
					cv2InfoSizeAndPos_.ScreenSizeVertical.DefaultValue = (int)underscanInfo.ulDefaultHeight;
					cv2InfoSizeAndPos_.ScreenSizeVertical.CurrentValue = (int)underscanDesc.ulHeight;

					cv2InfoSizeAndPos_.ScreenSizeHorizontal.Adjustable = adjustable;
					cv2InfoSizeAndPos_.ScreenSizeHorizontal.MinValue = (int)underscanInfo.ulMinWidth;
					cv2InfoSizeAndPos_.ScreenSizeHorizontal.MaxValue = (int)underscanInfo.ulMaxWidth;
					cv2InfoSizeAndPos_.ScreenSizeHorizontal.Step = (int)underscanInfo.ulHStep;
					cv2InfoSizeAndPos_.ScreenSizeHorizontal.DefaultValue = (int)underscanInfo.ulDefaultWidth;
					cv2InfoSizeAndPos_.ScreenSizeHorizontal.CurrentValue = (int)underscanDesc.ulWidth;

					// Position items get only their default and current values. Their min, max and
					// step keep whatever the caller passed in by ref.
					cv2InfoSizeAndPos_.ScreenPosVertical.Adjustable = adjustable;
					cv2InfoSizeAndPos_.ScreenPosVertical.DefaultValue = (int)underscanInfo.ulDefaultPositionY;
					cv2InfoSizeAndPos_.ScreenPosVertical.CurrentValue = (int)underscanDesc.ulPositionY;

					cv2InfoSizeAndPos_.ScreenPosHorizontal.Adjustable = adjustable;
					cv2InfoSizeAndPos_.ScreenPosHorizontal.DefaultValue = (int)underscanInfo.ulDefaultPositionX;
					cv2InfoSizeAndPos_.ScreenPosHorizontal.CurrentValue = (int)underscanDesc.ulPositionX;
				} // if
			} // try
			catch (Exception e)
			{
				throw new Exception(e.Message);
			} // catch
			return funcResult;
		}

		//-----------------------------------------------------------------------
		// Set CV2 size and position.
		//-----------------------------------------------------------------------
		public int SetCV2DisplaySizeAndPosition(int demAdapterIndex_, int displayIndex_,
                                                CV2InfoSizeAndPosStruct cv2InfoSizeAndPos_)
		{
			// Only the CurrentValue of each of the four items is passed on, in the order width,
			// height, x position, y position. Ranges and Adjustable flags in the argument are
			// ignored.
			return(SetDevice2DisplaySizeAndPosition(demAdapterIndex_, displayIndex_,
													cv2InfoSizeAndPos_.ScreenSizeHorizontal.CurrentValue,
													cv2InfoSizeAndPos_.ScreenSizeVertical.CurrentValue,
													cv2InfoSizeAndPos_.ScreenPosHorizontal.CurrentValue,
												    cv2InfoSizeAndPos_.ScreenPosVertical.CurrentValue));
		}

		//-----------------------------------------------------------------------
		// Get dongle settings for component stream.
		//-----------------------------------------------------------------------
        public int GetComponentVideoDongleSettings(int demAdapterIndex_, int displayIndex_, 
                                                   ref int connectType_,
                                                   ref uint dongleSetting_,
						                           ref uint customSettingSupport_,
										           ref uint customSetting_)
		{
			int funcResult = 0;
			try
			{
				Gdi32APIDI.DISPLAYGETDEVICECONFIG deviceConfig;
				deviceConfig = new Gdi32APIDI.DISPLAYGETDEVICECONFIG();
				deviceConfig.ulSize = (UInt32)Marshal.SizeOf(deviceConfig);
				// One device-config read supplies all four outputs.
				funcResult = DemDI.DIGetDisplayDeviceConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref deviceConfig);
				if (funcResult == (int)DemRetVals.DEM_OK)
				{
					// The outputs are raw driver values: connector type, device data, config
					// capability and override data. All four ref arguments keep their values if
					// the read fails.
					connectType_ = (int)deviceConfig.ulConnectorType;
					dongleSetting_ = deviceConfig.ulDeviceData;
					customSettingSupport_ = deviceConfig.ulDeviceConfigCap;
					customSetting_ = deviceConfig.ulOverrideDeviceData;
				} // if
			} // try
			catch (Exception e)
			{
				throw new Exception(e.Message);
			} // catch
			return funcResult;
		}

		//-----------------------------------------------------------------------
		// Set that the component stream use dongle setting.
		//-----------------------------------------------------------------------
		public int SetComponentVideoUseDongleSetting(int demAdapterIndex_, int displayIndex_)
		{
            // The device config is sent with option 2 and data 0. The override setter uses option
            // 1 with the caller's value; these option numbers are the only difference between the
            // two setters.
            return (SetDisplayDeviceConfig(demAdapterIndex_, displayIndex_,
                                              2,
								              0));
		}

		//-----------------------------------------------------------------------
		// Set that the component stream use override setting.
		//-----------------------------------------------------------------------
        public int SetComponentVideoUseOverrideSetting(int demAdapterIndex_, int displayIndex_,
                                                         uint overrideSetting_)
		{
            return (SetDisplayDeviceConfig(demAdapterIndex_, displayIndex_, 
                                              1,
								              overrideSetting_));
		}

		//-----------------------------------------------------------------------
		// Set display device config.
		//-----------------------------------------------------------------------
		private int SetDisplayDeviceConfig(int demAdapterIndex_, int displayIndex_,
                                           int deviceConfigOption_, uint deviceConfigData_)
		{
			int funcResult = 0;
			try
			{
				Gdi32APIDI.DISPLAYSETDEVICECONFIG displaySetCVOverrideSetting;
				displaySetCVOverrideSetting = new Gdi32APIDI.DISPLAYSETDEVICECONFIG();
				displaySetCVOverrideSetting.ulSize = (UInt32)Marshal.SizeOf(displaySetCVOverrideSetting);
				// The option and data are written into a fresh DISPLAYSETDEVICECONFIG, with no
				// read of the current config first.
				displaySetCVOverrideSetting.ulDeviceConfigOption = (uint)deviceConfigOption_;
				displaySetCVOverrideSetting.ulDeviceData = deviceConfigData_;
				funcResult = DemDI.DISetDisplayDeviceConfig(AdapterInformation.GetDeviceName(demAdapterIndex_),
															displayIndex_, ref displaySetCVOverrideSetting);
			} // try
			catch (Exception e)
			{
				throw new Exception(e.Message);
			} // catch
			return funcResult;
		}
	} // DeviceComponentVideoSettings_0601
} // namespace
