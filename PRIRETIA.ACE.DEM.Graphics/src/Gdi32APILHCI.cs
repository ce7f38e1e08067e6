/*
 * Declares two gdi32 D3DKMT entry points and a set of packet structs. Each struct is one request
 * and response laid out in a fixed order: a header, then the input size and input data, then the
 * output size and output data. The structs differ only in their input and output payload types,
 * and all of them are built on the CI-level types inherited from Gdi32APICI. The class is abstract
 * and exposes only static and nested members.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace PRIRETIA.ACE.DEM.Graphics
{
    internal abstract class Gdi32APILHCI : Gdi32APICI
    {
        /// <summary>
        /// D3DKMTEscape passes driver-private data to the kernel-mode display driver through the
        /// D3DKMT_ESCAPE struct. It returns an NTSTATUS, where 0 means success.
        /// </summary>
        [DllImport("gdi32.dll")]
        internal static extern int D3DKMTEscape(ref D3DKMT_ESCAPE InputBuffer);

        /// <summary>
        /// Opens a kernel adapter handle from a device context. The handle and related adapter data
        /// come back in the struct, and the return value is an NTSTATUS.
        /// </summary>
        [DllImport("gdi32.dll")]
        internal static extern Int32 D3DKMTOpenAdapterFromHdc(ref D3DKMT_OPENADAPTERFROMHDC AdapterHandleInfo);

        #region KMT structures

        /// <summary>
        /// None of these structs has a StructLayout attribute, so C# gives them sequential layout
        /// and the field order sets each byte offset. Reordering, adding or removing a field
        /// changes the packet.
        /// </summary>
        internal struct KMT_I_CWDDECMD_CI2DEVICESIN1ADAPTER_O_CIULONG
        {
            /// <summary>
            /// The header is always the first field, at offset 0 of every packet.
            /// </summary>
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            /// <summary>
            /// Each payload is preceded by a UInt32 that holds its size.
            /// </summary>
            internal UInt32 inputSize;
            internal CWDDECMD_CI2DEVICESIN1ADAPTER InputData;

            internal UInt32 outputSize;
            internal CIULONG OutputData;
        }

        /// <summary>
        /// Same header and size-prefix pattern as above, with a mode-set request and response as
        /// the payload.
        /// </summary>
        internal struct KMT_I_CWDDECMD_CIHIDEMODESET_O_CIHIDEMODESET
        {
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            internal UInt32 inputSize;
            internal CWDDECMD_CIHIDEMODESET InputData;

            internal UInt32 outputSize;
            internal CIHIDEMODESET OutputData;
        }

        internal struct KMT_I_CWDDECMD_CIMULTIVPU_O_CIMULTIVPUSTATUS
        {
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            internal UInt32 inputSize;
            internal CWDDECMD_CIMULTIVPU InputData;

            internal UInt32 outputSize;
            internal CIMULTIVPUSTATUS OutputData;
        }

        internal struct KMT_I_CWDDECMD_CIREGISTRYDATA_O_CIREGISTRYDATA
        {
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            internal UInt32 inputSize;
            internal CWDDECMD_CIREGISTRYDATA InputData;

            internal UInt32 outputSize;
            internal CIREGISTRYDATA OutputData;
        }

        internal struct KMT_I_CWDDECMD_CIUSERSELECTIONS_O_CIULONG
        {
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            internal UInt32 inputSize;
            internal CWDDECMD_CIUSERSELECTIONS InputData;

            internal UInt32 outputSize;
            internal CIULONG OutputData;
        }

        internal struct KMT_I_CWDDECMD_CIVLDMODESET_O_CIVLDMODEGET
        {
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            internal UInt32 inputSize;
            internal CWDDECMD_CIVLDMODESET InputData;

            internal UInt32 outputSize;
            internal CIVLDMODEGET OutputData;
        }

        /// <summary>
        /// From here on, the input is a bare CWDDECMD with no extra request data, and the structs
        /// differ only in their output type.
        /// </summary>
        internal struct KMT_I_CWDDECMD_O_CIACEASPECT
        {
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            internal UInt32 inputSize;
            internal CWDDECMD InputData;

            internal UInt32 outputSize;
            internal CIACEASPECT OutputData;
        }

        internal struct KMT_I_CWDDECMD_O_CIASICID
        {
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            internal UInt32 inputSize;
            internal CWDDECMD InputData;

            internal UInt32 outputSize;
            internal CIASICID OutputData;
        }

        internal struct KMT_I_CWDDECMD_O_CICHIPSETID
        {
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            internal UInt32 inputSize;
            internal CWDDECMD InputData;

            internal UInt32 outputSize;
            internal CICHIPSETID OutputData;
        }

        internal struct KMT_I_CWDDECMD_O_CIDRIVERCAPS
        {
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            internal UInt32 inputSize;
            internal CWDDECMD InputData;

            internal UInt32 outputSize;
            internal CIDRIVERCAPS OutputData;
        }

        internal struct KMT_I_CWDDECMD_O_CIDRIVERDUMP
        {
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            internal UInt32 inputSize;
            internal CWDDECMD InputData;

            internal UInt32 outputSize;
            internal CIDRIVERDUMP OutputData;
        }

        internal struct KMT_I_CWDDECMD_O_CIMULTIVPUCAPS
        {
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            internal UInt32 inputSize;
            internal CWDDECMD InputData;

            internal UInt32 outputSize;
            internal CIMULTIVPUCAPS OutputData;
        }

        internal struct KMT_I_CWDDECMD_O_CIUSERSELECTIONS
        {
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            internal UInt32 inputSize;
            internal CWDDECMD InputData;

            internal UInt32 outputSize;
            internal CIUSERSELECTIONS OutputData;
        }

        internal struct KMT_I_CWDDECMD_O_CIVIDEOBIOSINFO
        {
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            internal UInt32 inputSize;
            internal CWDDECMD InputData;

            internal UInt32 outputSize;
            internal CIVIDEOBIOSINFO OutputData;
        }

        internal struct KMT_I_CWDDECMD_O_CIVLDMODEGET
        {
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            internal UInt32 inputSize;
            internal CWDDECMD InputData;

            internal UInt32 outputSize;
            internal CIVLDMODEGET OutputData;
        }

        internal struct KMT_I_CWDDECMD_O_CIWSINFO
        {
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            internal UInt32 inputSize;
            internal CWDDECMD InputData;

            internal UInt32 outputSize;
            internal CIWSINFO OutputData;
        }

        /// <summary>
        /// This packet ends with outputSize and has no output field, so no response payload is laid
        /// out after the size.
        /// </summary>
        internal struct KMT_I_CWDDECMD_O_IntPtr
        {
            internal PRIRETIA_LHESCAPE_HDR LHHeader;

            internal UInt32 inputSize;
            internal CWDDECMD InputData;

            internal UInt32 outputSize;
        }

        #endregion
    }
}
