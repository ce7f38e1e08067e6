namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Fixed lengths of the arrays and strings in the structs the graphics interfaces hand out
    /// </summary>
    public static class PriretiaApiConstants
    {
        public const int MaxPossibleAdapterCount = 32;
        public const int MaxPossibleControllersCount = 2;
        public const int MaxPossibleNumOfLinks = 2;
        public const int MaxPossibleDisplaysCount = 8;
        public const int MaxDriverTypeName = 32;
        public const int MaxDriverReleaseName = 32;
        public const int MaxBIOSVersionValueName = 32;
        public const int MaxBIOSPartNumberName = 32;
        public const int MaxDriverNameLength = 256;
        public const int MaxDisplayNameString = 14;
        public const int GammaTableSize = 256;
    }

    /// <summary>
    /// Overdrive array lengths; the driver's power caps carry as many reserved entries
    /// </summary>
    public static class Constants
    {
        public const uint OVERDRIVE_NUMBER_OF_POWER_STATES_EX = 6;
        public const uint ADL_OVERDRIVE8_NUMBER_OF_RESERVED = 8;
    }
}
