using System;
using System.Runtime.InteropServices;
using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;

namespace PRIRETIA.ACE.DEM.Graphics
{
	/// <summary>
	/// MultiVPUSettings Class
	/// </summary>
	public sealed class MultiVPUSettings_0601:DemBase,IDEMMultiVPUSettings_0601
	{
        private PRIRETIAAdapterInfo_0601 priretiaAdapterInfo;
		/// <summary>
		/// Low Level MultiVPUSettings class constructor.
		/// </summary>
		/// <param name="demDITemp_">DemDriverDI object.</param>
		/// <param name="demCITemp_">DemDriverCI object.</param>
		/// <param name="adapterInformation_">OSAdapterInfo object.</param>
        public MultiVPUSettings_0601(DemDriverDI demDITemp_, DemDriverCI demCITemp_, OSAdapterInfo adapterInformation_)
            : base(demDITemp_, demCITemp_, adapterInformation_)
		{
            // Used only by GetPossibles, to drop candidates that share a physical adapter with the
            // queried one or are integrated.
            priretiaAdapterInfo = new PRIRETIAAdapterInfo_0601(demDITemp_,demCITemp_,adapterInformation_);
		}

		/// <summary>
		/// 0601-NT-method. Retreives MULTIVPU settings for clone|specialize modes.
		/// </summary>
		/// <param name="demAdapterIndex_">DEM Adapter Index</param>
		/// <param name="multiVPUInfo_">MultiVPU Info, output param.</param>
		/// <returns>0 for success and any other value for failure. 
		/// <br>One of the following values may be returned by the method.</br>
		/// <list type="">
		/// <item>
		/// <description>"0" : Operation succeeded.</description>
		/// </item>
		/// <item>
		/// <description>"1" : D3D call returned error. No info available.</description>
		/// </item>
		/// </list>
		/// </returns>
		public int GetMultiVPUInfo(int demAdapterIndex_, ref MultiVPUInfoStruct multiVPUInfo_)
		{
			
			// A slave bit of 0 skips the selected-slave query, so only the master's own status is
			// reported.
			return this.GetMultiVPUInfoFromDriver(demAdapterIndex_, 0, ref multiVPUInfo_);
		}

		/// <summary>
		/// 0601-NT-method. Retreives MULTIVPU settings for clone|specialize modes.
		/// </summary>
		/// <param name="demAdapterIndex_">DEM Adapter Index</param>
		/// <param name="multiVPUInfo_">MultiVPU Info, output param.</param>
		/// <param name="demSlaveIndex_">Slave DEM Adapter Index</param>
		/// <returns>0 for success and any other value for failure. 
		/// <br>One of the following values may be returned by the method.</br>
		/// <list type="">
		/// <item>
		/// <description>"0" : Operation succeeded.</description>
		/// </item>
		/// <item>
		/// <description>"1" : D3D call returned error. No info available.</description>
		/// </item>
		/// </list>
		/// </returns>
		public int GetMultiVPUInfo(int demAdapterIndex_, ref MultiVPUInfoStruct multiVPUInfo_, int demSlaveIndex_)
		{
			// ConvertToDriverBit returns 0 when the caps call fails or the slave is not in the
			// driver's adapter list. In that case the result matches the overload without a slave.
			int slaveBit = this.ConvertToDriverBit(demAdapterIndex_, demSlaveIndex_);
			return this.GetMultiVPUInfoFromDriver(demAdapterIndex_, slaveBit, ref multiVPUInfo_);
		}

		/// <summary>
		/// Gets Multi VPU Info from Driver, uses CIGetMultiVPU internally. This is the worker function used by all MULTIVPU GET methods..
		/// </summary>
		/// <param name="demAdapterIndex_">DEM adapter index, device name is derived from here.</param>
		/// <param name="multiVPUInfo_">[out] Multi Vpu Info</param>
		/// <param name="slaveBit_">Slave Bit</param>
		/// <returns>0 for success and any other value for failure. 
		/// <br>One of the following values may be returned by the method.</br>
		/// <list type="">
		/// <item>
		/// <description>"0" : Operation succeeded.</description>
		/// </item>
		/// <item>
		/// <description>"1" : D3D call returned error. No info available.</description>
		/// </item>
		/// </list>
		/// </returns>
		private int GetMultiVPUInfoFromDriver(int demAdapterIndex_, int slaveBit_, ref MultiVPUInfoStruct multiVPUInfo_)
		{
			int retVal=0;
			// Defaults that callers see whenever a driver call fails or no master or slave is
			// found.
			multiVPUInfo_.Supported = false;
			multiVPUInfo_.DeviceIndex = -1;
			try
			{
				Gdi32APICI.CIMULTIVPUSTATUS status = new Gdi32APICI.CIMULTIVPUSTATUS();
				status.ulSize = (uint)Marshal.SizeOf(status);
				retVal = DemCI.CIGetMultiVPU(this.AdapterInformation.GetDeviceName(demAdapterIndex_), ref status);
				// The slave is queried only after the master status call has succeeded.
				if ((0 != slaveBit_) && (0 == retVal))
				{
					Gdi32APICI.CIMULTIVPUSTATUS multiVPUSlaveStatus = new Gdi32APICI.CIMULTIVPUSTATUS();
					multiVPUSlaveStatus.ulSize = (uint)Marshal.SizeOf(multiVPUSlaveStatus);
					DemCI.CIGetMultiVPUSelectedSlave(this.AdapterInformation.GetDeviceName(demAdapterIndex_), (uint)slaveBit_, ref multiVPUSlaveStatus);
					// We need to use the values about the master adp since we're using the slave.
					status.ulMVPUState |= multiVPUSlaveStatus.ulMVPUState;
					status.ulMVPUMaxFBSize = multiVPUSlaveStatus.ulMVPUMaxFBSize;
					status.ulMVPUMaxVisFBSize = multiVPUSlaveStatus.ulMVPUMaxVisFBSize;
					status.ulMVPUMaxPipes = multiVPUSlaveStatus.ulMVPUMaxPipes;
				}
				multiVPUInfo_.State = (int)status.ulMVPUState;
				multiVPUInfo_.MaxFBSize = (int)status.ulMVPUMaxFBSize;
				multiVPUInfo_.MaxVisFBSize = (int)status.ulMVPUMaxVisFBSize;
				multiVPUInfo_.MaxPipes = (int)status.ulMVPUMaxPipes;

				if (0 == retVal)
				{
					Gdi32APICI.CIMULTIVPUCAPS multiVPUCaps = new Gdi32APICI.CIMULTIVPUCAPS();
					multiVPUCaps.cAdapterPath0 = "";
					multiVPUCaps.cAdapterPath1 = "";
					multiVPUCaps.cAdapterPath2 = "";
					multiVPUCaps.cAdapterPath3 = "";
					retVal = DemCI.CIGetMultiVPUCaps(this.AdapterInformation.GetDeviceName(demAdapterIndex_), ref multiVPUCaps);
					if (0 == retVal)
					{
						int[] possibleSlaves = null;
						int[] possibleMasters = null;
						int totalPossibleSlaves = this.GetPossibles(demAdapterIndex_, multiVPUCaps, out possibleSlaves, true);
						int totalPossibleMasters = this.GetPossibles(demAdapterIndex_, multiVPUCaps, out possibleMasters, false);
						// Slaves and masters are counted separately; either one being non-empty
						// marks multi-VPU as supported.
						if ((0 < totalPossibleSlaves) || (0 < totalPossibleMasters))
						{
							// Set these only if some master or slaves are present.
							multiVPUInfo_.Supported = true;
							// The arrays are sized to the filtered counts, so callers never see
							// the unused slots of the 4-entry work lists.
							multiVPUInfo_.PossibleSlaves = new int[totalPossibleSlaves];
							multiVPUInfo_.PossibleMasters = new int[totalPossibleMasters];
							multiVPUInfo_.DeviceIndex = (int)status.ulDongleDisplayIndex;

							for (int i = 0; i < totalPossibleSlaves; i ++)
							{
								multiVPUInfo_.PossibleSlaves[i] = possibleSlaves[i];
							}
							for (int i = 0; i < totalPossibleMasters; i ++)
							{
								multiVPUInfo_.PossibleMasters[i] = possibleMasters[i];
							}
							// Bit 262144 (0x40000) of the merged state is treated as "multi-VPU
							// currently on".
							if (0 < (status.ulMVPUState & 262144))
							{
								multiVPUInfo_.CurrentStatus = true;
								// ulCurrentSlaves bits 1, 2, 4 and 8 map to adapter paths 0 to 3.
								// The lowest set bit wins, so a value of 6 selects path 1.
								if (0 < (status.ulCurrentSlaves & 1))
								{
									multiVPUInfo_.CurrentSlaveIndex = GetMultiVPUDEMAdapterIndex(multiVPUCaps.cAdapterPath0);
								}
								else if (0 < (status.ulCurrentSlaves & 2)) 							
								{
									multiVPUInfo_.CurrentSlaveIndex = GetMultiVPUDEMAdapterIndex(multiVPUCaps.cAdapterPath1);
								}
								else if (0 < (status.ulCurrentSlaves & 4))
								{
									multiVPUInfo_.CurrentSlaveIndex = GetMultiVPUDEMAdapterIndex(multiVPUCaps.cAdapterPath2);
								}
								else if (0 < (status.ulCurrentSlaves & 8))
								{
									multiVPUInfo_.CurrentSlaveIndex = GetMultiVPUDEMAdapterIndex(multiVPUCaps.cAdapterPath3);
								}
								else
								{
									// This is weird, there is current State but no master - even though the MVPU is supported.
									multiVPUInfo_.Supported = false;
									multiVPUInfo_.DeviceIndex = -1;
								}
							}
							else
							{
								multiVPUInfo_.CurrentStatus = false;
								multiVPUInfo_.CurrentSlaveIndex = -1;
							}
							// This method never reports a default status of true.
							multiVPUInfo_.DefaultStatus = false;
						}
					}
				}
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
			return retVal;
		}


		/// <summary>
		/// 0601-NT-method. Sets MULTIVPU settings for clone|specialize modes.
		/// </summary>
		/// <param name="demAdapterIndex_">DEM Adapter Index</param>
		/// <param name="multiVPUInfo_">MultiVPU Info, output param.</param>
		/// <returns>0 for success and any other value for failure. 
		/// <br>One of the following values may be returned by the method.</br>
		/// <list type="">
		/// <item>
		/// <description>"0" : Operation succeeded.</description>
		/// </item>
		/// <item>
		/// <description>"1" : D3D call returned error.</description>
		/// </item>
		/// <item>
		/// <description>"5" : ODD version4 enbaled.</description>
		/// </item>
		/// </list>
		/// </returns>
		public int SetMultiVPUInfo(int demAdapterIndex_, ref MultiVPUInfoStruct multiVPUInfo_)
		{
			int retVal = 0;
			// Supported is cleared on the caller's struct no matter what the driver returns.
			multiVPUInfo_.Supported = false;
			try
			{
				uint ulDisableMask = 0;
				// When CurrentStatus is false, the mask stays 0 and is passed to the driver as is.
				if (multiVPUInfo_.CurrentStatus)
				{
					ulDisableMask = (UInt32)this.ConvertToDriverBit(demAdapterIndex_, multiVPUInfo_.CurrentSlaveIndex);
					if (0 == ulDisableMask)
					{
						retVal = 1;
					}
				}
				// A slave that resolves to no driver bit is not sent to the driver.
				if (0 == retVal)
				{
					Gdi32APICI.CIMULTIVPUSTATUS status = new Gdi32APICI.CIMULTIVPUSTATUS();
					status.ulSize = (uint)Marshal.SizeOf(status);
					retVal = DemCI.CISetMultiVPU(this.AdapterInformation.GetDeviceName(demAdapterIndex_), ulDisableMask, ref status);
				}
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
			return retVal;
		}

		/// <summary>
		/// Converts DEM Adapter index to 'bit', concept specific to driver.
		/// </summary>
		/// <param name="demAdapterIndex_">DEM adapter index to be converted.</param>
		/// <param name="slaveIndex_">Slave Index to be converted.</param>
		/// <returns>Returns non-0 for success and 0 for failure.</returns>
		private int ConvertToDriverBit(int demAdapterIndex_, int slaveIndex_)
		{
			int enableBit = 0;
			Gdi32APICI.CIMULTIVPUCAPS multiVPUCaps = new Gdi32APICI.CIMULTIVPUCAPS();
			multiVPUCaps.cAdapterPath0 = "";
			multiVPUCaps.cAdapterPath1 = "";
			multiVPUCaps.cAdapterPath2 = "";
			multiVPUCaps.cAdapterPath3 = "";
			int retVal = DemCI.CIGetMultiVPUCaps(this.AdapterInformation.GetDeviceName(demAdapterIndex_), ref multiVPUCaps);
			if (0 == retVal)
			{
				// Slot i of this list holds the DEM index for driver path i. Its driver bit is 1
				// << i, which GetMultiVPUEnableBit turns into the mask.
				int[] demAdapterIndexes = new int[multiVPUCaps.ulAdapterCount];
				for (uint i = 0; i < multiVPUCaps.ulAdapterCount; i ++)
				{
					switch (i)
					{
						case 0:
							demAdapterIndexes[0] = GetMultiVPUDEMAdapterIndex(multiVPUCaps.cAdapterPath0);
							break;
						case 1:
							demAdapterIndexes[1] = GetMultiVPUDEMAdapterIndex(multiVPUCaps.cAdapterPath1);
							break;
						case 2:
							demAdapterIndexes[2] = GetMultiVPUDEMAdapterIndex(multiVPUCaps.cAdapterPath2);
							break;
						case 3:
							demAdapterIndexes[3] = GetMultiVPUDEMAdapterIndex(multiVPUCaps.cAdapterPath3);
							break;
					}
				}
				enableBit = (int)GetMultiVPUEnableBit(demAdapterIndexes, slaveIndex_);
			}
			return enableBit;
		}

		/// <summary>
		/// Helper function to convert bits to ids, used by ULPS implementation.
		/// </summary>
		/// <param name="demAdapterIndex_">DEM Adapter index of the adapter being checked.</param>
		/// <param name="multiVPUCaps_">Multi VPU capabilities of the adapter being checked.</param>
		/// <param name="possiblesList_">[out parameter] DEM adapter index of the 'possible' adapters.</param>
		/// <param name="getSlaves_">If true only slaves should be returned, This method can be used to fetch the masters while this value is set to false</param>
		/// <returns>Number of bitter adapter in the system.</returns>
		private int GetPossibles(int demAdapterIndex_, Gdi32APICI.CIMULTIVPUCAPS multiVPUCaps_, out int[] possiblesList_, bool getSlaves_)
		{
			int possiblesCount = 0;
			// The driver reports at most four adapter paths, so four slots bound both branches
			// below.
			possiblesList_ = new int[4];
			int adapter = -1;
			bool isSamePhysicalAdapter=false;	
			// Slaves or masters come from the same caps, chosen by getSlaves_.
			uint possibles = multiVPUCaps_.ulPossibleMVPUSlaves;
            if (!getSlaves_)
            {
                possibles = multiVPUCaps_.ulPossibleMVPUMasters;
            }
			try
			{
				int bitEnabled = 0;
				for (int i = 1; i <= 32; i ++)
				{
					if ((possibles & i) == i)
					{
						bitEnabled ++;
					}
				}

				if (bitEnabled == 1)
				{
					// handle a single adapter differently. This happens when the master is configured as a Slave, and possibles are the slaves itself.
					adapter = this.GetAdapterIndex(possibles, 1, multiVPUCaps_.cAdapterPath0);
					if (-1 == adapter)
					{
						adapter = this.GetAdapterIndex(possibles, 2, multiVPUCaps_.cAdapterPath1);
					}
					if (-1 == adapter)
					{
						adapter = this.GetAdapterIndex(possibles, 4, multiVPUCaps_.cAdapterPath2);
					}
					if (-1 == adapter)
					{
						adapter = this.GetAdapterIndex(possibles, 8, multiVPUCaps_.cAdapterPath3);
					}
					if (-1 != adapter)
					{
						// This branch does not filter out the queried adapter or the same physical
						// adapter, so the single entry may be demAdapterIndex_ itself.
						possiblesList_[0] = adapter;
						possiblesCount = 1;
					}
				}
				else
				{
					// A slot is kept only if its path maps to a known adapter other than the
					// queried one, IsSamePhysicalAdapter returns 0, and the adapter is not
					// integrated.
					if (0 < (possibles & 1))
					{
						adapter = this.GetMultiVPUDEMAdapterIndex(multiVPUCaps_.cAdapterPath0);
						if ((-1 != adapter) && (demAdapterIndex_ != adapter))
						{
							// Reset before each call so that a result from an earlier slot cannot
							// carry over.
							isSamePhysicalAdapter=false;
                            if ((0==priretiaAdapterInfo.IsSamePhysicalAdapter(demAdapterIndex_, adapter, ref isSamePhysicalAdapter)) && !isSamePhysicalAdapter)
                            {
                                possiblesList_[possiblesCount] = adapter;
                                possiblesCount++;
                            }
						}
					}
					if (0 < (possibles & 2))
					{
						adapter = this.GetMultiVPUDEMAdapterIndex(multiVPUCaps_.cAdapterPath1);
						if ((-1 != adapter) && (demAdapterIndex_ != adapter))
						{
							isSamePhysicalAdapter=false;
                            if ((0==priretiaAdapterInfo.IsSamePhysicalAdapter(demAdapterIndex_, adapter, ref isSamePhysicalAdapter)) && !isSamePhysicalAdapter)
                            {
                                possiblesList_[possiblesCount] = adapter;
                                possiblesCount++;
                            }
						}
					}
					if (0 < (possibles & 4))
					{
						adapter = this.GetMultiVPUDEMAdapterIndex(multiVPUCaps_.cAdapterPath2);
						if ((-1 != adapter) && (demAdapterIndex_ != adapter))
						{
							isSamePhysicalAdapter=false;
                            if ((0==priretiaAdapterInfo.IsSamePhysicalAdapter(demAdapterIndex_, adapter, ref isSamePhysicalAdapter)) && !isSamePhysicalAdapter)
                            {
                                possiblesList_[possiblesCount] = adapter;
                                possiblesCount++;
                            }
						}
					}
					if (0 < (possibles & 8))
					{
						adapter = this.GetMultiVPUDEMAdapterIndex(multiVPUCaps_.cAdapterPath3);
						if ((-1 != adapter) && (demAdapterIndex_ != adapter))
						{
							isSamePhysicalAdapter=false;
                            if ((0==priretiaAdapterInfo.IsSamePhysicalAdapter(demAdapterIndex_, adapter, ref isSamePhysicalAdapter)) && !isSamePhysicalAdapter)
                            {
                                possiblesList_[possiblesCount] = adapter;
                                possiblesCount++;
                            }
						}
					}
				}

			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}

			return possiblesCount;
		}
		/// <summary>
		/// Function to convert the index bits and the bit+string to be added in the array possioble index.
		/// </summary>
		/// <param name="adapterIndexBits_">Adapters index.</param>
		/// <param name="nBit_">bit of a particualr adapter.</param>
		/// <param name="pathGuid_">path Guid of adapter.</param>
		/// <returns>Returns demInde of adapter identified by the args passed in.</returns>
		private int GetAdapterIndex(uint adapterIndexBits_, uint nBit_, string pathGuid_)
		{
			int adapter = -1;
			// Returns -1 both when the bit is not set and when the path matches no adapter.
			if (0 < (adapterIndexBits_ & nBit_))
			{ 
				adapter = this.GetMultiVPUDEMAdapterIndex(pathGuid_);
			}
			return adapter;
		}

		/// <summary>
		/// Function to convert the culculate the position and the bit of the adapter in the 
		/// array and return the bit.
		/// </summary>
		/// <param name="mvpuList_">DEM adapter indexes of the MultiVPU adapters.</param>
		/// <param name="slaveDEMAdapterIndex_">Slave adapter index.</param>
		/// <returns>Returns bit of the adapter given in the args.</returns>
		private uint GetMultiVPUEnableBit(int[] mvpuList_, int slaveDEMAdapterIndex_)
		{
			uint enableBit = 0;
			try
			{
				int position = -1;
				// The first matching position wins, so a duplicate index later in the list is
				// ignored.
				for (int i = 0; i < mvpuList_.Length; i ++)
				{
					if (mvpuList_[i] == slaveDEMAdapterIndex_)
					{
						position = i;
					}
					if (-1 != position)
					{
						break;
					}
				}
				// Positions 0 to 3 map to bits 1, 2, 4 and 8. For example, list [2, 5, 1] with
				// slave 5 gives position 1 and bit 2. Position 4 or higher, or no match, gives 0,
				// which callers treat as failure.
				if (-1 != position)
				{ 
					switch (position)
					{
						case 0:
							enableBit |= 1;
							break;
						case 1:
							enableBit |= 2;
							break;
						case 2:
							enableBit |= 4;
							break;
						case 3:
							enableBit |= 8;
							break;
					}
				}	
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
			return enableBit;
		}

		/// <summary>
		/// Function to convert the adapter index given by the driver to the adapter index 
		/// got from the iteration over all the adapters.
		/// </summary>
		/// <param name="guid_">given Adapter Id</param>
		/// <returns>Demadapter index.</returns>
		private int GetMultiVPUDEMAdapterIndex(string guid_)
		{
			int reqIndex = -1;
			try
			{
				// Case is ignored on both sides, and surrounding whitespace is trimmed at the
				// comparison.
				string nguid = guid_.ToLower();
				for(int i = 0; i < this.AdapterInformation.GetAdapterCount(); i ++)
				{
					string id  =this.AdapterInformation.GetDeviceIDPath(i).ToLower();
					//the id string is not in the same string as received in the buffer that we got from driver
					//or is it (D3DKMT)
					//the assumption is the part of the string id is KEY only not the HKE so truncating to only uptil SYSTEM information
					// for e.g. FROM : \??\PCI#VEN_1002&DEV_68F9&CC_0300#4&C715F03&0&0008#{5fc2b306-e455-11d2-b861-0080c8e96497} to 
					//FASSUMING : system#2&50b7c55&0&1_0#{5fc2b306-e455-11d2-b861-0080c8e96497}\0003
					//FACT      : system#1&1b79e196&3&1_0#{5fc2b306-e455-11d2-b861-0080c8e96497}\0003
					id=id.Substring(id.IndexOf("system"));
					if(nguid.Trim()==id.Trim())
					{
						// The first adapter whose path matches is returned; -1 means no adapter
						// matched.
						reqIndex=i;
						break;
					}
				}
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
			return reqIndex;
		}
	}
}
