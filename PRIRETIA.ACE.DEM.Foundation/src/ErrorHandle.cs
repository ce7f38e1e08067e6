namespace PRIRETIA.ACE.DEM.Foundation.ErrorHandle
{
    /// <summary>
    /// Status a device layer call returns; SUCCESS is 0, like the driver's own "OK" codes
    /// </summary>
    public enum DEMRetCode
    {
        SUCCESS = 0,
        ERROR = 1,
        RET_ON_DI_FAIL = 2,
        NOT_SUPPORTED = 3,
        INVALID_ARG = 4,
        GET_OVERLAY_GEN_INFO_ERROR = 5
    }
}
