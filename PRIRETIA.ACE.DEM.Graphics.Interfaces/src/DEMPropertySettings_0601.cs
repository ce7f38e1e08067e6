/*
 * Sequential, serializable data records that group named string properties into one read-only and
 * one read-write pair.
 */
using System;
using System.Runtime.InteropServices;

//Property structs

namespace PRIRETIA.ACE.DEM.Graphics
{
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct PropertyEntity
    {
        /// <summary>
        /// All three strings are null in a default-constructed entry.
        /// </summary>
        public string PropertyName;
        public string SubKeyName;
        public string PropertyValue;
    };

    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct PropertySetting
    {
        public PropertyEntity ReadOnly;
        public PropertyEntity WriteRead;
    };
}
