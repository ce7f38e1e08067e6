/*
 * Sequential, serializable record holding a support flag, a display name, and the maximum
 * resolution and refresh rate for a display.
 */
using System;
using System.Runtime.InteropServices;

//LCD structs

namespace PRIRETIA.ACE.DEM.Graphics
{
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct LCDDDCStruct
    {
        public bool Supported;
        public string DisplayName;
        public int MaxResolutionX;
        public int MaxResolutionY;
        public int MaxRefreshRate;
    };
}
