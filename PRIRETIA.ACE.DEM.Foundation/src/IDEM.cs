using System;

namespace PRIRETIA.ACE.DEM.Foundation
{
    /// <summary>
    /// Marks an object that a device layer hands out
    /// </summary>
    public interface IDEMI
    {
    }

    /// <summary>
    /// A device layer: hands out its objects by interface name
    /// </summary>
    public interface IDEM
    {
        IDEMI GetIDEMI(string demInterfaceName_);
    }

    /// <summary>
    /// A device layer failure that its caller can recover from
    /// </summary>
    [Serializable]
    public class RecoverableDEMException : Exception
    {
    }
}
