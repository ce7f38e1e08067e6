/*
 * Sequential, serializable TV records built from the shared SingleItem shapes. TVInfoStruct gives
 * every setting, including size and position, its own default/current item. TVDDCStruct and
 * TVDisplayLimitsInfoStruct carry a name, resolution and refresh limits.
 */
using System;
using System.Runtime.InteropServices;

//TV structs

namespace PRIRETIA.ACE.DEM.Graphics
{
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct TVDDCStruct
    {
        public bool Supported;
        public string DisplayName;
        public int MaxResolutionX;
        public int MaxResolutionY;
        public int MaxRefreshRate;
    };

    /// <summary>
    /// UsePRIRETIAOverride is an int flag, not a bool.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct TVDisplayLimitsInfoStruct
    {
        public int MaxResolutionX;
        public int MaxResolutionY;
        public int MaxRefreshRate;
        public int UsePRIRETIAOverride;
    };

    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct TVInfoStruct
    {
        public SingleItemGenStruct Saturation;
        public SingleItemGenStruct Contrast;
        public SingleItemGenStruct ScreenSizeVertical;
        public SingleItemGenStruct ScreenSizeHorizontal;
        /// <summary>
        /// Unlike TV2InfoSizeAndPosStruct, screen positions here use SingleItemGenStruct, which has
        /// a range and step, rather than an enum item.
        /// </summary>
        public SingleItemGenStruct ScreenPosVertical;
        public SingleItemGenStruct ScreenPosHorizontal;
        public SingleItemGenStruct LumaFlickerRemoval;
        public SingleItemEnumStruct FilterControlSVideo;
        public SingleItemEnumStruct FilterControlComp;
        public SingleItemEnumStruct DotCrawl;
        /// <summary>
        /// VideoFormat uses the bit-vector shape, whose SuppportedRangeBitVector lists the allowed
        /// values.
        /// </summary>
        public SingleItemRangeBitVectorStruct VideoFormat;
        public SingleItemGenStruct Overscan;
        public SingleItemEnumStruct SignalStandard;
        public SingleItemBoolStruct MultimediaPassThru;
    };
}
