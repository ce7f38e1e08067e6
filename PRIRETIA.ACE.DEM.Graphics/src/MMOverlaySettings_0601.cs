/*
 * Reads and writes multimedia overlay adjustments for an adapter through the DemVA driver layer.
 * The getter fetches six adjustments in one call and converts each into an MMOverlayDataStruct.
 * The setters pack up to six MMOverlaySetDataStruct entries into one ADJUSTINPUTALL and send it
 * with the entry count in a single VASetAdjustData call. Both public setters share
 * SetMMOverlayAdjustDataBase and differ only in the let-application-decide and commit flags they
 * pass.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;

using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;

namespace PRIRETIA.ACE.DEM.Graphics
{
	//---------------------------------------------------------------------------
	// Overlay settings class.
	//---------------------------------------------------------------------------
	public class MMOverlaySettings_0601 : DemBase, IDEMMMOverlaySettings_0601
	{
		//-----------------------------------------------------------------------        
		// Constructor.
		//-----------------------------------------------------------------------        
		public MMOverlaySettings_0601(	DemDriverDI demDITemp_, DemDriverCI demCITemp_, DemDriverVA demVATemp_,
										OSAdapterInfo adapterInformation_):base(demDITemp_, demCITemp_, demVATemp_, adapterInformation_)
		{
		}

		//-----------------------------------------------------------------------
		// Get Multimedia Overlay Settings
		//-----------------------------------------------------------------------
		public int GetMMOverlayAdjustInfo(int demAdapterIndex_, out MMOverlayDataStruct[] mMOverlayData_, ref bool letApplicationDecide_)
		{
			int funcResult = 0;
			// Six slots are allocated before the driver call, so a failed read still returns a
			// non-null array with unfilled slots.
			mMOverlayData_ = new MMOverlayDataStruct[6];

			Gdi32APIVA.ADJUSTINFOALL overlayAdjustInfoAll;
			overlayAdjustInfoAll = new Gdi32APIVA.ADJUSTINFOALL();
			try
			{
				funcResult = DemVA.VAGetAdjustInfo(AdapterInformation.GetDeviceName(demAdapterIndex_), ref overlayAdjustInfoAll);

				if (funcResult == (int)DemRetVals.DEM_OK)
				{
					// letApplicationDecide_ is set to the negation of boAdjustEnable. It is left
					// as the caller passed it if the read fails.
					letApplicationDecide_ = !overlayAdjustInfoAll.boAdjustEnable;
					// Adjustment1 to Adjustment6 map in order to slots 0 to 5. The kind of
					// adjustment is carried in each slot's OverlayItemIndex, not by its position.
					ConvertVADataToACE(ref mMOverlayData_[0], overlayAdjustInfoAll.Adjustment1);
					ConvertVADataToACE(ref mMOverlayData_[1], overlayAdjustInfoAll.Adjustment2);
					ConvertVADataToACE(ref mMOverlayData_[2], overlayAdjustInfoAll.Adjustment3);
					ConvertVADataToACE(ref mMOverlayData_[3], overlayAdjustInfoAll.Adjustment4);
					ConvertVADataToACE(ref mMOverlayData_[4], overlayAdjustInfoAll.Adjustment5);
					ConvertVADataToACE(ref mMOverlayData_[5], overlayAdjustInfoAll.Adjustment6);
				} // if
			}
			catch (Exception e)
			{
				throw new Exception(e.Message);
			} // catch

			return funcResult;
		}

		//-----------------------------------------------------------------------
		// Let application decide option.
		//-----------------------------------------------------------------------
		public int EnableLetApplicationDecideForOverlayAdjust(int demAdapterIndex_)
		{
			// The single array element is never filled, so the one input sent is built from
			// default values, with letApplicationDecide and commit both true.
			MMOverlaySetDataStruct[] mMOverlaySetData = new MMOverlaySetDataStruct[1];
			return SetMMOverlayAdjustDataBase(demAdapterIndex_, mMOverlaySetData, true, true);
		}

		//-----------------------------------------------------------------------
		// Set overlays data.
		//-----------------------------------------------------------------------
		public int SetMMOverlayAdjustData(int demAdapterIndex_, MMOverlaySetDataStruct[] mMOverlaySetData_, bool commitedFlag_)
		{
			return (SetMMOverlayAdjustDataBase(demAdapterIndex_, mMOverlaySetData_, false, commitedFlag_));
		}

		//-----------------------------------------------------------------------
		// Set overlays data.
		//-----------------------------------------------------------------------
		private int SetMMOverlayAdjustDataBase(int demAdapterIndex_, MMOverlaySetDataStruct[] mMOverlaySetData_, bool letApplicationDecide_, bool commitedFlag_)
		{
			int funcResult = 0;

			Gdi32APIVA.ADJUSTINPUTALL overlayAdjustInputAll;
			overlayAdjustInputAll = new Gdi32APIVA.ADJUSTINPUTALL();
			// The count is read before the try, so a null array throws NullReferenceException
			// directly, without the message-only rethrow below.
			int overlayItemViewedCount = mMOverlaySetData_.GetLength(0);

			try
			{
				// Each case falls through by goto to the next lower one, so a count of n fills
				// AdjustInput1 to AdjustInputn from entries 0 to n-1. For example, 3 fills
				// AdjustInput3, then 2, then 1. Counts of 0 or above 6 convert nothing but still
				// send that count.
				switch (overlayItemViewedCount)
				{
					case 6:
						ConvertACEDataToVA(ref overlayAdjustInputAll.AdjustInput6, mMOverlaySetData_[5], commitedFlag_);
                        goto case 5;

					case 5:
						ConvertACEDataToVA(ref overlayAdjustInputAll.AdjustInput5, mMOverlaySetData_[4], commitedFlag_);
                        goto case 4;

					case 4:
						ConvertACEDataToVA(ref overlayAdjustInputAll.AdjustInput4, mMOverlaySetData_[3], commitedFlag_);
                        goto case 3;

					case 3:
						ConvertACEDataToVA(ref overlayAdjustInputAll.AdjustInput3, mMOverlaySetData_[2], commitedFlag_);
                        goto case 2;

					case 2:
						ConvertACEDataToVA(ref overlayAdjustInputAll.AdjustInput2, mMOverlaySetData_[1], commitedFlag_);
                        goto case 1;

					case 1:
						ConvertACEDataToVA(ref overlayAdjustInputAll.AdjustInput1, mMOverlaySetData_[0], commitedFlag_);
						break;

					default:
						break;
				} // switch

				// The raw entry count and the two flags are passed along with the packed inputs in
				// one call.
				funcResult = DemVA.VASetAdjustData(AdapterInformation.GetDeviceName(demAdapterIndex_), overlayAdjustInputAll,
											   overlayItemViewedCount, letApplicationDecide_);
				} // try
			catch (Exception e)
			{
				throw new Exception(e.Message);
			}

			return funcResult;
		}

		/// <summary>
		/// Copies one driver adjustment into the caller's slot field by field, turning the property
		/// enum into OverlayItemIndex and boSupport into OverlayAdjustable.
		/// </summary>
		void ConvertVADataToACE( ref MMOverlayDataStruct mMOverlayDataOne_, Gdi32APIVA.ADJUSTMENT adjustInfoOne_)
		{
			mMOverlayDataOne_.TemporaryValue = adjustInfoOne_.fTempValue;
			mMOverlayDataOne_.CurrentValue = adjustInfoOne_.fValue;
			mMOverlayDataOne_.DefaultValue = adjustInfoOne_.fDefault;
			mMOverlayDataOne_.MaxValue = adjustInfoOne_.fMax;
			mMOverlayDataOne_.MinValue = adjustInfoOne_.fMin;
			mMOverlayDataOne_.OverlayAdjustable = adjustInfoOne_.boSupport;
			mMOverlayDataOne_.OverlayItemIndex = (int)adjustInfoOne_.adjustProperty;
			mMOverlayDataOne_.Step = adjustInfoOne_.fStep;
		}

		/// <summary>
		/// Only the property, the commit flag and the value come from the ACE entry. A new
		/// four-element ulReserved array is made on each call, and ulSize is set last from the
		/// filled structure.
		/// </summary>
		void ConvertACEDataToVA(ref Gdi32APIVA.ADJUSTINPUT adjustInputOne_, MMOverlaySetDataStruct mMOverlaySetDataOne_, bool commitedFlag_)
		{
			// The cast from int to enum does no check, so an index with no matching ADJUSTPROPERTY
			// member is passed through unchanged.
			adjustInputOne_.adjustProperty = (Gdi32APIVA.ADJUSTPROPERTY)mMOverlaySetDataOne_.OverlayItemIndex;
			adjustInputOne_.boCommit = commitedFlag_;
			adjustInputOne_.fValue = mMOverlaySetDataOne_.CurrentValue;
			adjustInputOne_.ulReserved = new UInt32[4];
			adjustInputOne_.ulSize = (UInt32)Marshal.SizeOf(adjustInputOne_);
		}
	} // MMOverlaySettings_0601
} // namespace
