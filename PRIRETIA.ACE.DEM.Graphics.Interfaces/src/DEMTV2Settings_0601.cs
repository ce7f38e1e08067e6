/*
 * Sequential, serializable value records with no behaviour. Generic, enum, bool and bit-vector
 * item shapes each pair a default with a current value and an Adjustable flag.
 * TV2InfoSizeAndPosStruct and TV2InfoStruct compose those shapes into groups of settings.
 * TV2DDCStruct and TV2DisplayLimitsInfoStruct carry a display name, resolution and refresh limits.
 */
using System;
using System.Runtime.InteropServices;

//TV2 structs

namespace PRIRETIA.ACE.DEM.Graphics
{
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct TV2SingleItemBoolStruct
    {
        public bool DefaultValue;
        public bool CurrentValue;
        public bool Adjustable;  //Can this item be adjusted/changed?
    };

    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct TV2SingleItemEnumStruct
    {
        public int DefaultValue;
        public int CurrentValue;
        public bool Adjustable;  //Can this item be adjusted/changed?
    };

    /// <summary>
    /// Adds MinValue, MaxValue and Step to the default/current pair. As a plain struct it does not
    /// tie CurrentValue to that range.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct TV2SingleItemGenStruct
    {
        public int DefaultValue;
        public int CurrentValue;
        public int MinValue;
        public int MaxValue;
        public int Step;
        public bool Adjustable;  //Can this item be adjusted/changed?
    };

    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct TV2SingleItemRangeBitVectorStruct
    {
        public int DefaultValue;
        public int CurrentValue;
        /// <summary>
        /// Supported values are held as an int bit vector, which the enum shape lacks.
        /// </summary>
        public int SuppportedRangeBitVector;
        public bool Adjustable;  //Can this item be adjusted/changed?
    };

    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct TV2DDCStruct
    {
        public bool Supported;
        /// <summary>
        /// DisplayName is null in a default instance, and the other fields are zero or false.
        /// </summary>
        public string DisplayName;
        public int MaxResolutionX;
        public int MaxResolutionY;
        public int MaxRefreshRate;
    };

    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct TV2DisplayLimitsInfoStruct
    {
        public int MaxResolutionX;
        public int MaxResolutionY;
        public int MaxRefreshRate;
        /// <summary>
        /// This is an int flag, not a bool, so it can hold more than two values.
        /// </summary>
        public int UsePRIRETIAOverride;
    };

    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct TV2InfoSizeAndPosStruct
    {
        /// <summary>
        /// This is a flag for the whole group, separate from the Adjustable flag inside each nested
        /// item.
        /// </summary>
        public bool Adjustable;
        public TV2SingleItemGenStruct ScreenSizeVertical;
        public TV2SingleItemGenStruct ScreenSizeHorizontal;
        /// <summary>
        /// Positions use the enum shape with no range or step, while the two sizes above use the
        /// generic shape with a range.
        /// </summary>
        public TV2SingleItemEnumStruct ScreenPosVertical;
        public TV2SingleItemEnumStruct ScreenPosHorizontal;
    };

    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct TV2InfoStruct
    {
        public TV2SingleItemGenStruct Saturation;
        public TV2SingleItemGenStruct Contrast;
        public TV2SingleItemGenStruct LumaFlickerRemoval;
        public TV2SingleItemEnumStruct FilterControlSVideo;
        public TV2SingleItemEnumStruct FilterControlComp;
        public TV2SingleItemEnumStruct DotCrawl;
        public TV2SingleItemRangeBitVectorStruct VideoFormat;
        public TV2SingleItemGenStruct Overscan;
        /// <summary>
        /// Spelled SingalStandard here, while TVInfoStruct uses SignalStandard, so code copying
        /// between the two must use each spelling.
        /// </summary>
        public TV2SingleItemEnumStruct SingalStandard;
        public TV2SingleItemBoolStruct MultimediaPassThru;
    };
}
