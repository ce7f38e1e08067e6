/*
 * Sequential, serializable colour entry of four 16-bit unsigned fields: red, green, blue and a
 * reserved slot.
 */
using System;
using System.Runtime.InteropServices;

//Colour structs

namespace PRIRETIA.ACE.DEM.Graphics
{
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct RGBTRPL16
    {
        public ushort RgbtRed;
        public ushort RgbtGreen;
        public ushort RgbtBlue;
        public ushort Reserved;
    };
}
