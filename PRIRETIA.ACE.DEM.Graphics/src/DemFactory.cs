global using OSAdapterInfo = PRIRETIA.ACE.DEM.OS.OSAdapterInfo_0602;

using System;
using System.Collections;
using System.Reflection;

using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.DEM.OS;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// DEM graphics interface: creates the driver objects once and hands out the settings
    /// objects by interface name, each built on those drivers and the OS adapter information.
    /// </summary>
    public sealed class DemFactory : IDEM
    {
        #region Constructors
        /// <summary>
        /// Creates the adapter information and the CI, VA and DI drivers.
        /// </summary>
        public DemFactory()
        {
            try
            {
                OAI = new OSAdapterInfo();

                DemShare demshare = new DemShare();
                // As in the OS layer: without WMI support the adapter cache stays empty.
                if (demshare.GetOSWMISupport())
                {
                    OAI.RefreshAdapterInfo();
                }

                DemCI = new DemDriverXPCI();
                DemVA = new DemDriverXPVA();
                DemDI = new DemDriverXPDI();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion Constructors

        #region IDEM Members

        /// <summary>
        /// Strips "IDEM" from the interface name, e.g. "IDEMDriverSettings_0601" gives the
        /// DriverSettings_0601 object; null when no settings class has that name.
        /// </summary>
        public IDEMI GetIDEMI(String demSupportedFeaturesString_)
        {
            IDEMI result = null;

            if (demSupportedFeaturesString_ != null && demSupportedFeaturesString_.Length > 0)
            {
                result = this.GetDEMI(demSupportedFeaturesString_.Replace("IDEM", ""));
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Returns the settings object registered under the name, creating it on first use.
        /// </summary>
        private IDEMI GetDEMI(String sDemObject_)
        {
            object obj = DEMObjects[sDemObject_];
            if (null == obj)
            {
                obj = DEMObjectFactory(sDemObject_);
                if (null != obj)
                {
                    DEMObjects[sDemObject_] = obj;
                }
            }
            return (obj as IDEMI);
        }

        /// <summary>
        /// Builds the named settings class through its one public constructor, handing each
        /// parameter the driver object or adapter information of its type.
        /// </summary>
        private object DEMObjectFactory(String sDemObject_)
        {
            object obj = null;

            Type demObjectType = Type.GetType(typeof(DemFactory).Namespace + "." + sDemObject_, false);

            if ((null != demObjectType) && typeof(IDEMI).IsAssignableFrom(demObjectType))
            {
                ConstructorInfo[] constructorInfoObjs = demObjectType.GetConstructors();
                if (constructorInfoObjs.Length == 1)
                {
                    ParameterInfo[] paramInfoObjs = constructorInfoObjs[0].GetParameters();
                    object[] args = new object[paramInfoObjs.Length];
                    for (int i = 0; i < paramInfoObjs.Length; i++)
                    {
                        Type paramType = paramInfoObjs[i].ParameterType;
                        if (paramType == typeof(DemDriverDI))
                            args[i] = DemDI;
                        else if (paramType == typeof(DemDriverCI))
                            args[i] = DemCI;
                        else if (paramType == typeof(DemDriverVA))
                            args[i] = DemVA;
                        else if (paramType == typeof(OSAdapterInfo))
                            args[i] = OAI;
                    }
                    try
                    {
                        obj = constructorInfoObjs[0].Invoke(args);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Failed to create DEM Object '" + sDemObject_ + "'", e);
                    }
                }
            }

            return obj;
        }

        #region Fields
        private OSAdapterInfo OAI;
        private DemDriverCI DemCI;
        private DemDriverVA DemVA;
        private DemDriverDI DemDI;
        private Hashtable DEMObjects = new Hashtable();
        #endregion
    }
}
