/*
 * Gathers machine facts, checks OS capabilities and changes a few system settings through WMI, the
 * registry, user32 and DemShare. GetOSInfo runs four WMI readers in fixed order into the
 * _OSInfoData field and then hands it to the caller. The capability checks build a fresh DemShare
 * for each call. InitialAtiama combines the bitness check with a helper launch.
 */
using System;
using System.Management;
using Microsoft.Win32;
using System.Diagnostics;

using PRIRETIA.ACE.DEM.Foundation;

namespace PRIRETIA.ACE.DEM.OS
{
	/// <summary>
	/// The constructor is internal, so instances come only from inside this assembly.
	/// </summary>
	public class OSInfo_0602 : IDEMOSInfo_0602, IDEMI
	{
		#region Class Attribute(s)

		/// <summary>
		/// Filled by the private readers and kept across calls, so a property missing from a later
		/// query keeps its earlier value.
		/// </summary>
		private OSInfoDataStruct _OSInfoData = new OSInfoDataStruct();

		#endregion

		#region Constructor(s)
		internal	OSInfo_0602()
		{
		}

		#endregion

		#region IDEMOSInfo_0602 Members

        /// <summary>
        /// Returns 0 on success. Any reader failure surfaces as a new exception carrying only the
        /// original message.
        /// </summary>
        public int GetOSInfo(ref OSInfoDataStruct osInfoData_)
		{
			int retVal = 0;

			try
            {
                GetCPUInfo();
                GetOperatingSystemInfo();
                GetPageFileInfo();
                GetComputerInfo();

				osInfoData_ = _OSInfoData;
			}
			catch (Exception ex)
			{
				retVal = -1;
				throw new Exception(ex.Message);
			}
			
			return retVal;
		}

        /// <summary>
        /// Treats the user as restricted when creating or opening a subkey under HKLM Software, or
        /// writing to it, throws. On success, the value "restricteduser" is left set to "0" as a
        /// side effect.
        /// </summary>
        public bool IsRestrictedUser()
        {
            bool isRestrictedUser = false;

            try
            {
                using (RegistryKey winKey = Registry.LocalMachine.CreateSubKey("Software\\PRIRETIA Technologies"))
                {
                    winKey.SetValue("restricteduser", "0");
                }
            }
            catch (Exception)
            {
                isRestrictedUser = true;
            }

            return isRestrictedUser;
        }

        public bool RebootSystem()
        {
            bool doSucceed = true;
            string queryString = "SELECT * FROM Win32_OperatingSystem";

            try
            {
                // Privileges are enabled on the scope because the operating system's reboot method
                // needs the shutdown privilege.
                ManagementScope ms = new ManagementScope("\\\\LocalHost\\root\\cimv2");
                ms.Options.EnablePrivileges = true;
                ObjectQuery query = new ObjectQuery(queryString);
                ManagementObjectSearcher osSearcher = new ManagementObjectSearcher(ms, query);
                ManagementObjectCollection osCollection = osSearcher.Get();

                // Reboot is invoked on every Win32_OperatingSystem instance returned. The method's
                // return code is ignored, so true means only that no exception occurred.
                foreach (ManagementObject os in osCollection)
                {
                    os.InvokeMethod("reboot", null);
                }
            }
            catch (Exception ex)
            {
                doSucceed = false;
                throw new Exception(ex.Message);
            }

            return doSucceed;
        }

		/// <summary>
		/// Compares names with exact, case-sensitive equality over all services. Returns 0 and sets
		/// ServiceStartMode_ only when the service is found with a non-null StartMode; otherwise
		/// returns -1 and leaves the output unchanged.
		/// </summary>
		public int GetServiceStartMode(string serviceName_, ref string ServiceStartMode_)
		{
			int retVal = -1;

			try
			{
				ConnectionOptions co = new ConnectionOptions();
				ManagementScope ms = new ManagementScope("\\\\localhost",co);
				ObjectQuery query = new ObjectQuery("select * from Win32_Service");
				ManagementObjectSearcher mosr = new ManagementObjectSearcher(ms,query);
				ManagementObjectCollection moc = mosr.Get();
				foreach (ManagementObject mo in moc)
				{
					if ((mo["Name"] != null) 
						&& (mo["Name"].ToString() == serviceName_))
					{
						if (mo["StartMode"] == null)
						{
							break;
						}
						
						ServiceStartMode_ = mo["StartMode"].ToString();
						retVal = 0;
						break;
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
		/// Returns -1 when no service name matches. Otherwise it returns the numeric code from the
		/// WMI ChangeStartMode method, where 0 means success.
		/// </summary>
		public int ChangeServiceStartMode(string serviceName_, string ServiceStartMode_)
		{
			int retVal = -1;

            string[] argList;
			
			
			try
			{
				ConnectionOptions co = new ConnectionOptions();
				ManagementScope ms = new ManagementScope("\\\\localhost",co);
				ObjectQuery query = new ObjectQuery("select * from Win32_Service");
				ManagementObjectSearcher mosr = new ManagementObjectSearcher(ms,query);
				ManagementObjectCollection moc = mosr.Get();
				foreach (ManagementObject mo in moc)
				{
					if ((mo["Name"] != null) 
						&& (mo["Name"].ToString() == serviceName_))
					{
                        string[] argChgList = { " " };
                        argList = argChgList;
						// The placeholder element is overwritten, so the only argument passed is
						// the requested start mode.
						argList[0] = ServiceStartMode_;
						
						object result = mo.InvokeMethod("ChangeStartMode", argList);
						retVal = Convert.ToInt32(result);
						break;
					}
				}
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
			
			return retVal;
		}

		public void GetWMISupport(ref bool isWMISupport_)
		{
			DemShare dShare = new DemShare();

            isWMISupport_ = dShare.GetOSWMISupport();
			
		}
		
		/// <summary>
		/// True for W2K and for OTHEROS, because -1 also ranks below XP.
		/// </summary>
		public bool IsOSTypeBelowXP()
		{
			DemShare dShare = new DemShare();
			if ((int)OSTypeCodeConst.XP <= dShare.GetOSType())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// True only for LH, since it is the highest code; OTHEROS gives false.
		/// </summary>
		public bool IsOSTypeLHOrAbove()
		{
			DemShare dShare = new DemShare();
			if ((int)OSTypeCodeConst.LH > dShare.GetOSType())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// True only for a 64-bit OS running a 32-bit process. Below XP, both values stay BIT32, so
		/// the answer is false.
		/// </summary>
		public bool IsOS64AndACE32()
        {
	        bool isOS64ACE32 = false;
	        DemShare dShare = new DemShare();
	        int OsType = 0;
	        int binaryType = 0;

	        dShare.GetOsAndBinaryType(ref OsType, ref binaryType);

	        if ((int)BitConst.BIT64 == OsType && (int)BitConst.BIT32 == binaryType)
	        {
		        isOS64ACE32 = true;
	        }

	        return isOS64ACE32;

        }

		
        public bool IsRemoteSession()
		{
	        bool isRemoteSession = false;

	        try
	        {
                // A positive value for SM_REMOTESESSION means a remote desktop session; any
                // exception is treated as local.
                if (User32API.GetSystemMetrics(User32API.SM_REMOTESESSION) > 0)
		        {
			        isRemoteSession = true;
		        }
	        }
	        catch
	        {
		        isRemoteSession = false;
	        }

	        return isRemoteSession;
        }

		/// <summary>
		/// Runs only for a 32-bit process on a 64-bit OS and only when thunk64.exe is in the
		/// current directory. The helper is started with argument "i " and waited on for up to 1000
		/// ms. Close then releases the handle without stopping the helper.
		/// </summary>
		public void InitialAtiama()
		{
            if(IsOS64AndACE32())
            {
                DemShare dShare = new DemShare();
                if(dShare.CheckIfFileExistInCurrentDir("thunk64.exe"))
	            {
		            Process process = new Process();
		            process.EnableRaisingEvents = false;
				    process.StartInfo.FileName = "thunk64.exe";
				    process.StartInfo.Arguments = "i ";
		            process.Start();
				    process.WaitForExit(1000);
				    process.Close();
	            }
            }
		}
        #endregion
		
		#region Private Method(s)

		/// <summary>
		/// With several processors, the clock speed of the last one returned is kept.
		/// </summary>
		private void GetCPUInfo()
        {
            try
            {
                ConnectionOptions co = new ConnectionOptions();
                ManagementScope ms = new ManagementScope("\\\\localhost", co);
                ObjectQuery query = new ObjectQuery("select CurrentClockSpeed from Win32_Processor");
                ManagementObjectSearcher mosr = new ManagementObjectSearcher(ms, query);
                ManagementObjectCollection moc = mosr.Get();
                foreach (ManagementObject mo in moc)
                {
                    if (mo["CurrentClockSpeed"] != null)
                    {
                        _OSInfoData.CPUSpeed = Convert.ToInt32(mo["CurrentClockSpeed"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

		/// <summary>
		/// Values from the last returned instance are stored. WindowsType is parsed as Int16, so an
		/// out-of-range value throws.
		/// </summary>
		private void GetOperatingSystemInfo()
        {
            try
            {
                ConnectionOptions co = new ConnectionOptions();
                ManagementScope ms = new ManagementScope("\\\\localhost", co);
                ObjectQuery query = new ObjectQuery("select OSType,Version,TotalVisibleMemorySize,TotalVirtualMemorySize from Win32_OperatingSystem");
                ManagementObjectSearcher mosr = new ManagementObjectSearcher(ms, query);
                ManagementObjectCollection moc = mosr.Get();
                foreach (ManagementObject mo in moc)
                {
                    if (mo["OSType"] != null)
                    {
                        _OSInfoData.WindowsType = Convert.ToInt16(mo["OSType"].ToString());
                    }

                    if (mo["TotalVisibleMemorySize"] != null)
                    {
                        _OSInfoData.PhysicalMemory = Convert.ToInt64(mo["TotalVisibleMemorySize"].ToString());
                    }

                    if (mo["TotalVirtualMemorySize"] != null)
                    {
                        _OSInfoData.VirtualMemory = Convert.ToInt64(mo["TotalVirtualMemorySize"].ToString());
                    }

                    if (mo["Version"] != null)
                    {
                        _OSInfoData.WindowsVersion = mo["Version"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

		/// <summary>
		/// With several page files, only the last FileSize is stored, not a total. With none, the
		/// earlier value stays.
		/// </summary>
		private void GetPageFileInfo()
        {
            try
            {
                ConnectionOptions co = new ConnectionOptions();
                ManagementScope ms = new ManagementScope("\\\\localhost", co);
                ObjectQuery query = new ObjectQuery("select FileSize from Win32_PageFile");
                ManagementObjectSearcher mosr = new ManagementObjectSearcher(ms, query);
                ManagementObjectCollection moc = mosr.Get();
                foreach (ManagementObject mo in moc)
                {
                    if (mo["FileSize"] != null)
                    {
                        _OSInfoData.PageFileSize = Convert.ToInt64(mo["FileSize"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

		/// <summary>
		/// Stores the Name of the last Win32_ComputerSystem instance returned.
		/// </summary>
		private void GetComputerInfo()
        {
            try
            {
                ConnectionOptions co = new ConnectionOptions();
                ManagementScope ms = new ManagementScope("\\\\localhost", co);
                ObjectQuery query = new ObjectQuery("select Name from Win32_ComputerSystem");
                ManagementObjectSearcher mosr = new ManagementObjectSearcher(ms, query);
                ManagementObjectCollection moc = mosr.Get();
                foreach (ManagementObject mo in moc)
                {
                    if (mo["Name"] != null)
                    {
                        _OSInfoData.ComputerName = mo["Name"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

		#endregion
	}

}
