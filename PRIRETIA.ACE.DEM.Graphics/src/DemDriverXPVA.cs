/*
 * Sends video-adjustment queries and settings to the display driver by passing command blocks
 * through ExtEscape on a device context opened for a named display. Each override follows the same
 * steps: create an HDC, build a command header plus a get or set block with the private Init
 * helpers, send it with the MMACE escape code, delete the HDC, and map the raw return through
 * GetVACallResult. For a get, the header's ulSize covers the header plus the get block. For a set,
 * it also adds one item's size times the item count, so the size the driver is given includes the
 * attached data. When no HDC can be created, the escape is skipped and the FAIL code goes through
 * the same mapping.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;//for pinvoke using
using System.Security.Permissions;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Video Arbitrator for XP,limited function
    /// only return Hue from MMACE
    /// </summary>
    public sealed class DemDriverXPVA : DemDriverVA
    {
        #region create DEM Driver VA
        /// <summary>
        /// Default constructor declared as internal, ensuring that the
        /// only way to create a DEM VA object is to go through the DemFactory object.
        /// </summary>
        internal DemDriverXPVA()
        {
        }
        #endregion

        /// <summary>
        /// Reads the brightness/contrast/hue component: the get command goes in as input, and the
        /// driver fills adjustInfoAll_ in place, with the struct's marshaled size given as the
        /// output size.
        /// </summary>
        internal override int VAGetAdjustInfo(string displayName_, ref Gdi32APIVA.ADJUSTINFOALL adjustInfoAll_)
        {
            int result = 0;

            int inputSize = 0;
            int outputSize = 0;
            // The HDC is created for this call alone and deleted right after the escape, so no
            // device context is held between calls.
            IntPtr hdc = this.CreateHDC(displayName_);
            if (IntPtr.Zero != hdc)
            {
                Gdi32APIVA.CWDDECMD_GETMMACEINFO inputCommand = new Gdi32APIVA.CWDDECMD_GETMMACEINFO();
                // Uses 0 for the header's ulIndex; inputSize comes back as the header size plus
                // the get-block size.
                InitMMACEGetInfo(ref inputCommand, (int)Gdi32APIVA.BrightnessContrastHue.MMACEGETBRIGHTNESSCONTRASTHUECOMPONENT, 0, ref inputSize);

                // The output size is the marshaled size of the caller's struct, which is the
                // buffer ExtEscape may write back into.
                outputSize = Marshal.SizeOf(adjustInfoAll_);
                result = Gdi32APIVA.ExtEscape(hdc, (int)Gdi32APIVA.EscapeCodes.MMACE_ESCAPE_EXTENSION_INTERFACE, inputSize, ref inputCommand, outputSize, ref adjustInfoAll_);

                this.DeleteHDC(hdc);
            }
            else
            {
                result = (int)Gdi32APIVA.EResult.FAIL;
            }
            // Only the success code is translated to the DEM no-error code; any other return,
            // including FAIL, passes through unchanged.
            return this.GetVACallResult(result);
        }

        /// <summary>
        /// The per-item size is measured on AdjustInput1 and multiplied by noOfItems_ to give the
        /// data part of the input size sent to the driver.
        /// </summary>
        internal override int VASetAdjustData(string displayName_, Gdi32APIVA.ADJUSTINPUTALL adjustDataInputAll_, int noOfItems_, bool letApplicationDecide_)
        {
            int result = 0;
            int inputSize = 0;
            int outputSize = 0;
            IntPtr hdc = this.CreateHDC(displayName_);
            if (IntPtr.Zero != hdc)
            {
                Gdi32APIVA.CWDDECMD_SETMMACEDATA_ADJUSTINPUTALL inputCommand = new Gdi32APIVA.CWDDECMD_SETMMACEDATA_ADJUSTINPUTALL();

                // The header and set block are first built in a plain CWDDECMD_SETMMACEDATA,
                // because InitMMACESetInfo takes that type, and are then copied into the larger
                // command that also carries the data.
                Gdi32APIVA.CWDDECMD_SETMMACEDATA inputCommandVaSetCommandPreDataTmp = new Gdi32APIVA.CWDDECMD_SETMMACEDATA();
                InitMMACESetInfo(ref inputCommandVaSetCommandPreDataTmp, (int)Gdi32APIVA.BrightnessContrastHue.MMACESETBRIGHTNESSCONTRASTHUECOMPONENT, Marshal.SizeOf(adjustDataInputAll_.AdjustInput1), noOfItems_, letApplicationDecide_, 0, ref inputSize);
                inputCommand.cmd = inputCommandVaSetCommandPreDataTmp.cmd;
                inputCommand.VASetCommand = inputCommandVaSetCommandPreDataTmp.VASetCommand;

                // The data follows the header and set block in the same struct, and this matches
                // the input size that InitMMACESetInfo counted.
                inputCommand.DataInput = adjustDataInputAll_;

                // No output is read back: outputSize stays 0, and an empty IntPtr fills the output
                // argument.
                IntPtr outputTmp = new IntPtr();
                result = Gdi32APIVA.ExtEscape(hdc, (int)Gdi32APIVA.EscapeCodes.MMACE_ESCAPE_EXTENSION_INTERFACE, inputSize, ref inputCommand, outputSize, ref outputTmp);

                this.DeleteHDC(hdc);
            }
            else
            {
                result = (int)Gdi32APIVA.EResult.FAIL;
            }
            return this.GetVACallResult(result);
        }

        /// <summary>
        /// Same flow as VAGetAdjustInfo, but it asks for the deinterlacing component and fills
        /// deIntInfoAll_.
        /// </summary>
        internal override int VAGetDeIntlacingInfo(string displayName_, ref Gdi32APIVA.DEINTINFOALL deIntInfoAll_)
        {
            int result = 0;

            int inputSize = 0;
            int outputSize = 0;
            IntPtr hdc = this.CreateHDC(displayName_);
            if (IntPtr.Zero != hdc)
            {
                Gdi32APIVA.CWDDECMD_GETMMACEINFO inputCommand = new Gdi32APIVA.CWDDECMD_GETMMACEINFO();
                InitMMACEGetInfo(ref inputCommand, (int)Gdi32APIVA.BrightnessContrastHue.MMACEGETDEINTERLACINGCOMPONENT, 0, ref inputSize);

                outputSize = Marshal.SizeOf(deIntInfoAll_);
                result = Gdi32APIVA.ExtEscape(hdc, (int)Gdi32APIVA.EscapeCodes.MMACE_ESCAPE_EXTENSION_INTERFACE, inputSize, ref inputCommand, outputSize, ref deIntInfoAll_);

                this.DeleteHDC(hdc);
            }
            else
            {
                result = (int)Gdi32APIVA.EResult.FAIL;
            }
            return this.GetVACallResult(result);
        }

        /// <summary>
        /// Same flow as VASetAdjustData for the deinterlacing component, with the per-item size
        /// taken from DeIntInput1.
        /// </summary>
        internal override int VASetDeIntLacingData(string displayName_, Gdi32APIVA.DEINTINPUTALL deIntDataInputAll_, int noOfItems_, bool letApplicationDecide_)
        {
            int result = 0;
            int inputSize = 0;
            int outputSize = 0;
            IntPtr hdc = this.CreateHDC(displayName_);
            if (IntPtr.Zero != hdc)
            {
                Gdi32APIVA.CWDDECMD_SETMMACEDATA_DEINTINPUTALL inputCommand = new Gdi32APIVA.CWDDECMD_SETMMACEDATA_DEINTINPUTALL();

                Gdi32APIVA.CWDDECMD_SETMMACEDATA inputCommandVaSetCommandPreDataTmp = new Gdi32APIVA.CWDDECMD_SETMMACEDATA();
                InitMMACESetInfo(ref inputCommandVaSetCommandPreDataTmp, (int)Gdi32APIVA.BrightnessContrastHue.MMACESETDEINTERLACINGCOMPONENT, Marshal.SizeOf(deIntDataInputAll_.DeIntInput1), noOfItems_, letApplicationDecide_, 0, ref inputSize);
                inputCommand.cmd = inputCommandVaSetCommandPreDataTmp.cmd;
                inputCommand.VASetCommand = inputCommandVaSetCommandPreDataTmp.VASetCommand;

                inputCommand.DataInput = deIntDataInputAll_;

                IntPtr outputTmp = new IntPtr();
                result = Gdi32APIVA.ExtEscape(hdc, (int)Gdi32APIVA.EscapeCodes.MMACE_ESCAPE_EXTENSION_INTERFACE, inputSize, ref inputCommand, outputSize, ref outputTmp);

                this.DeleteHDC(hdc);
            }
            else
            {
                result = (int)Gdi32APIVA.EResult.FAIL;
            }
            return this.GetVACallResult(result);
        }


        /// <summary>
        /// Fills the header with the MMACEGET escape code and the index, fills the get block with
        /// the component code, then writes the combined size to both the header and inputSize_.
        /// </summary>
        private void InitMMACEGetInfo(ref Gdi32APIVA.CWDDECMD_GETMMACEINFO inputCommand_, int vAGetCommandNumber_, int index_, ref int inputSize_)
        {
            inputCommand_.cmd = new Gdi32APIVA.CWDDECMD();
            inputCommand_.VAGetCommand = new Gdi32APIVA.GETMMACEINFO();
            this.InitcmdStruct(ref inputCommand_.cmd, (uint)Gdi32APIVA.EscapeCode.MMACEGET, index_);
            this.InitEscapeVAGetCommandStruct(ref inputCommand_.VAGetCommand, (uint)vAGetCommandNumber_);
            // Example: if the header marshals to 12 bytes and the get block to 32, ulSize and
            // inputSize_ both become 44.
            inputCommand_.cmd.ulSize = (uint)(Marshal.SizeOf(inputCommand_.cmd) + Marshal.SizeOf(inputCommand_.VAGetCommand));
            inputSize_ = (int)inputCommand_.cmd.ulSize;
        }

        private void InitMMACESetInfo(ref Gdi32APIVA.CWDDECMD_SETMMACEDATA inputCommand_, int vASetCommandNumber_,
                                                 int oneItemDataSize_, int noOfItems_, bool letApplicationDecide_,
                                                 int index_, ref int inputSize_)
        {

            inputCommand_.cmd = new Gdi32APIVA.CWDDECMD();
            inputCommand_.VASetCommand = new Gdi32APIVA.SETMMACEDATA();
            this.InitcmdStruct(ref inputCommand_.cmd, (uint)Gdi32APIVA.EscapeCode.MMACESET, index_);
            this.InitEscapeVASetCommandStruct(ref inputCommand_.VASetCommand, (uint)vASetCommandNumber_, noOfItems_, letApplicationDecide_);
            // Example: a 12-byte header, a 32-byte set block and three 16-byte items give 12 + 32
            // + 48 = 92 bytes of input.
            inputCommand_.cmd.ulSize = (uint)(Marshal.SizeOf(inputCommand_.cmd) + Marshal.SizeOf(inputCommand_.VASetCommand) + oneItemDataSize_ * noOfItems_);
            inputSize_ = (int)inputCommand_.cmd.ulSize;
        }

        private void InitcmdStruct(ref Gdi32APIVA.CWDDECMD cmd_, uint escapeCode_, int index_)
        {
            cmd_.ulEscape32 = escapeCode_;
            // The index is cast to uint, so a negative index_ becomes a large unsigned value.
            cmd_.ulIndex = (uint)index_;
        }

        private void InitEscapeVAGetCommandStruct(ref Gdi32APIVA.GETMMACEINFO vAGetCommand_, uint mMACECode_)
        {
            // The block records its own marshaled size, and a get carries a count of 0.
            vAGetCommand_.ulSize = (uint)Marshal.SizeOf(vAGetCommand_);
            vAGetCommand_.ulCount = 0;
            vAGetCommand_.mmaceFlag = (Gdi32APIVA.MMACECOMPONENT)mMACECode_;
            vAGetCommand_.ulPadding = new uint[5];
        }

        private void InitEscapeVASetCommandStruct(ref Gdi32APIVA.SETMMACEDATA vASetCommand_, uint mMACECode_, int noOfItems_, bool letApplicationDecide_)
        {
            vASetCommand_.ulSize = (uint)Marshal.SizeOf(vASetCommand_);
            // The count tells the driver how many data items follow the set block.
            vASetCommand_.ulCount = (uint)noOfItems_;
            vASetCommand_.mmaceFlag = (Gdi32APIVA.MMACECOMPONENT)mMACECode_;
            // boEnable is the inverse of letApplicationDecide_: passing false sets it to true, and
            // passing true sets it to false.
            if (!letApplicationDecide_)
            {
                vASetCommand_.boEnable = true;
            }
            else
            {
                vASetCommand_.boEnable = false;
            }
            // The set block gets a four-element padding array, while the get block gets five.
            vASetCommand_.ulPadding = new uint[4];
        }

        /// <summary>
        /// Maps the escape return to the DEM error scheme so that callers can compare it with
        /// EDemErrorCodeNO_ERR.
        /// </summary>
        private int GetVACallResult(int returnValue_)
        {
            if (returnValue_ == (int)Gdi32APIVA.EResult.SUCCESSED)
            {
                return (int)EDemErrorCode.EDemErrorCodeNO_ERR;
            }
            else
            {
                return returnValue_;
            }
        }
    }
}
