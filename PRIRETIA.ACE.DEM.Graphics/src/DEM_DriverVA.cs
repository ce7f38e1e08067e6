/*
 * Defines the abstract driver contract for reading and writing video-adjustment and deinterlacing
 * data, each call keyed by a display name, plus one sealed implementation. That implementation's
 * private helpers build a two-part command: a CWDDECMD header that holds an escape code and an
 * index, then a GET or SET MMACE sub-struct. The header's ulSize adds up the marshalled size of
 * both parts and, for SET commands, the size of the trailing items. GetVACallResult turns the
 * SUCCESSED result into 0 and passes any other code through unchanged.
 */
using System.Runtime.InteropServices;

namespace PRIRETIA.ACE.DEM.Graphics
{
    //-----------------------------------------------------//
    //      Base VA Class for All Different VA Driver      //
    //-----------------------------------------------------//
    public abstract class DemDriverVA : DemDriverBase
    {
        /// <summary>
        /// Fills adjustInfoAll through the ref parameter for the named display and returns an int
        /// result.
        /// </summary>
        internal abstract int VAGetAdjustInfo(string displayName_, ref Gdi32APIVA.ADJUSTINFOALL adjustInfoAll);
        /// <summary>
        /// The item count and letApplicationDecide_ flag match the values InitMMACESetInfo writes
        /// into a SET command's ulCount and boEnable fields.
        /// </summary>
        internal abstract int VASetAdjustData(string displayName_, Gdi32APIVA.ADJUSTINPUTALL AdjustDataInputAll, int noOfItems, bool letApplicationDecide_);
        internal abstract int VAGetDeIntlacingInfo(string displayName_, ref Gdi32APIVA.DEINTINFOALL deIntInfoAll);
        internal abstract int VASetDeIntLacingData(string displayName_, Gdi32APIVA.DEINTINPUTALL DeIntDataInputAll, int noOfItems, bool letApplicationDecide_);
    }

    public sealed class DemDriverLHVA : DemDriverVA
    {
        #region - Private Vars -
        /// <summary>
        /// Created once per instance by the constructor.
        /// </summary>
        private DEMToATMCall EscapeCall;
        #endregion

        #region - Private Methods -
        /// <summary>
        /// Replaces both sub-structs with fresh default values, so no field from an earlier use of
        /// the same command carries over. It then fills the header and the GET command. ulSize is
        /// set last because it needs both parts to be built, and the same total is returned through
        /// inputSize_ for the caller's buffer length.
        /// </summary>
        void InitMMACEGetInfo(ref Gdi32APIVA.CWDDECMD_GETMMACEINFO inputCommand_, int vAGetCommandNumber_, int index_, ref int inputSize_)
        {
            inputCommand_.cmd = new Gdi32APIVA.CWDDECMD();
            inputCommand_.VAGetCommand = new Gdi32APIVA.GETMMACEINFO();

            InitcmdStruct(ref inputCommand_.cmd, (uint)Gdi32APIVA.EscapeCode.MMACEGET, index_);
            InitEscapeVAGetCommandStruct(ref inputCommand_.VAGetCommand, (uint)vAGetCommandNumber_);

            inputCommand_.cmd.ulSize = (uint)(Marshal.SizeOf(inputCommand_.cmd) + Marshal.SizeOf(inputCommand_.VAGetCommand));
            inputSize_ = (int)inputCommand_.cmd.ulSize;
        }

        /// <summary>
        /// Unlike the GET form, the size also counts a trailing payload of noOfItems_ items. For
        /// example, 3 items of 16 bytes add 48 bytes to the header and SET struct sizes. With zero
        /// items the size is just the two structs.
        /// </summary>
        void InitMMACESetInfo(ref Gdi32APIVA.CWDDECMD_SETMMACEDATA inputCommand_, int vASetCommandNumber_,
            int oneItemDataSize_, int noOfItems_, bool letApplicationDecide_, int index_, ref int inputSize_)
        {
            inputCommand_.cmd = new Gdi32APIVA.CWDDECMD();
            inputCommand_.VASetCommand = new Gdi32APIVA.SETMMACEDATA();

            InitcmdStruct(ref inputCommand_.cmd, (uint)Gdi32APIVA.EscapeCode.MMACESET, index_);
            InitEscapeVASetCommandStruct(ref inputCommand_.VASetCommand, (uint)vASetCommandNumber_, noOfItems_, letApplicationDecide_);

            inputCommand_.cmd.ulSize = (uint)(Marshal.SizeOf(inputCommand_.cmd) + Marshal.SizeOf(inputCommand_.VASetCommand) + oneItemDataSize_ * noOfItems_);
            inputSize_ = (int)inputCommand_.cmd.ulSize;
        }

        /// <summary>
        /// Sets only the escape code and index. ulSize is left for the caller, because its value
        /// depends on the sub-struct and payload that follow.
        /// </summary>
        void InitcmdStruct(ref Gdi32APIVA.CWDDECMD cmd_, uint escapeCode_, int index_)
        {
            cmd_.ulEscape32 = escapeCode_;
            cmd_.ulIndex = (uint)index_;
        }

        /// <summary>
        /// A GET command always starts with ulCount 0. ulSize holds only this struct's own
        /// marshalled size, not the header's, and the padding array has five elements.
        /// </summary>
        void InitEscapeVAGetCommandStruct(ref Gdi32APIVA.GETMMACEINFO vAGetCommand_, uint mMACECode_)
        {
            vAGetCommand_.ulSize = (uint)Marshal.SizeOf(vAGetCommand_);
            vAGetCommand_.ulCount = 0;
            vAGetCommand_.mmaceFlag = (Gdi32APIVA.MMACECOMPONENT)mMACECode_;
            vAGetCommand_.ulPadding = new uint[5];
        }

        /// <summary>
        /// ulCount carries the caller's item count. The padding array has four elements, one fewer
        /// than the GET struct's.
        /// </summary>
        void InitEscapeVASetCommandStruct(ref Gdi32APIVA.SETMMACEDATA vASetCommand_, uint mMACECode_, int noOfItems_, bool letApplicationDecide_)
        {
            vASetCommand_.ulSize = (uint)Marshal.SizeOf(vASetCommand_);
            vASetCommand_.ulCount = (uint)noOfItems_;
            vASetCommand_.mmaceFlag = (Gdi32APIVA.MMACECOMPONENT)mMACECode_;
            vASetCommand_.boEnable = !letApplicationDecide_; // opposite value of let application decide.
            vASetCommand_.ulPadding = new uint[4];
        }

        /// <summary>
        /// Callers can test for 0 alone. A raw code of 0 also comes back as 0, so both cases look
        /// the same to the caller.
        /// </summary>
        int GetVACallResult(int returnValue_)
        {
            if (returnValue_ == (int)Gdi32APIVA.EResult.SUCCESSED)
            {
                return 0;
            }
            else
            {
                return returnValue_;
            }
        }
        #endregion

        #region - Constructors -
        internal DemDriverLHVA()
        {
            EscapeCall = new DEMToATMCall();
        }
        #endregion

        #region - Override Methods -
        internal override int VAGetAdjustInfo(string displayName_, ref Gdi32APIVA.ADJUSTINFOALL adjustInfoAll_)
        {
            return 2;
        }

        internal override int VASetAdjustData(string displayName_, Gdi32APIVA.ADJUSTINPUTALL adjustDataInputAll_, int noOfItems_, bool letApplicationDecide_)
        {
            return 2;
        }

        internal override int VAGetDeIntlacingInfo(string displayName_, ref Gdi32APIVA.DEINTINFOALL deIntInfoAll_)
        {
            return 2;
        }

        internal override int VASetDeIntLacingData(string displayName_, Gdi32APIVA.DEINTINPUTALL deIntDataInputAll_, int noOfItems_, bool letApplicationDecide_)
        {
            return 2;
        }
        #endregion
    }
}
