using System;
using PRIRETIA.ACE.DEM.Foundation;
using static PRIRETIA.ACE.DEM.Graphics.Gdi32API;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// DEM DriverSettings_0601 Class
    /// </summary>
    public class DriverSettings_0601 : DemBase, IDEMDriverSettings_0601
    {
        /// <summary>
        /// Constructor for DriverSettings_0601.
        /// </summary>
        /// <param name="demDITemp_">IDEM DriverDI</param>
        /// <param name="demCITemp_">IDEM DriverCI</param>
        /// <param name="adapterInformation_">Adapter information</param>
        public DriverSettings_0601
        (
            DemDriverDI demDITemp_, DemDriverCI demCITemp_, OSAdapterInfo adapterInformation_
        ) : base(demDITemp_, demCITemp_, adapterInformation_)
        {
        }

        #region IDEMDriverSettings_0601 Members

        /// <summary>
        /// These APIs gets all desktop 3d settings of DAL.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="aspectInfo_">Returned info about the driver properties</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Get(int demAdapterIndex_, AspectSetting[] aspectInfo_)
        { 
            // Overloads without a driver path option use option 1.
            return Get(demAdapterIndex_, 1, aspectInfo_);
        }
        /// <summary>
        /// These APIs gets all desktop 3d settings of DAL.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="driverPathOption_">The location of the driver to act on</param>
        /// <param name="aspectInfo_">Returned info about the driver properties</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Get(int demAdapterIndex_, int driverPathOption_, AspectSetting[] aspectInfo_)
        {
            int ret_ = DEM_OK;

            // driverpath 
            if ((driverPathOption_ < 0) ||
                (driverPathOption_ > 50))

            {
                return DEM_ERR_INVALID_PARAM;
            }

            try
            {
                ret_ = Get3D(demAdapterIndex_, driverPathOption_, aspectInfo_);
            }
            catch (System.Exception ex)
            {
                // Any exception is rethrown as a plain System.Exception carrying only the original
                // message. The same pattern is used throughout this class.
                throw new System.Exception(ex.Message);
            }

            return ret_;
        }
        /// <summary>
        /// These APIs sets all desktop 3d settings of DAL.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="aspectInfo_">Aspect info for the driver properties</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Set(int demAdapterIndex_, AspectSetting[] aspectInfo_)
        {
            return Set(demAdapterIndex_, 1, aspectInfo_);
        }
        /// <summary>
        /// These APIs sets all desktop 3d settings of DAL.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="driverPathOption_">The location of the driver to act on</param>
        /// <param name="aspectInfo_">Aspect info for the driver properties</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Set(int demAdapterIndex_, int driverPathOption_, AspectSetting[] aspectInfo_)
        {
            int ret_ = DEM_OK;

            // driverpath 
            if ((driverPathOption_ < 0) ||
                (driverPathOption_ > 0xFFFF))

            {
                return DEM_ERR_INVALID_PARAM;
            }

            try
            {
                ret_ = Set3D(demAdapterIndex_, driverPathOption_, aspectInfo_);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return ret_;
        }
        /// <summary>
        /// This APIs gets any desktop 3d settings of CI.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="keyName_">The name of the DAL key (AI, Catalyst AI or any private keyname)</param>
        /// <param name="keyValue_">The returned value of the key</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Get(int demAdapterIndex_, string keyName_, ref int keyValue_)
        {
            return Get(demAdapterIndex_, 1, keyName_, ref keyValue_);
        }
        /// <summary>
        /// This APIs gets any desktop 3d settings of CI.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="driverPathOption_">The location of the driver to act on</param>
        /// <param name="keyName_">The name of the DAL key (AI, Catalyst AI or any private keyname)</param>
        /// <param name="keyValue_">The returned value of the key</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Get(int demAdapterIndex_, int driverPathOption_, string keyName_, ref int keyValue_)
        {
            // Overloads without a subkey use DemConst.SUB_KEY_NAME_GLOBAL.
            return Get(demAdapterIndex_, driverPathOption_, DemConst.SUB_KEY_NAME_GLOBAL, keyName_, ref keyValue_);
        }
        /// <summary>
        /// This APIs gets any desktop 3d settings of CI.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="subKey_">The name of the subkey of the driver to update.</param>
        /// <param name="keyName_">The name of the DAL key (AI, Catalyst AI or any private keyname)</param>
        /// <param name="keyValue_">The returned value of the key</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Get(int demAdapterIndex_, string subKey_, string keyName_, ref int keyValue_)
        {
            return Get(demAdapterIndex_, 1, subKey_, keyName_, ref keyValue_);
        }
        /// <summary>
        /// This APIs gets any desktop 3d settings of CI.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="driverPathOption_">The location of the driver to act on</param>
        /// <param name="subKey_">The name of the subkey of the driver to update.</param>
        /// <param name="keyName_">The name of the DAL key (AI, Catalyst AI or any private keyname)</param>
        /// <param name="keyValue_">The returned value of the key</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Get(int demAdapterIndex_, int driverPathOption_, string subKey_, string keyName_, ref int keyValue_)
        {
            int ret_ = DEM_OK;

            // driverpath 
            if ((driverPathOption_ < 0) ||
                (driverPathOption_ > 50))

            {
                return DEM_ERR_INVALID_PARAM;
            }

            try
            {
                // Reads the setting as a DWORD. The status comes from CIGetRegistryDWordValue.
                ret_ = DemCI.CIGetRegistryDWordValue(AdapterInformation.GetDeviceName(demAdapterIndex_), driverPathOption_, subKey_, keyName_, ref keyValue_);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return ret_;
        }
        /// <summary>
        /// This APIs sets any desktop 3d settings of CI.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="keyName_">The name of the DAL key (AI, Catalyst AI or any private keyname)</param>
        /// <param name="keyValue_">The value to set</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Set(int demAdapterIndex_, string keyName_, int keyValue_)
        {
            return Set(demAdapterIndex_, 1, keyName_, keyValue_);
        }
        /// <summary>
        /// This APIs sets any desktop 3d settings of CI.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="driverPathOption_">The location of the driver to act on</param>
        /// <param name="keyName_">The name of the DAL key (AI, Catalyst AI or any private keyname)</param>
        /// <param name="keyValue_">The value to set</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Set(int demAdapterIndex_, int driverPathOption_, string keyName_, int keyValue_)
        {
            return Set(demAdapterIndex_, driverPathOption_, DemConst.SUB_KEY_NAME_GLOBAL, keyName_, keyValue_);
        }
        /// <summary>
        /// This APIs sets any desktop 3d settings of CI.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="subKey_">The name of the subkey of the driver to update.</param>
        /// <param name="keyName_">The name of the DAL key (AI, Catalyst AI or any private keyname)</param>
        /// <param name="keyValue_">The value to set</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Set(int demAdapterIndex_, string subKey_, string keyName_, int keyValue_)
        {
            return Set(demAdapterIndex_, 1, subKey_, keyName_, keyValue_);
        }
        /// <summary>
        /// This APIs sets any desktop 3d settings of CI.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="driverPathOption_">The location of the driver to act on</param>
        /// <param name="subKey_">The name of the subkey of the driver to update.</param>
        /// <param name="keyName_">The name of the DAL key (AI, Catalyst AI or any private keyname)</param>
        /// <param name="keyValue_">The value to set</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Set(int demAdapterIndex_, int driverPathOption_, string subKey_, string keyName_, int keyValue_)
        {
            int ret_ = DEM_OK;

            // driverpath 
            if ((driverPathOption_ < 0) ||
                (driverPathOption_ > 0xFFFF))

            {
                return DEM_ERR_INVALID_PARAM;
            }

            try
            {
                // Writes the setting as a DWORD. The status comes from CISetRegistryDWordValue.
                ret_ = DemCI.CISetRegistryDWordValue(AdapterInformation.GetDeviceName(demAdapterIndex_), driverPathOption_, subKey_, keyName_, keyValue_);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return ret_;
        }
        /// <summary>
        /// This APIs gets any desktop 3d settings of CI.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="keyName_">The name of the DAL key (AI, Catalyst AI or any private keyname)</param>
        /// <param name="keyValue_">The returned value of the key</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Get(int demAdapterIndex_, string keyName_, ref string keyValue_)
        {
            return Get(demAdapterIndex_, 1, keyName_, ref keyValue_);
        }
        /// <summary>
        /// This APIs gets any desktop 3d settings of CI.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="driverPathOption_">The location of the driver to act on</param>
        /// <param name="keyName_">The name of the DAL key (AI, Catalyst AI or any private keyname)</param>
        /// <param name="keyValue_">The returned value of the key</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Get(int demAdapterIndex_, int driverPathOption_, string keyName_, ref string keyValue_)
        {
            return Get(demAdapterIndex_, driverPathOption_, DemConst.SUB_KEY_NAME_GLOBAL, keyName_, ref keyValue_);
        }
        /// <summary>
        /// This APIs gets any desktop 3d settings of CI.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="subKey_">The name of the subkey of the driver to update.</param>
        /// <param name="keyName_">The name of the DAL key (AI, Catalyst AI or any private keyname)</param>
        /// <param name="keyValue_">The returned value of the key</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Get(int demAdapterIndex_, string subKey_, string keyName_, ref string keyValue_)
        {
            return Get(demAdapterIndex_, 1, subKey_, keyName_, ref keyValue_);
        }
        /// <summary>
        /// This APIs gets any desktop 3d settings of CI.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="driverPathOption_">The location of the driver to act on</param>
        /// <param name="subKey_">The name of the subkey of the driver to update.</param>
        /// <param name="keyName_">The name of the DAL key (AI, Catalyst AI or any private keyname)</param>
        /// <param name="keyValue_">The returned value of the key</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Get(int demAdapterIndex_, int driverPathOption_, string subKey_, string keyName_, ref string keyValue_)
        {
            int ret_ = DEM_OK;

            // driverpath 
            if ((driverPathOption_ < 0) ||
                (driverPathOption_ > 50))

            {
                return DEM_ERR_INVALID_PARAM;
            }

            try
            {
                // Any value the caller passed in is discarded. The buffer is pre-filled with
                // MAX_REGKEYVALUESIZE CHARZERO characters so it is non-null and sized for the
                // read.
                keyValue_ = new string(DemConst.CHARZERO, DemConst.MAX_REGKEYVALUESIZE);
                // The status comes from GetOne3D, which is GDI_OK on every path that does not
                // throw.
                ret_ = GetOne3D(demAdapterIndex_, driverPathOption_, subKey_, keyName_, ref keyValue_);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return ret_;
        }
        /// <summary>
        /// This APIs sets any desktop 3d settings of CI.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="keyName_">The name of the DAL key (AI, Catalyst AI or any private keyname)</param>
        /// <param name="keyValue_">The value to set</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Set(int demAdapterIndex_, string keyName_, string keyValue_)
        {
            return Set(demAdapterIndex_, 1, keyName_, keyValue_);
        }
        /// <summary>
        /// This APIs sets any desktop 3d settings of CI.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="driverPathOption_">The location of the driver to act on</param>
        /// <param name="keyName_">The name of the DAL key (AI, Catalyst AI or any private keyname)</param>
        /// <param name="keyValue_">The value to set</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Set(int demAdapterIndex_, int driverPathOption_, string keyName_, string keyValue_)
        {
            return Set(demAdapterIndex_, driverPathOption_, DemConst.SUB_KEY_NAME_GLOBAL, keyName_, keyValue_);
        }
        /// <summary>
        /// This APIs sets any desktop 3d settings of CI.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="subKey_">The name of the subkey of the driver to update.</param>
        /// <param name="keyName_">The name of the DAL key (AI, Catalyst AI or any private keyname)</param>
        /// <param name="keyValue_">The value to set</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Set(int demAdapterIndex_, string subKey_, string keyName_, string keyValue_)
        {
            return Set(demAdapterIndex_, 1, subKey_, keyName_, keyValue_);
        }
        /// <summary>
        /// This APIs sets any desktop 3d settings of CI.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <param name="driverPathOption_">The location of the driver to act on</param>
        /// <param name="subKey_">The name of the subkey of the driver to update.</param>
        /// <param name="keyName_">The name of the DAL key (AI, Catalyst AI or any private keyname)</param>
        /// <param name="keyValue_">The value to set</param>
        /// <returns>An error code. 0 = success.</returns>
        public int Set(int demAdapterIndex_, int driverPathOption_, string subKey_, string keyName_, string keyValue_)
        {
            int ret_ = DEM_OK;

            // driverpath 
            if ((driverPathOption_ < 0) ||
                (driverPathOption_ > 0xFFFF))

            {
                return DEM_ERR_INVALID_PARAM;
            }

            try
            {
                // The status comes from SetOne3D, which is GDI_OK on every path that does not
                // throw.
                ret_ = SetOne3D(demAdapterIndex_, driverPathOption_, subKey_, keyName_, keyValue_);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return ret_;
        }

        /// <summary>
        /// This APIs clears the save list from the DAL.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        public void FlushDALKey(int demAdapterIndex_)
        {
            // Flush will return 0 as long as we have registry values to flush in the buffer
            try
            {
                Gdi32APIDI.SAVEDATA giSaveData = new Gdi32APIDI.SAVEDATA();
                // Each successful call hands back one pending saved record, and the loop stops at
                // the first call that does not return DEM_OK. Every record that fits is written to
                // the registry before the next one is requested.
                while (DemDI.DIAdapterFlushSaveData(AdapterInformation.GetDeviceName(demAdapterIndex_), ref giSaveData) == DemConst.DEM_OK)
                {
                    int realsizeByte = (int)giSaveData.ulReturnSize;
                    // ulReturnSize counts bytes and each ulBuffer element carries four of them.
                    // For example, 10 bytes gives 2 whole elements (8 bytes) and a remainder of 2.
                    int realsizeDword = (int)giSaveData.ulReturnSize / 4;
                    byte[] binaryBuffer = new byte[realsizeByte];
                    int i = 0;

                    // A record larger than ulBuffer (counting a partly used last element) is not
                    // written, and the loop goes on to the next record.
                    if ((realsizeByte + 3) / 4 <= giSaveData.ulBuffer.Length)
                    {
                        // Convert ulong to byte using BitConverter
                        for (i = 0; i < realsizeDword; i++)
                        {
                            // Only the first four bytes that BitConverter returns for each element
                            // are copied, so element i fills binaryBuffer[4*i] to [4*i+3].
                            byte[] tempByteArray = BitConverter.GetBytes(giSaveData.ulBuffer[i]);
                            Array.Copy(tempByteArray, 0, binaryBuffer, 4 * i, 4);
                        }

                        // take care all the rest
                        if ((realsizeByte % 4) >= 1)
                            binaryBuffer[i * 4] = (byte)giSaveData.ulBuffer[i];

                        if ((realsizeByte % 4) >= 2)
                            binaryBuffer[i * 4 + 1] = (byte)(giSaveData.ulBuffer[i] >> 8);

                        if ((realsizeByte % 4) >= 3)
                            binaryBuffer[i * 4 + 2] = (byte)(giSaveData.ulBuffer[i] >> 16);

                        // Every flushed record is written as REG_BINARY under the global subkey
                        // with driver path option 0, named by cStrName and sized to exactly
                        // ulReturnSize bytes.
                        DemCI.CISetRegistryBinaryValue(AdapterInformation.GetDeviceName(demAdapterIndex_), 0,
                            DemConst.SUB_KEY_NAME_GLOBAL, giSaveData.cStrName, DemConst.REG_BINARY, binaryBuffer, realsizeByte);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
        }
        /// <summary>
        /// This APIs restores the default registry settings of DAL.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter (Display Device) idenitifier.</param>
        /// <returns>An error code. 0 = success.</returns>
        public int RestoreACEDefaults(int demAdapterIndex_)
        {
            int ret = DemConst.DEM_OK;

            try
            {
                ret = DemCI.CIRestoreACEDefault(AdapterInformation.GetDeviceName(demAdapterIndex_));
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            // Pending saved data is flushed into the registry only after the defaults were
            // restored successfully. On failure, the error code is returned without flushing.
            if (ret == DemConst.DEM_OK)
                FlushDALKey(demAdapterIndex_);

            return ret;
        }

        #endregion

        #region IDEMDriverSettings_0601 Internals

        /// <summary>
        /// Walks every aspect, feature and property of aspectInfo_ and writes each WriteRead value
        /// as a string under its own subkey.
        /// </summary>
        internal int Set3D(int demAdapterIndex_, int driverPathOption_, AspectSetting[] aspectInfo_)
        {
            int aspectSize = 0;
            int featureSize = 0;
            int propertySize = 0;
            try
            {
                aspectSize = GetNoOfAspects(aspectInfo_);
                for (int aspectIndex = 0; aspectIndex < aspectSize; ++aspectIndex)
                {
                    featureSize = GetNoOfFeatures(aspectIndex, aspectInfo_);
                    for (int featureIndex = 0; featureIndex < featureSize; ++featureIndex)
                    {
                        propertySize = GetNoOfProperties(aspectIndex, featureIndex, aspectInfo_);
                        for (int propertyIndex = 0; propertyIndex < propertySize; ++propertyIndex)
                        {
                            string keyName, subKeyName, keyValue;
                            // Only properties with a WriteRead name are written. ReadOnly entries
                            // are never written here.
                            if ((null != aspectInfo_[aspectIndex].FeatureList[featureIndex].PropertyList) && 
                                null != aspectInfo_[aspectIndex].FeatureList[featureIndex].PropertyList[propertyIndex].WriteRead.PropertyName)
                            {
                                keyName = aspectInfo_[aspectIndex].FeatureList[featureIndex].PropertyList[propertyIndex].WriteRead.PropertyName;
                                subKeyName = aspectInfo_[aspectIndex].FeatureList[featureIndex].PropertyList[propertyIndex].WriteRead.SubKeyName;
                                // A null value is written as DemConst.WHITESPACE, because SetOne3D
                                // cannot take null.
                                keyValue = (null != aspectInfo_[aspectIndex].FeatureList[featureIndex].PropertyList[propertyIndex].WriteRead.PropertyValue) ?
                                    aspectInfo_[aspectIndex].FeatureList[featureIndex].PropertyList[propertyIndex].WriteRead.PropertyValue : DemConst.WHITESPACE;
                                SetOne3D(demAdapterIndex_, driverPathOption_, subKeyName, keyName, keyValue);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            // Always DEM_OK unless an exception is thrown. The per-property results of SetOne3D
            // are not checked.
            return DemConst.DEM_OK;
        }
        /// <summary>
        /// Walks every aspect, feature and property of aspectInfo_, reads each named value, and
        /// stores it back into the caller's array.
        /// </summary>
        private int Get3D(int demAdapterIndex_, int driverPathOption_, AspectSetting[] aspectInfo_)
        {
            int aspectSize = 0;
            int featureSize = 0;
            int propertySize = 0;
            string keyName = DemConst.WHITESPACE;
            string subKeyName = DemConst.WHITESPACE;
            // This initial value is never read, because keyValue is replaced before each GetOne3D
            // call.
            string keyValue = "          ";
            int readOnlyOrWriteRead = -1;
            try
            {
                aspectSize = GetNoOfAspects(aspectInfo_);
                for (int aspectIndex = 0; aspectIndex < aspectSize; ++aspectIndex)
                {
                    featureSize = GetNoOfFeatures(aspectIndex, aspectInfo_);
                    for (int featureIndex = 0; featureIndex < featureSize; ++featureIndex)
                    {
                        propertySize = GetNoOfProperties(aspectIndex, featureIndex, aspectInfo_);
                        for (int propertyIndex = 0; propertyIndex < propertySize; ++propertyIndex)
                        {
                            // Reset for every property, so a property with neither name set is
                            // skipped rather than reusing the previous key.
                            readOnlyOrWriteRead = -1;
                            // ReadOnly takes precedence over WriteRead. When both names are set,
                            // only the ReadOnly value is read, and the result goes back into the
                            // same half the name came from.
                            if (null != aspectInfo_[aspectIndex].FeatureList[featureIndex].PropertyList)
                            {
                                if (null != aspectInfo_[aspectIndex].FeatureList[featureIndex].PropertyList[propertyIndex].ReadOnly.PropertyName)
                                {
                                    keyName = aspectInfo_[aspectIndex].FeatureList[featureIndex].PropertyList[propertyIndex].ReadOnly.PropertyName;
                                    subKeyName = aspectInfo_[aspectIndex].FeatureList[featureIndex].PropertyList[propertyIndex].ReadOnly.SubKeyName;
                                    // A fresh buffer is allocated for each property, because the
                                    // value stored in the previous property must not be
                                    // overwritten by the next read.
                                    keyValue = new string(DemConst.CHARZERO, DemConst.MAX_REGKEYVALUESIZE);
                                    readOnlyOrWriteRead = 0;
                                }
                                else if (null != aspectInfo_[aspectIndex].FeatureList[featureIndex].PropertyList[propertyIndex].WriteRead.PropertyName)
                                {
                                    keyName = aspectInfo_[aspectIndex].FeatureList[featureIndex].PropertyList[propertyIndex].WriteRead.PropertyName;
                                    subKeyName = aspectInfo_[aspectIndex].FeatureList[featureIndex].PropertyList[propertyIndex].WriteRead.SubKeyName;
                                    keyValue = new string(DemConst.CHARZERO, DemConst.MAX_REGKEYVALUESIZE);
                                    readOnlyOrWriteRead = 1;
                                }
                                if ( -1 != readOnlyOrWriteRead)
                                {
                                    GetOne3D(demAdapterIndex_, driverPathOption_, subKeyName, keyName, ref keyValue);
                                }
                                if (0 == readOnlyOrWriteRead)
                                {
                                    aspectInfo_[aspectIndex].FeatureList[featureIndex].PropertyList[propertyIndex].ReadOnly.PropertyValue = keyValue;
                                }
                                else if (1 == readOnlyOrWriteRead)
                                {
                                    aspectInfo_[aspectIndex].FeatureList[featureIndex].PropertyList[propertyIndex].WriteRead.PropertyValue = keyValue;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            // Always DEM_OK unless an exception is thrown. Individual read results are not
            // reported, and the values come back through the caller's aspectInfo_ array.
            return DemConst.DEM_OK;
        }

        private int SetOne3D(int demAdapterIndex_, int driverPathOption_, string subKey_, string propertyName_, string propertyValue_)
        {
            // This runs outside the try, so propertyValue_ must be non-null. Set3D substitutes
            // DemConst.WHITESPACE for a null value for this reason.
            AddedSlashZeroToString(ref propertyValue_);
            try
            {
                // The return value of CISetRegistryStringValue is not examined, and this method
                // returns GDI_OK whenever no exception is thrown.
                DemCI.CISetRegistryStringValue(AdapterInformation.GetDeviceName(demAdapterIndex_), driverPathOption_, subKey_, propertyName_, propertyValue_);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            return GdiDefines.GDI_OK;
        }
        private int GetOne3D(int demAdapterIndex_, int driverPathOption_, string subKey_, string propertyName_, ref string propertyValue_)
        {
            // A null name or a null buffer reads nothing and reports DEM_OK, leaving
            // propertyValue_ as it was.
            if( null == propertyName_ || null == propertyValue_ )
            {
                return DemConst.DEM_OK;
            }
            try
            {
                // The buffer passed in must already be sized for the value. The callers pre-fill
                // it with MAX_REGKEYVALUESIZE CHARZERO characters. The read's own return value is
                // not examined.
                DemCI.CIGetRegistryStringValue(AdapterInformation.GetDeviceName(demAdapterIndex_), driverPathOption_, subKey_, propertyName_, ref propertyValue_);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            return GdiDefines.GDI_OK;
        }

        /// <summary>
        /// A null array counts as zero aspects, so the callers' loops simply do nothing.
        /// </summary>
        private int GetNoOfAspects(AspectSetting[] aspectInfo_)
        {
            int sizeOfArray = 0;
            try
            {
                if (null != aspectInfo_)
                {
                    // Length along the dimension DemConst.INDEX_FIRST.
                    sizeOfArray = aspectInfo_.GetLength(DemConst.INDEX_FIRST);
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            return sizeOfArray;
        }
        private int GetNoOfFeatures(int aspectIndex_, AspectSetting[] aspectInfo_)
        {
            int sizeOfArray = 0;
            try
            {
                // A null FeatureList counts as zero features, and that aspect is skipped.
                if (null != aspectInfo_ && null != aspectInfo_[aspectIndex_].FeatureList)
                {
                    sizeOfArray = aspectInfo_[aspectIndex_].FeatureList.GetLength(DemConst.INDEX_FIRST);
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            return sizeOfArray;
        }
        private int GetNoOfProperties(int aspectIndex_, int featureIndex_, AspectSetting[] aspectInfo_)
        {
            int sizeOfArray = 0;
            try
            {
                // A null PropertyList at any level counts as zero properties, and that feature is
                // skipped.
                if (null != aspectInfo_ && null != aspectInfo_[aspectIndex_].FeatureList &&
                    null != aspectInfo_[aspectIndex_].FeatureList[featureIndex_].PropertyList)
                {
                    sizeOfArray = aspectInfo_[aspectIndex_].FeatureList[featureIndex_].PropertyList.GetLength(DemConst.INDEX_FIRST);
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            return sizeOfArray;
        }
        /// <summary>
        /// Puts a DemConst.CHARZERO after every character, doubling the length. For example, "AB"
        /// becomes 'A', CHARZERO, 'B', CHARZERO (4 chars), and an empty string stays empty.
        /// registryValue must not be null.
        /// </summary>
        private void AddedSlashZeroToString(ref string registryValue)
        {
            int lengthOfRegistryValue = registryValue.Length * 2;
            char[] newRegistryValue = new char[lengthOfRegistryValue];
            int index = 0;
            for (int i = 0; i < (lengthOfRegistryValue / 2); ++i)
            {
                newRegistryValue[index] = registryValue[i];
                ++index;
                newRegistryValue[index] = DemConst.CHARZERO;
                ++index;
            }
            registryValue = new string(newRegistryValue);
        }
        #endregion
    }
}
