using System;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Base of the CI, DI and VA drivers: every escape is sent on a DC made for the display and
    /// released right after.
    /// </summary>
    public abstract class DemDriverBase
    {
        protected DemDriverBase()
        {
        }

        /// <summary>
        /// Creates a DC for the named display; IntPtr.Zero when the name is null or unknown.
        /// </summary>
        protected IntPtr CreateHDC(string displayName_)
        {
            if (null == displayName_)
            {
                return IntPtr.Zero;
            }
            return Gdi32API.CreateDC(null, displayName_, null, IntPtr.Zero);
        }

        protected void DeleteHDC(IntPtr hdc_)
        {
            Gdi32API.DeleteDC(hdc_);
        }
    }
}
