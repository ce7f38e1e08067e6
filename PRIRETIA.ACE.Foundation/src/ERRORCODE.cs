namespace PRIRETIA.ACE.Foundation
{
    /// <summary>
    /// Result of a call that sets several features at once; SUCCESS is 0, like the driver's "OK".
    /// </summary>
    public enum ERRORCODE
    {
        SUCCESS = 0,
        FAILURETOSETSOMEFEATURES = 2
    }
}
