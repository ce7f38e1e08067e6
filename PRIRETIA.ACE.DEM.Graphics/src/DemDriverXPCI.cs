/*
 * Controls a graphics display driver through GDI escape calls. Each method opens a device context
 * for the named display with CreateHDC and fills a CWDDECMD header, alone or followed by a
 * payload, with its marshalled size and an escape code. It sends the command with ExtEscape under
 * PRIRETIA_ESCAPE_ID, then deletes the context and returns the ExtEscape result, or -1 when no
 * context could be made. Query methods let the driver write straight into the caller's ref
 * structure. Registry string and DWORD access is built on the two binary registry methods, which
 * pass data through an unmanaged buffer that each instance allocates in its constructor and frees
 * in its finalizer.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Overrides DemDriverCI operations. Each call opens and deletes its own device context, so no
    /// context is kept between calls.
    /// </summary>
    internal sealed class DemDriverXPCI : DemDriverCI
    {
        /// <summary>
        /// Type code that CIGetRegistryStringValue passes to CIGetRegistryBinaryValue. The string
        /// setter passes Gdi32APICI.CI_REGISTRY_STRING_TYPE instead.
        /// </summary>
        private const int RegistryBinaryType = 3;

        /// <summary>
        /// Each of the three unmanaged blocks is MaxBufferSize bytes long and lives as long as the
        /// instance.
        /// </summary>
        private IntPtr _registryNameGlobal;
        /// <summary>
        /// Data buffer that both binary registry methods hand to the driver as pData. The length
        /// checks in those methods keep the data sent or requested at no more than half of
        /// MaxBufferSize.
        /// </summary>
        private IntPtr _registryValueGlobal;
        private IntPtr _strValueGlobal;

        #region Constructors...

        /// <summary>
        /// AllocCoTaskMem throws OutOfMemoryException on failure rather than returning zero, so a
        /// constructed instance holds all three blocks.
        /// </summary>
        internal DemDriverXPCI()
        {
            _registryNameGlobal = Marshal.AllocCoTaskMem(MaxBufferSize);
            _registryValueGlobal = Marshal.AllocCoTaskMem(MaxBufferSize);
            _strValueGlobal = Marshal.AllocCoTaskMem(MaxBufferSize);
        }

        /// <summary>
        /// The finalizer runs only after the instance is unreachable, so the shared buffers stay
        /// valid for every call made through a live instance.
        /// </summary>
        ~DemDriverXPCI()
        {
            Marshal.FreeCoTaskMem(_registryNameGlobal);
            Marshal.FreeCoTaskMem(_registryValueGlobal);
            Marshal.FreeCoTaskMem(_strValueGlobal);
        }

        #endregion

        #region Internal...

        /// <summary>
        /// Sends a bare header carrying the chip-set escape code. The driver writes its reply
        /// directly into the caller's chipSetID_.
        /// </summary>
        internal override int CIGetChipSetID(string displayName_, ref Gdi32APICI.CICHIPSETID chipSetID_)
        {
            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            int result;
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD cmd = new Gdi32APICI.CWDDECMD();
                // The header records its own marshalled size. cmdSize below repeats the same value
                // as the input length of the escape.
                cmd.ulSize = (uint)Marshal.SizeOf(cmd);
                cmd.ulEscape32 = Gdi32APICI.CWDDECMD_GetChipSetID;
                int cmdSize = Marshal.SizeOf(cmd);
                // The output length is the marshalled size of the caller's structure, which bounds
                // how much the driver may write back.
                int outputSize = Marshal.SizeOf(chipSetID_);
                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref chipSetID_);

                #endregion

                #region Delete the memory device context...

                // The context is deleted only after ExtEscape returns, because the escape runs
                // against it.
                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                // -1 is returned without any escape being sent.
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Call Gdiddi
        /// </summary>
        /// <param name="displayName_">The device name (e.g. "\\.\DISPLAY1")</param>
        /// <param name="asicID_">Will hold ASIC related information</param>
        /// <returns>STATUS CODE</returns>
        internal override int CIGetAsicID(string displayName_, ref Gdi32APICI.CIASICID asicID_)
        {
            // Same round trip as CIGetChipSetID, with the ASIC escape code and asicID_ as the
            // reply target.
            int result;
            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                Gdi32APICI.CWDDECMD cmd = new Gdi32APICI.CWDDECMD();
                int cmdSize = Marshal.SizeOf(cmd);
                int outputSize = Marshal.SizeOf(asicID_);
                // Taking the size before filling the fields is harmless: Marshal.SizeOf of a value
                // depends only on its type.
                cmd.ulSize = (uint) cmdSize;
                cmd.ulEscape32 = Gdi32APICI.CWDDECMD_GetAsicID;
                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref asicID_);

                #region Delete the memory device context...
                DeleteHDC(pHDC);
                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Call Gdiddi
        /// </summary>
        internal override int CIGetRegistryStringValue(string displayName_, int driverPathOption_, string subKey_, string registryKey_, ref string registryValue_)
        {
            // Reads a registry string through CIGetRegistryBinaryValue and decodes the bytes as
            // ANSI text.
            int result = 0;
            // The current length of the caller's string sets the byte capacity, so a 64-character
            // string allows up to 64 bytes to be read. registryValue_ must not be null, because
            // its Length is read outside any try.
            int binaryLength = registryValue_.Length;
            Byte[] bRegistryValue = new Byte[binaryLength];
            // On success, binaryLength comes back as the byte count the driver reported, and
            // bRegistryValue holds those bytes.
            result = CIGetRegistryBinaryValue(displayName_, driverPathOption_, subKey_, registryKey_, RegistryBinaryType, ref bRegistryValue, ref binaryLength);
            if (result == 0)
            {
                // The bytes are staged in a temporary unmanaged block so that PtrToStringAnsi
                // decodes exactly binaryLength bytes, embedded zero bytes included. The block is
                // freed right after decoding.
                IntPtr ptr = Marshal.AllocCoTaskMem(binaryLength);
                Marshal.Copy(bRegistryValue, 0, ptr, binaryLength);
                registryValue_ = Marshal.PtrToStringAnsi(ptr, binaryLength);
                Marshal.FreeCoTaskMem(ptr);

                // A reply of zero or one byte is kept as decoded. Longer replies have every '\0'
                // removed, so the bytes a, b, 0 become "ab".
                if (binaryLength > 1)
                    RemoveSlashZeroFromString(ref registryValue_);
            }
            else
            {
                // Any nonzero status clears the string, so the caller never gets back the
                // placeholder text it passed in.
                registryValue_ = "";
            }
            return result;
        }

        /// <summary>
        /// Call Gdiddi
        /// </summary>
        internal override int CIGetRegistryDWordValue(string displayName_, int driverPathOption_, string subKey_, string registryKey_, ref int registryValue_)
        {
            // Reads a DWORD through CIGetRegistryBinaryValue, asking for exactly DwordSize bytes.
            int result = 0;
            int binaryLength = Gdi32APICI.DwordSize;
            Byte[] bRegistryValue = new Byte[binaryLength];
            result = CIGetRegistryBinaryValue(displayName_, driverPathOption_, subKey_, registryKey_, Gdi32APICI.CI_REGISTRY_DWORD_TYPE, ref bRegistryValue, ref binaryLength);
            // The value is decoded in machine byte order. On a nonzero status registryValue_ keeps
            // the value the caller passed in.
            if (result == 0)
                registryValue_ = BitConverter.ToInt32(bRegistryValue, 0);
            return result;
        }

        /// <summary>
        /// Call Gdiddi
        /// </summary>
        internal override int CISetRegistryStringValue(string displayName_, int driverPathOption_, string subKey_, string registryKey_, string registryValue_)
        {
            int result;
            // The byte count equals the character count. In a single-byte code page, "abc" sends
            // three bytes, and the terminating zero that StringToCoTaskMemAnsi appends is not
            // copied.
            int binaryLength = registryValue_.Length;
            Byte[] bRegistryValue = new Byte[binaryLength];
            IntPtr ptr = Marshal.StringToCoTaskMemAnsi(registryValue_);
            Marshal.Copy(ptr, bRegistryValue, 0, binaryLength);
            // The temporary ANSI block is freed before the driver call, because only the managed
            // copy is passed on.
            Marshal.FreeCoTaskMem(ptr);
            // CI_REGISTRY_STRING_TYPE is sent here, whereas the string getter reads with
            // RegistryBinaryType.
            result = CISetRegistryBinaryValue(displayName_, driverPathOption_, subKey_, registryKey_, Gdi32APICI.CI_REGISTRY_STRING_TYPE, bRegistryValue, binaryLength);
            return result;
        }

        /// <summary>
        /// Call Gdiddi
        /// </summary>
        internal override int CISetRegistryDWordValue(string displayName_, int driverPathOption_, string subKey_, string registryKey_, int registryValue_)
        {
            int result;
            int binaryLength = Gdi32APICI.DwordSize;
            // GetBytes yields four bytes in machine byte order. binaryLength tells
            // CISetRegistryBinaryValue how many of them to send.
            Byte[] bRegistryValue = BitConverter.GetBytes(registryValue_);
            result = CISetRegistryBinaryValue(displayName_, driverPathOption_, subKey_, registryKey_, Gdi32APICI.CI_REGISTRY_DWORD_TYPE, bRegistryValue, binaryLength);
            return result;
        }

        /// <summary>
        /// Call Gdiddi 
        /// </summary>
        /// <param name="displayName_">e.g. "\\.\DISPLAY1"</param>
        /// <param name="driverPathOption_">For the time being, should be set to 0</param>
        /// <param name="subKey_">Could be DEL_SUBKEY_WDM, DEL_SUBKEY_VISTA or other defined in 'atigdi.h', for the time being, should be DEL_SUBKEY_VISTA</param>
        /// <param name="registryKey_">The key of registry, for the time being, could be:CI_REGISTRY_RESERVE_1、CI_REGISTRY_RESERVE_2、CI_REGISTRY_RESERVE_3、CI_REGISTRY_RESERVE_4、CI_REGISTRY_RESERVE_5... defined in 'DEMConst.cs'</param>
        /// <param name="registryKeyType_">Binary、Dword or String</param>
        /// <param name="registryValue_">The returned registry value</param>
        /// <returns>STATUS CODE</returns>
        internal override int CIGetRegistryBinaryValue(string displayName_, int driverPathOption_, string subKey_, string registryKey_, int registryKeyType_, ref Byte[] registryValue_, ref int binaryLength_)
        {
            // Status starts undefined. Every path below assigns it: the early invalid-parameter
            // return, the escape result, or -1.
            int result;
            try
            {
                // Rejects a requested byte length or a key length, counted in characters, above
                // half of MaxBufferSize. For example, a key of exactly MaxBufferSize/2 characters
                // passes and one more fails. The check runs before any device context exists, so
                // nothing needs cleaning up on this path.
                if ((binaryLength_ * 2 > MaxBufferSize) || (registryKey_.Length * 2 > MaxBufferSize))
                    return (int)Gdi32APICI.GddiApiStatus.CISTATUS_INVALID_PARAM;

                #region Get HDC...

                IntPtr pHDC = CreateHDC(displayName_);
                if (IntPtr.Zero != pHDC)
                {
                    #region Assign and fill the information...

                    // From here binaryLength_ holds the capacity of the caller's array, which is
                    // sent as ulDataSize. It is overwritten with the returned size on success, or
                    // with 0 when no data pointer comes back.
                    binaryLength_ = registryValue_.Length;

                    Gdi32APICI.CWDDECMD_CIREGISTRYDATA registryCmd = new Gdi32APICI.CWDDECMD_CIREGISTRYDATA();
                    registryCmd.cmd = new Gdi32APICI.CWDDECMD();
                    registryCmd.InAndOut = new Gdi32APICI.CIREGISTRYDATA();

                    // cmdSize covers the header plus the payload and is also written into the
                    // header as ulSize.
                    int cmdSize = Marshal.SizeOf(registryCmd);

                    // The data pointer is this instance's shared unmanaged buffer, the same one
                    // CISetRegistryBinaryValue stages data in.
                    IntPtr pRegistryValue = _registryValueGlobal;

                    int RegistryValueSize = Marshal.SizeOf(registryCmd.InAndOut);

                    registryCmd.cmd.ulSize = (uint)cmdSize;
                    registryCmd.cmd.ulEscape32 = Gdi32APICI.CWDDECMD_GetRegistryData;
                    registryCmd.InAndOut.pValueName = _registryNameGlobal;
                    // The key is passed as a freshly allocated ANSI string. It is freed right
                    // after the escape, whatever the result.
                    registryCmd.InAndOut.pValueName = Marshal.StringToCoTaskMemAnsi(registryKey_);
                    registryCmd.InAndOut.pData = pRegistryValue;
                    registryCmd.InAndOut.ulSize = (uint)RegistryValueSize;
                    registryCmd.InAndOut.ulDataSize = (uint)binaryLength_;
                    registryCmd.InAndOut.ulType = (uint)registryKeyType_;
                    registryCmd.InAndOut.usDevice = (ushort)driverPathOption_;
                    // The device index is also sent as a character code: 0 becomes 48, the code of
                    // '0', and 1 becomes 49. This mapping holds for indexes 0 to 9.
                    registryCmd.InAndOut.usDeviceAsciiCode = (ushort)(driverPathOption_ + '0');
                    // The reply target starts from the request payload. The driver's reply
                    // overwrites it, and only its pData and ulDataSize are read afterwards.
                    Gdi32APICI.CIREGISTRYDATA registryValue = new Gdi32APICI.CIREGISTRYDATA();
                    registryValue = registryCmd.InAndOut;

                    // The input length is the whole command, while the output length is only the
                    // payload, so the reply has the CIREGISTRYDATA layout.
                    result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref registryCmd, RegistryValueSize, ref registryValue);
                    Marshal.FreeCoTaskMem(registryCmd.InAndOut.pValueName);
                    if (result == (int)Gdi32APICI.GddiApiStatus.CISTATUS_OK)
                    {
                        if (registryValue.pData != IntPtr.Zero)
                        {
                            // Copies ulDataSize bytes into registryValue_. A size larger than that
                            // array makes Marshal.Copy throw, and the catch below turns this into
                            // -1.
                            Marshal.Copy(registryValue.pData, registryValue_, 0, (int)registryValue.ulDataSize);
                            binaryLength_ = (int)registryValue.ulDataSize;
                        }
                        else
                        {
                            // A success status without a data pointer is still reported as
                            // failure, with zero length.
                            result = -1;
                            binaryLength_ = 0;
                        }
                    }

                    #endregion

                    #region Delete the memory device context...

                    DeleteHDC(pHDC);

                    #endregion
                }
                else
                {
                    result = -1;
                }

                #endregion
            }
            catch
            {
                // Any exception, including a null registryKey_ or registryValue_, is returned as
                // -1 instead of propagating.
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// Call Gdiddi
        /// </summary>
        internal override int CISetRegistryBinaryValue(string displayName_, int driverPathOption_, string subKey_, string registryKey_, int registryKeyType_, Byte[] registryValue_, int binaryLength_)
        {
            // Writes binaryLength_ bytes of registryValue_ to the registry value named
            // registryKey_, tagged with registryKeyType_.
            int result;

            #region Get HDC...

            // The context is created before the try and before validation, so the
            // invalid-parameter path below deletes it itself.
            IntPtr pHDC = CreateHDC(displayName_);
            try
            {
                // Same half-buffer limits as the getter. Here they keep the copy into
                // _registryValueGlobal within its MaxBufferSize bytes.
                if ((binaryLength_ * 2 > MaxBufferSize) || (registryKey_.Length * 2 > MaxBufferSize))
                {
                    if (IntPtr.Zero != pHDC)
                        DeleteHDC(pHDC);
                    return (int)Gdi32APICI.GddiApiStatus.CISTATUS_INVALID_PARAM;
                }
                if (IntPtr.Zero != pHDC)
                {
                    #region Assign and fill the information...

                    Gdi32APICI.CWDDECMD_CIREGISTRYDATA registryCmd = new Gdi32APICI.CWDDECMD_CIREGISTRYDATA();
                    registryCmd.cmd = new Gdi32APICI.CWDDECMD();
                    registryCmd.InAndOut = new Gdi32APICI.CIREGISTRYDATA();

                    int cmdSize = Marshal.SizeOf(registryCmd);

                    IntPtr pRegistryValue = _registryValueGlobal;

                    // The caller's bytes are staged in the shared buffer before the command points
                    // at it. If binaryLength_ exceeds registryValue_.Length, the copy throws and
                    // the catch returns -1.
                    Marshal.Copy(registryValue_, 0, pRegistryValue, binaryLength_);

                    int RegistryValueSize = Marshal.SizeOf(registryCmd.InAndOut);

                    registryCmd.cmd.ulSize = (uint)cmdSize;
                    registryCmd.cmd.ulEscape32 = Gdi32APICI.CWDDECMD_SetRegistryData;
                    registryCmd.InAndOut.pValueName = _registryNameGlobal;
                    registryCmd.InAndOut.pValueName = Marshal.StringToCoTaskMemAnsi(registryKey_);
                    registryCmd.InAndOut.pData = pRegistryValue;
                    registryCmd.InAndOut.ulSize = (uint)RegistryValueSize;
                    // ulDataSize tells the driver how many staged bytes to store.
                    registryCmd.InAndOut.ulDataSize = (uint)binaryLength_;
                    registryCmd.InAndOut.ulType = (uint)registryKeyType_;
                    registryCmd.InAndOut.usDevice = (ushort)driverPathOption_;
                    registryCmd.InAndOut.usDeviceAsciiCode = (ushort)(driverPathOption_ + '0');

                    // The driver's reply is written back into the command's own payload and is not
                    // returned. The caller gets only the status.
                    result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref registryCmd, RegistryValueSize, ref registryCmd.InAndOut);
                    Marshal.FreeCoTaskMem(registryCmd.InAndOut.pValueName);

                    #endregion

                    #region Delete the memory device context...

                    DeleteHDC(pHDC);

                    #endregion
                }
                else
                {
                    result = -1;
                }
            }
            catch
            {
                // Any exception during staging or the escape is returned as -1.
                result = -1;
            }
            #endregion

            return result;
        }

        /// <summary>
        /// Call Gdiddi
        /// </summary>
        internal override int CIHideModeChange(string displayName_, bool hidden_)
        {
            // Sends a hide-mode command whose payload selects hiding or unhiding for the display.
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...
                Gdi32APICI.CWDDECMD_CIHIDEMODESET cmd = new Gdi32APICI.CWDDECMD_CIHIDEMODESET();
                cmd.cmd = new Gdi32APICI.CWDDECMD();
                cmd.InAndOut = new Gdi32APICI.CIHIDEMODESET();

                int cmdSize = Marshal.SizeOf(cmd);

                int CIHideModeSetSize = Marshal.SizeOf(cmd.InAndOut);

                cmd.cmd.ulSize = (uint)cmdSize;
                cmd.cmd.ulEscape32 = Gdi32APICI.CWDDECMD_HideModeSet;
                cmd.InAndOut.ulSize = (uint)CIHideModeSetSize;
                // hidden_ chooses between the two HIDEMODE function codes. The payload's ulSize is
                // its marshalled size, which also serves as the output length, so the reply
                // overwrites cmd.InAndOut and is discarded.
                if (hidden_)
                    cmd.InAndOut.ulFunction = Gdi32APICI.HIDEMODE_SETHIDDEN;
                else
                    cmd.InAndOut.ulFunction = Gdi32APICI.HIDEMODE_SETUNHIDDEN;

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, CIHideModeSetSize, ref cmd.InAndOut);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Call Gdiddi
        /// </summary>
        internal override int CIGetWorkstationFlag(string displayName_, ref Gdi32APICI.CIWSINFO workstation_)
        {
            // Header-only query. The driver fills the caller's workstation_ structure.
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD cmd = new Gdi32APICI.CWDDECMD();

                int cmdSize = Marshal.SizeOf(cmd);

                cmd.ulSize = (uint)cmdSize;
                cmd.ulEscape32 = Gdi32APICI.CWDDECMD_GetWorkStationFlag;

                int outputSize = Marshal.SizeOf(workstation_);

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref workstation_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Header-only query that returns driver capabilities in driverCaps_.
        /// </summary>
        internal override int CIGetDriverCaps(string displayName_, ref Gdi32APICI.CIDRIVERCAPS driverCaps_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD cmd = new Gdi32APICI.CWDDECMD();

                int cmdSize = Marshal.SizeOf(cmd);

                cmd.ulSize = (uint)cmdSize;
                cmd.ulEscape32 = Gdi32APICI.CWDDECMD_GetDriverCaps;

                int outputSize = Marshal.SizeOf(driverCaps_);

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref driverCaps_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Header-only query that returns the theater-mode settings in theaterMode_.
        /// </summary>
        internal override int CIGetTheaterMode(string displayName_, ref Gdi32APICI.CIOVLTHEATERMODE theaterMode_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD cmd = new Gdi32APICI.CWDDECMD();

                int cmdSize = Marshal.SizeOf(cmd);

                cmd.ulSize = (uint)cmdSize;
                cmd.ulEscape32 = Gdi32APICI.CWDDECMD_GetTheaterMode;

                int outputSize = Marshal.SizeOf(theaterMode_);

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref theaterMode_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Call Gdiddi
        /// </summary>
        internal override int CISetTheaterMode(string displayName_, Gdi32APICI.CIOVLTHEATERMODE theaterMode_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD_CIOVLTHEATERMODE cmd = new Gdi32APICI.CWDDECMD_CIOVLTHEATERMODE();
                cmd.cmd = new Gdi32APICI.CWDDECMD();
                cmd.InAndOut = new Gdi32APICI.CIOVLTHEATERMODE();

                int cmdSize = Marshal.SizeOf(cmd);

                cmd.cmd.ulSize = (uint)cmdSize;
                // This escape code comes from DemConstXPCI rather than Gdi32APICI.
                cmd.cmd.ulEscape32 = DemConstXPCI.CWDDECMD_SetTheaterMode;
                cmd.InAndOut = theaterMode_;

                // Output length 0 and a throwaway IntPtr fill ExtEscape's output parameter,
                // because no reply is read.
                IntPtr pValue = new IntPtr();
                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, 0, ref pValue);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Header-only query that returns the user selections in userSelections_.
        /// </summary>
        internal override int CIGetUserSelections(string displayName_, ref Gdi32APICI.CIUSERSELECTIONS userSelections_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD cmd = new Gdi32APICI.CWDDECMD();

                int cmdSize = Marshal.SizeOf(cmd);

                cmd.ulSize = (uint)cmdSize;
                cmd.ulEscape32 = Gdi32APICI.CWDDECMD_GetUserSelections;

                int outputSize = Marshal.SizeOf(userSelections_);

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref userSelections_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Call Gdiddi
        /// </summary>
        internal override int CISetUserSelections(string displayName_, Gdi32APICI.CIUSERSELECTIONS userSelections_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD_CIUSERSELECTIONS cmd = new Gdi32APICI.CWDDECMD_CIUSERSELECTIONS();
                cmd.cmd = new Gdi32APICI.CWDDECMD();
                cmd.InAndOut = new Gdi32APICI.CIUSERSELECTIONS();

                int cmdSize = Marshal.SizeOf(cmd);

                cmd.cmd.ulSize = (uint)cmdSize;
                cmd.cmd.ulEscape32 = Gdi32APICI.CWDDECMD_SetUserSelections;
                cmd.InAndOut = userSelections_;

                // The driver replies into a local CIULONG whose ulSize is preset to its marshalled
                // size. That value is not returned.
                Gdi32APICI.CIULONG dataRetValue = new Gdi32APICI.CIULONG();
                dataRetValue.ulSize = (uint)Marshal.SizeOf(dataRetValue);

                int dataRetSize = Marshal.SizeOf(dataRetValue);

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, dataRetSize, ref dataRetValue);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Call Gdiddi
        /// </summary>
        /// <param name="rotation_">The caller should always specify all angular orientations</param>
        internal override int CIGetRotation(string displayName_, ref Gdi32APICI.CIROTATION rotation_)
        {
            // Header-only query. The driver writes the rotation data into the caller's rotation_.
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD cmd = new Gdi32APICI.CWDDECMD();

                int cmdSize = Marshal.SizeOf(cmd);

                cmd.ulSize = (uint)cmdSize;
                cmd.ulEscape32 = Gdi32APICI.CWDDECMD_GetRotation;

                int outputSize = Marshal.SizeOf(rotation_);

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref rotation_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Call Gdiddi
        /// </summary>
        internal override int CISetRotation(string displayName_, Gdi32APICI.CIROTATION rotation_, ref Gdi32APICI.CIULONG rotationSupport_)
        {
            // Sends the requested rotation as the payload.
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD_CIROTATION cmd = new Gdi32APICI.CWDDECMD_CIROTATION();
                cmd.cmd = new Gdi32APICI.CWDDECMD();
                cmd.InAndOut = new Gdi32APICI.CIROTATION();

                int cmdSize = Marshal.SizeOf(cmd);

                int rotationSupportSize = Marshal.SizeOf(rotationSupport_);

                cmd.cmd.ulSize = (uint)cmdSize;
                cmd.cmd.ulEscape32 = Gdi32APICI.CWDDECMD_SetRotation;
                cmd.InAndOut = rotation_;

                // The output target is the caller's rotationSupport_, so the driver's CIULONG
                // reply reaches the caller along with the status.
                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, rotationSupportSize, ref rotationSupport_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Call Gdiddi
        /// </summary>
        internal override int CIValidationRotation(string displayName_, Gdi32APICI.CIROTATION rotation_, ref Gdi32APICI.CIULONG rotationSupport_)
        {
            // Same layout as CISetRotation, differing only in the escape code. The driver's answer
            // arrives in rotationSupport_.
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD_CIROTATION cmd = new Gdi32APICI.CWDDECMD_CIROTATION();
                cmd.cmd = new Gdi32APICI.CWDDECMD();
                cmd.InAndOut = new Gdi32APICI.CIROTATION();

                int cmdSize = Marshal.SizeOf(cmd);

                int rotationSupportSize = Marshal.SizeOf(rotationSupport_);

                cmd.cmd.ulSize = (uint)cmdSize;
                cmd.cmd.ulEscape32 = Gdi32APICI.CWDDECMD_ValidationRotation;
                cmd.InAndOut = rotation_;

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, rotationSupportSize, ref rotationSupport_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Header-only query that returns mouse orientation in mouseOrientation_. The escape code
        /// comes from DemConstXPCI.
        /// </summary>
        internal override int CIGetMouseTrack(string displayName_, ref Gdi32APICI.CIMOUSEORIENTATION mouseOrientation_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD cmd = new Gdi32APICI.CWDDECMD();

                int cmdSize = Marshal.SizeOf(cmd);

                cmd.ulSize = (uint)cmdSize;
                cmd.ulEscape32 = DemConstXPCI.CWDDECMD_GetMouseTrack;

                int outputSize = Marshal.SizeOf(mouseOrientation_);

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref mouseOrientation_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Call Gdiddi
        /// </summary>
        internal override int CISetMouseTrack(string displayName_, Gdi32APICI.CIMOUSEORIENTATION mouseOrientation_)
        {
            // Sends the caller's mouse-orientation structure as the payload and reads no reply.
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD_CIMOUSEORIENTATION cmd = new Gdi32APICI.CWDDECMD_CIMOUSEORIENTATION();
                cmd.cmd = new Gdi32APICI.CWDDECMD();
                cmd.InAndOut = new Gdi32APICI.CIMOUSEORIENTATION();

                int cmdSize = Marshal.SizeOf(cmd);

                cmd.cmd.ulSize = (uint)cmdSize;
                cmd.cmd.ulEscape32 = DemConstXPCI.CWDDECMD_SetMouseTrack;
                cmd.InAndOut = mouseOrientation_;

                // Output length 0 with a throwaway IntPtr, as in CISetTheaterMode.
                IntPtr pValue = new IntPtr();
                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, 0, ref pValue);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Header-only query that returns the ACE aspect settings in aspect_.
        /// </summary>
        internal override int CIGetACEAspect(string displayName_, ref Gdi32APICI.CIACEASPECT aspect_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD cmd = new Gdi32APICI.CWDDECMD();

                int cmdSize = Marshal.SizeOf(cmd);

                cmd.ulSize = (uint)cmdSize;
                cmd.ulEscape32 = Gdi32APICI.CWDDECMD_GetAceAspect;

                int outputSize = Marshal.SizeOf(aspect_);

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref aspect_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Call Gdiddi
        /// </summary>
        internal override int CIRestoreACEDefault(string displayName_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD cmd = new Gdi32APICI.CWDDECMD();

                int cmdSize = Marshal.SizeOf(cmd);

                cmd.ulSize = (uint)cmdSize;
                cmd.ulEscape32 = Gdi32APICI.CWDDECMD_RestoreAceDefault;

                IntPtr pValue = new IntPtr();
                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, 0, ref pValue);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Header-only query that returns video BIOS information in videoBiosInfo_.
        /// </summary>
        internal override int CIGetVideoBiosInfo(string displayName_, ref Gdi32APICI.CIVIDEOBIOSINFO videoBiosInfo_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD cmd = new Gdi32APICI.CWDDECMD();

                int cmdSize = Marshal.SizeOf(cmd);

                cmd.ulSize = (uint)cmdSize;
                cmd.ulEscape32 = Gdi32APICI.CWDDECMD_GetVideoBiosInfo;

                int outputSize = Marshal.SizeOf(videoBiosInfo_);

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref videoBiosInfo_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Sends a multi-VPU control command with the GET function and receives the status in
        /// multiVPUStatus_.
        /// </summary>
        internal override int CIGetMultiVPU(string displayName_, ref Gdi32APICI.CIMULTIVPUSTATUS multiVPUStatus_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD_CIMULTIVPU cmd = new Gdi32APICI.CWDDECMD_CIMULTIVPU();
                // The header and payload sizes are set field by field from the marshalled sizes of
                // each part.
                cmd.cmd.ulSize = (uint)Marshal.SizeOf(cmd.cmd);
                cmd.cmd.ulEscape32 = Gdi32APICI.CWDDECMD_MultiVPUControl;
                cmd.InAndOut.ulSize = (uint)Marshal.SizeOf(cmd.InAndOut);
                cmd.InAndOut.ulFunction = Gdi32APICI.CI_VPUMULTI_GET;

                // cmdSize is the sum of the two part sizes. For example, a header of 8 bytes and a
                // payload of 24 would give 32 bytes sent.
                int cmdSize = (int)(cmd.cmd.ulSize + cmd.InAndOut.ulSize);
                // The output length is read from the caller's multiVPUStatus_.ulSize, so the
                // caller sets it before calling. Left at 0, it gives the driver no room to reply.
                int outputSize = (int)multiVPUStatus_.ulSize;

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref multiVPUStatus_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Same as CIGetMultiVPU, but with the GETSLAVESTATUS function and the caller's slaveBit_
        /// carried in ulArg1.
        /// </summary>
        internal override int CIGetMultiVPUSelectedSlave(string displayName_, uint slaveBit_, ref Gdi32APICI.CIMULTIVPUSTATUS multiVPUStatus_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD_CIMULTIVPU cmd = new Gdi32APICI.CWDDECMD_CIMULTIVPU();
                cmd.cmd.ulSize = (uint)Marshal.SizeOf(cmd.cmd);
                cmd.cmd.ulEscape32 = Gdi32APICI.CWDDECMD_MultiVPUControl;
                cmd.InAndOut.ulSize = (uint)Marshal.SizeOf(cmd.InAndOut);
                cmd.InAndOut.ulFunction = Gdi32APICI.CI_VPUMULTI_GETSLAVESTATUS;
                cmd.InAndOut.ulArg1 = slaveBit_;

                int cmdSize = (int)(cmd.cmd.ulSize + cmd.InAndOut.ulSize);
                // As in CIGetMultiVPU, the reply size comes from multiVPUStatus_.ulSize as set by
                // the caller.
                int outputSize = (int)multiVPUStatus_.ulSize;

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref multiVPUStatus_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Same command shape with the SET function. enableBit_ is carried in ulArg1, and the
        /// resulting status is written to multiVPUStatus_.
        /// </summary>
        internal override int CISetMultiVPU(string displayName_, uint enableBit_, ref Gdi32APICI.CIMULTIVPUSTATUS multiVPUStatus_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD_CIMULTIVPU cmd = new Gdi32APICI.CWDDECMD_CIMULTIVPU();
                cmd.cmd.ulSize = (uint)Marshal.SizeOf(cmd.cmd);
                cmd.cmd.ulEscape32 = Gdi32APICI.CWDDECMD_MultiVPUControl;
                cmd.InAndOut.ulSize = (uint)Marshal.SizeOf(cmd.InAndOut);
                cmd.InAndOut.ulFunction = Gdi32APICI.CI_VPUMULTI_SET;
                cmd.InAndOut.ulArg1 = enableBit_;

                int cmdSize = (int)(cmd.cmd.ulSize + cmd.InAndOut.ulSize);
                int outputSize = (int)multiVPUStatus_.ulSize;

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref multiVPUStatus_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Header-only query that returns multi-VPU capabilities in multiVPUCaps_.
        /// </summary>
        internal override int CIGetMultiVPUCaps(string displayName_, ref Gdi32APICI.CIMULTIVPUCAPS multiVPUCaps_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD cmd = new Gdi32APICI.CWDDECMD();

                int cmdSize = Marshal.SizeOf(cmd);

                cmd.ulSize = (uint)cmdSize;
                cmd.ulEscape32 = Gdi32APICI.CWDDECMD_GetMultiVPUCaps;

                int outputSize = Marshal.SizeOf(multiVPUCaps_);

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref multiVPUCaps_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Sends deviceKeyData_ as the payload and turns the driver's CIULONG reply into
        /// isInTheOneAdapter_.
        /// </summary>
        internal override int CIGetTwodevicesInOneAdapter(string displayName_, Gdi32APICI.CI2DEVICESIN1ADAPTER deviceKeyData_, ref bool isInTheOneAdapter_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                // The flag is reset only once a context exists. If CreateHDC fails, the flag keeps
                // the caller's value.
                isInTheOneAdapter_ = false;

                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD_CI2DEVICESIN1ADAPTER cmd = new Gdi32APICI.CWDDECMD_CI2DEVICESIN1ADAPTER();
                cmd.cmd = new Gdi32APICI.CWDDECMD();
                cmd.InAndOut = new Gdi32APICI.CI2DEVICESIN1ADAPTER();

                int cmdSize = Marshal.SizeOf(cmd);

                cmd.cmd.ulSize = (uint)cmdSize;
                // This escape code comes from DemConstXPCI rather than Gdi32APICI.
                cmd.cmd.ulEscape32 = DemConstXPCI.CWDDECMD_GetTwodevicesInOneAdapter;
                cmd.InAndOut = deviceKeyData_;

                Gdi32APICI.CIULONG dataOutValue = new Gdi32APICI.CIULONG();

                int dataOutSize = Marshal.SizeOf(dataOutValue);

                dataOutValue.ulSize = (uint)dataOutSize;

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, dataOutSize, ref dataOutValue);

                // The mapping is inverted: ulData 0 gives true, and any positive value, such as 3,
                // gives false. On a failing status the flag stays false.
                if (result == (int)Gdi32APICI.GddiApiStatus.CISTATUS_OK)
                    isInTheOneAdapter_ = dataOutValue.ulData > 0 ? false : true;

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Header-only query that fills the caller's dumpData_ with the driver's dump structure.
        /// </summary>
        internal override int CIGetDumpData(string displayName_, ref Gdi32APICI.CIDRIVERDUMP dumpData_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD cmd = new Gdi32APICI.CWDDECMD();

                int cmdSize = Marshal.SizeOf(cmd);

                cmd.ulSize = (uint)cmdSize;
                cmd.ulEscape32 = Gdi32APICI.CWDDECMD_GetDriverDumpData;

                int outputSize = Marshal.SizeOf(dumpData_);

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref dumpData_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        #endregion

        #region Private...

        /// <summary>
        /// Removes every '\0' anywhere in the string, not only a trailing one, so a, b, NUL, c, NUL
        /// becomes "abc". The builder is sized to the input length, which is the most the result
        /// can need.
        /// </summary>
        private void RemoveSlashZeroFromString(ref string registryValue)
        {
            StringBuilder sb = new StringBuilder(registryValue.Length);

            for (int i = 0; i < registryValue.Length; i++)
                if (registryValue[i] != '\0')
                    sb.Append(registryValue[i]);

            registryValue = sb.ToString();
        }

        /// <summary>
        /// Header-only query that returns the very-large-desktop mode in vldmodeget_.
        /// </summary>
        internal override int CIGetVeryLargeDesktop(string displayName_, ref Gdi32APICI.CIVLDMODEGET vldmodeget_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD cmd = new Gdi32APICI.CWDDECMD();

                int cmdSize = Marshal.SizeOf(cmd);

                cmd.ulSize = (uint)cmdSize;
                cmd.ulEscape32 = Gdi32APICI.CWDDECMD_GetVldMode;

                int outputSize = Marshal.SizeOf(vldmodeget_);

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref vldmodeget_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Builds a VLD set command from vldmodeset_ and receives the resulting mode in
        /// vldmodeget_.
        /// </summary>
        internal override int CISetVeryLargeDesktop(string displayName_, Gdi32APICI.CIVLDMODESET vldmodeset_, ref Gdi32APICI.CIVLDMODEGET vldmodeget_)
        {
            int result;

            #region Get HDC...

            IntPtr pHDC = CreateHDC(displayName_);
            if (IntPtr.Zero != pHDC)
            {
                #region Assign and fill the information...

                Gdi32APICI.CWDDECMD_CIVLDMODESET cmd = new Gdi32APICI.CWDDECMD_CIVLDMODESET();

                cmd.cmd.ulSize = (uint)Marshal.SizeOf(cmd.cmd);
                cmd.cmd.ulEscape32 = Gdi32APICI.CWDDECMD_SetVldMode;
                cmd.InAndOut.ulSize = (uint)Marshal.SizeOf(cmd.InAndOut);

                // Only the flags, mode, participant count and participant entries are copied from
                // vldmodeset_. ulSize was recomputed above.
                cmd.InAndOut.ulFlags = vldmodeset_.ulFlags;
                cmd.InAndOut.ulVLDMode = vldmodeset_.ulVLDMode;
                cmd.InAndOut.ulVLDParticipants = vldmodeset_.ulVLDParticipants;

                // A fresh array of CI_VLD_MAX_PARTICIPANTS entries leaves unused slots at zero.
                // With a count of 2, only indexes 0 and 1 are filled.
                cmd.InAndOut.sulVLDParticipants = new uint[Gdi32APICI.CI_VLD_MAX_PARTICIPANTS];

                // The count must not exceed CI_VLD_MAX_PARTICIPANTS or the length of
                // vldmodeset_.sulVLDParticipants. Otherwise an IndexOutOfRangeException escapes,
                // because this method has no catch.
                for (int i = 0; i < vldmodeset_.ulVLDParticipants; i++)
                {
                    cmd.InAndOut.sulVLDParticipants[i] = vldmodeset_.sulVLDParticipants[i];
                }

                // As in the multi-VPU commands, the input length is the header size plus the
                // payload size.
                int cmdSize = (int)(cmd.cmd.ulSize + cmd.InAndOut.ulSize);
                // The output length comes from the caller's vldmodeget_.ulSize, which must be set
                // before the call.
                int outputSize = (int)vldmodeget_.ulSize;

                result = Gdi32APICI.ExtEscape(pHDC, Gdi32APICI.PRIRETIA_ESCAPE_ID, cmdSize, ref cmd, outputSize, ref vldmodeget_);

                #endregion

                #region Delete the memory device context...

                DeleteHDC(pHDC);

                #endregion
            }
            else
            {
                result = -1;
            }

            #endregion

            return result;
        }

        #endregion
    }
}
