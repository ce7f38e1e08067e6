namespace PRIRETIA.ACE.DEM.Graphics
{
    using System;

    /// <summary>
    /// Provide the basic DEM APIs.
    /// </summary>
    public class DemBase
    {
        /// <summary>
        /// Driver index error.
        /// </summary>
        internal const int DRIVER_INDEX_ERROR = -1;

        /// <summary>
        /// User defined display device name error.
        /// </summary>
        internal const int DISPLAY_DEVICE_NAME_ERROR = -2;

        /// <summary>
        /// User defined aspect name error.
        /// </summary>
        internal const int ASPECT_NAME_ERROR = -3;

        /// <summary>
        /// Tree Node error.
        /// </summary>
        internal const int TREE_NODE_ERROR = -4;

        /// <summary>
        /// HDC is NULL error.
        /// </summary>
        internal const int HDC_NULL_ERROR = -5;

        /// <summary>
        /// Controller index error.
        /// </summary>
        internal const int CONTROLLER_INDEX_ERROR = -6;

        /// <summary>
        /// Display index error.
        /// </summary>
        internal const int DISPLAY_INDEX_ERROR = -7;

        /// <summary>
        /// Driver path option error.
        /// </summary>
        internal const int DRIVER_PATH_OPTION_ERROR = -8;

        /// <summary>
        /// PowerPlay mode error.
        /// </summary>
        internal const int POWERPLAY_MODE_ERROR = -9;

        /// <summary>
        /// No LCD support error.
        /// </summary>
        internal const int NO_LCD_SUPPORT_ERROR = -10;

        /// <summary>
        /// Windows API failed.
        /// </summary>
        internal const int WIN_API_CALL_FAIL = -11;

        /// <summary>
        /// DEM generic's error.
        /// </summary>
        internal const int DEM_GENERAL_FAIL = -12;

        /// <summary>
        /// A class of DemDriverDI.
        /// </summary>
        protected DemDriverDI DemDI;

        /// <summary>
        /// A class of DemDriverCI.
        /// </summary>
        protected DemDriverCI DemCI;

        /// <summary>
        /// A class of DemDriverVA.
        /// </summary>
        protected DemDriverVA DemVA;

        /// <summary>
        /// A class of OSAdapterInfo.
        /// </summary>
        protected OSAdapterInfo AdapterInformation;

        /// <summary>
        /// The constructor of DemBase.
        /// </summary>
        public DemBase()
        {
        }

        /// <summary>
        /// The constructor of DemBase.
        /// </summary>
        /// <param name="demDITemp_">A reference to a DemDriverDI object</param>
        /// <param name="demCITemp_">A reference to a DemDriverCI object</param>
        /// <param name="adapterInformationTemp_">A reference to a OSAdapterInfo object</param>
        public DemBase(DemDriverDI demDITemp_, DemDriverCI demCITemp_, OSAdapterInfo adapterInformationTemp_)
        {
            // This overload leaves DemVA null, so members that use DemVA need an instance built
            // with the four-argument constructor.
            this.DemDI = demDITemp_;
            this.DemCI = demCITemp_;
            this.AdapterInformation = adapterInformationTemp_;
        }

        /// <summary>
        /// The constructor of DemBase.
        /// </summary>
        /// <param name="demDITemp_">A reference to a DemDriverDI object</param>
        /// <param name="demCITemp_">A reference to a DemDriverCI object</param>
        /// <param name="demVATemp_">A reference to a DemDriverVA object</param>
        /// <param name="adapterInformationTemp_">A reference to a OSAdapterInfo object</param>
        public DemBase(DemDriverDI demDITemp_, DemDriverCI demCITemp_, DemDriverVA demVATemp_, OSAdapterInfo adapterInformationTemp_)
        {
            this.DemDI = demDITemp_;
            this.DemCI = demCITemp_;
            this.DemVA = demVATemp_;
            this.AdapterInformation = adapterInformationTemp_;
        }

        /// <summary>
        /// Get the controller index.
        /// </summary>
        /// <param name="demAdapterIndex_">An index of adapter</param>
        /// <returns>Returns the controller index</returns>
        protected int GetControllerIndex(int demAdapterIndex_)
        {
            // Zero doubles as the fallback, so a display that owns no controller reports
            // controller 0, the same as one that owns the first controller.
            int returnControllerIndex = 0;

            try
            {
                Gdi32APIDI.CRTCOWNED crtcOwned = new Gdi32APIDI.CRTCOWNED();

                // get the controller owned data
                this.DemDI.DIGetDisplayCrtcOwner(this.AdapterInformation.GetDeviceName(demAdapterIndex_), ref crtcOwned);

                // Bit 0 is tested before bit 1, so when both controllers are owned the lower index
                // wins; an ownership mask of 3 returns 0.
                if (1 == (crtcOwned.ulOwnedCRTCs & 1))
                {
                    returnControllerIndex = 0;
                }
                else if (2 == (crtcOwned.ulOwnedCRTCs & 2))
                {
                    returnControllerIndex = 1;
                }
                else
                {
                    // Neither of the two low bits is set, so the result falls back to controller 0
                    // rather than an error code; callers cannot tell this case apart from a real
                    // owner of controller 0.
                    returnControllerIndex = 0;
                }
            }
            catch (Exception ex)
            {
                // Rethrowing as a plain Exception keeps only the message, so the original
                // exception type and stack trace are lost to callers.
                throw new System.Exception(ex.Message);
            }

            return returnControllerIndex;
        }

        /// <summary>
        /// Determine the true bitposition of the input value and save the result into output array.
        /// </summary>
        /// <param name="x_">The input value</param>
        /// <param name="y_">The output array</param>
        /// <returns>Returns the number of the true bitposition found</returns>
        protected int GetTrueBitPositionFromInt(int x_, ref int[] y_)
        {
            // The index counts the bits found and is also the next free slot in y_, so the array
            // must hold at least as many entries as set bits, up to 32, or the write throws and is
            // rethrown.
            int index = 0;
            int size = 0;

            try
            {
                // get how many bytes it uses for Int32 type
                size = System.Runtime.InteropServices.Marshal.SizeOf(x_) * 8; // 1 byte = 8 bit

                // find the true bit position
                for (int i = 0; i < size; i++)
                {
                    // At i = 31 the mask is int.MinValue and the masked value is negative, so the
                    // sign bit never passes the "> 0" test and is never reported; for example
                    // 0x80000001 yields only position 0.
                    if ((x_ & (0x1 << i)) > 0)
                    {
                        // Positions are written in ascending order; for example 0x14 writes 2 then
                        // 4 and returns 2, leaving later slots of y_ untouched.
                        y_[index] = i;
                        index++;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return index;
        }

        /// <summary>
        /// Get the number of true bit from an input value.
        /// </summary>
        /// <param name="x_">The input value</param>
        /// <returns>Returns the number of true bits</returns>
        protected int GetNoOfTrueBitFromInt(int x_)
        {
            // A zero input returns 0.
            int numberOfTrueBit = 0;
            int size = 0;

            try
            {
                // get how many bytes it uses for Int32 type
                size = System.Runtime.InteropServices.Marshal.SizeOf(x_) * 8; // 1 byte = 8 bit

                // find the true bit position
                for (int i = 0; i < size; i++)
                {
                    // The sign bit fails the "> 0" test, so a negative input is counted without
                    // bit 31; -1 gives 31, not 32.
                    if ((x_ & (0x1 << i)) > 0)
                    {
                        numberOfTrueBit++;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return numberOfTrueBit;
        }

        /// <summary>
        /// Get the position of the first true bit from an input value.
        /// </summary>
        /// <param name="x_">The input value</param>
        /// <returns>Returns the position of the first true bit</returns>
        protected int GetTheFirstTrueBitPositionFromInt(int x_)
        {
            // Zero is returned both when bit 0 is set and when no bit counted is set, so an input
            // of 0 cannot be told apart from 1.
            int theFirstTrueBit = 0;
            int size = 0;

            try
            {
                // get how many bytes it uses for Int32 type
                size = System.Runtime.InteropServices.Marshal.SizeOf(x_) * 8; // 1 byte = 8 bit

                // find the first true bit
                for (int i = 0; i < size; i++)
                {
                    if ((x_ & (0x1 << i)) > 0)
                    {
                        // For example 0x0C returns 2.
                        theFirstTrueBit = i;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return theFirstTrueBit;
        }

        /// <summary>
        /// Get the position of the second true bit from an input value.
        /// </summary>
        /// <param name="x_">The input value</param>
        /// <returns>Returns the position of the second true bit</returns>
        protected int GetTheSecondTrueBitPositionFromInt(int x_)
        {
            // -1 is returned when fewer than two counted bits are set, including for 0 and for
            // single-bit values.
            int theSecondTrueBit = -1;
            int size = 0;
            int numberOfTrueBit = 0;

            try
            {
                // get how many bytes it uses for Int32 type
                size = System.Runtime.InteropServices.Marshal.SizeOf(x_) * 8; // 1 byte = 8 bit

                // find the second true bit
                for (int i = 0; i < size; i++)
                {
                    if ((x_ & (0x1 << i)) > 0)
                    {
                        numberOfTrueBit++;

                        // Stops at the second set bit found from the low end; for example 0x16
                        // returns 2, since bit 1 is the first and bit 2 the second.
                        if (2 == numberOfTrueBit)
                        {
                            theSecondTrueBit = i;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return theSecondTrueBit;
        }

        /// <summary>
        /// Determine whether there exist the same element in an int array.
        /// </summary>
        /// <param name="arrayElement_">The int array</param>
        /// <returns>Returns true or false</returns>
        protected bool IsTheSameElementInArray(int[] arrayElement_)
        {
            // Compares every ordered pair, so the cost grows with the square of the length; an
            // empty or one-element array returns false.
            bool isTheSame = false;

            try
            {
                // get the length of the array
                int sizeOfArray = arrayElement_.GetLength(0);

                // to see if there exist the same elements in this array
                for (int i = 0; i < sizeOfArray; i++)
                {
                    for (int j = 0; j < sizeOfArray; j++)
                    {
                        if (i == j)
                        {
                            continue;
                        }

                        // negative values are not valid elements
                        if (arrayElement_[i] < 0 || arrayElement_[j] < 0)
                        {
                            // Negative entries are skipped, so two -1 placeholders never count as
                            // a match; for example {-1, -1, 3} returns false and {2, -1, 2}
                            // returns true.
                            continue;
                        }

                        // if it is equal, it means the value is the same
                        if (arrayElement_[i] == arrayElement_[j])
                        {
                            isTheSame = true;
                            break;
                        }
                    }

                    if (isTheSame)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return isTheSame;
        }

        /// <summary>
        /// Get the sum of the value that power of two.
        /// </summary>
        /// <param name="arrayElement_">The int array</param>
        /// <returns>Return the sum of Power two</returns>
        protected int GetSumOfPowerTwo(int[] arrayElement_)
        {
            // Each non-negative entry is treated as a bit position and turned into its power of
            // two, so this reverses GetTrueBitPositionFromInt; for example {0, 2, 4} gives 1 + 4 +
            // 16 = 21.
            int sumOfPowerTwo = 0;

            try
            {
                // get the length of the array
                int sizeOfArray = arrayElement_.GetLength(0);

                // add the Power of Two value together
                for (int i = 0; i < sizeOfArray; i++)
                {
                    // check if the value is valid
                    if (arrayElement_[i] < 0)
                    {
                        // Negative entries are skipped, so -1 placeholders in a partly filled
                        // array add nothing.
                        continue;
                    }

                    // The sum is not checked for overflow; a repeated position adds its power
                    // twice instead of acting as a bitwise OR, so {1, 1} gives 4, and position 31
                    // or above does not fit in an int.
                    sumOfPowerTwo += (int)(System.Math.Pow(2, arrayElement_[i]));
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return sumOfPowerTwo;
        }

        /// <summary>
        /// Convert an uint into two unshorts (High and Low unsigned shorts).
        /// </summary>
        /// <param name="i32_">An uint32 value</param>
        /// <param name="high16_">An unsigned short value of High</param>
        /// <param name="low16_">An unsigned short value of Low</param>
        protected void ConvertInt32ToTwoInt16(UInt32 i32_, ref UInt16 high16_, ref UInt16 low16_)
        {
            // For example 0x00120034 yields a high half of 0x0012 and a low half of 0x0034.
            high16_ = (UInt16)((i32_ & 0xFFFF0000) >> 16);
            low16_ = (UInt16)(i32_ & 0xFFFF);
        }
    }
}
