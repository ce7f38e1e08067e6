using System;
using System.Reflection;
using System.Collections;

using PRIRETIA.ACE.DEM.Foundation;

namespace PRIRETIA.ACE.DEM.OS
{
    /// <summary>
    /// OS WDM interface.
    /// Parse the request and connect it to the DEM Interface
    /// </summary>
    public sealed class RALSANIX : IDEM
    {
        #region Constructors
        /// <summary>
        /// RALSANIX Constructor.
        /// </summary>
        public RALSANIX()
        {
            // Creation order matters: OAI must exist before the factory passes it to other DEM
            // constructors.
            try
            {
                //Create Adapter info before create OSInfo as OSInfo might
                //need Adapter count information.
                OAI = new OSAdapterInfo_0602();

                OI = new OSInfo_0602();

                // Both objects are registered under their full type name, which is the key that
                // GetDEMI looks up.
                AddToHashtable(OI.GetType().ToString(), OI);
                AddToHashtable(OAI.GetType().ToString(), OAI);

                DemShare demshare = new DemShare();
                // Without WMI support the adapter cache stays unset, and the index-based methods
                // return defaults or throw.
                if (demshare.GetOSWMISupport())
                {
                    OAI.RefreshAdapterInfo();
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the DEM name.
        /// </summary>
        public String Name
        {
            get { return "RALSANIX.DLL"; }
        }
        #endregion Properties

        #region Methods

        #region IDEM Members

        public IDEMI GetIDEMI(String demSupportedFeaturesString_)
        {
            IDEMI result = null;

            if (demSupportedFeaturesString_ != null && demSupportedFeaturesString_.Length > 0)
            {
                // Strips any namespace and "IDEM" from the name and looks it up under the full
                // type name. For example, "IDEMOSAdapterInfo_0602" becomes
                // "PRIRETIA.ACE.DEM.OS.OSAdapterInfo_0602", the key the constructor registered.
                result = this.GetDEMI(GetType().Namespace + "." + demSupportedFeaturesString_.Substring(demSupportedFeaturesString_.LastIndexOf('.') + 1).Replace("IDEM", ""));
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Returns the relevant DEM object, creating it through DEMObjectFactory
        /// if it is not already registered.
        /// </summary>
        /// <param name="sDemObject_"> string that represents the DEM object;
        /// it also acts as the key to retrieve the relevant object from hashtable</param>
        /// <returns>
        /// An instance of the relevant DEM Object, else null.
        /// </returns>
        private IDEMI GetDEMI(String sDemObject_)
        {
            // get an instance of the Demobject from the HashTable
            // if it is not there, call the DEMObjectFactory to get
            // the object and store it in hashtable
            object obj = null;
            WeakReference weakReference = DEMObjects[sDemObject_] as WeakReference;
            // The hashtable holds weak references only; OI and OAI stay alive through the fields,
            // but factory-made objects can be collected and are then created again. Target is read
            // once, so an object collected after any earlier check is created again too.
            if ((null == weakReference) || (null == (obj = weakReference.Target)))
            {
                obj = DEMObjectFactory(sDemObject_);
                if (null != obj)
                {
                    AddToHashtable(sDemObject_, obj);
                }
            }

            return (obj as IDEMI);
        }

        /// <summary>
        /// Create the DEMI object - DEMOI, DEMOAI.
        /// </summary>
        /// <param name="sDemObject_">DEMI object string.</param>
        /// <returns>Created DEMI object if found,otherwise null.</returns>
        private object DEMObjectFactory(String sDemObject_)
        {
            object obj = null;

            // get the type of the demObject that needs to be created 
            Type demObjectType = Type.GetType(sDemObject_, false);

            // make sure sObject is a valid loadable type
            if (null != demObjectType)
            {
                ConstructorInfo[] constructorInfoObjs = demObjectType.GetConstructors();

                // make sure only oneconstructor is present since we use one parameter constructor
                if (constructorInfoObjs.Length == 1)
                {
                    ParameterInfo[] paramInfoObjs = constructorInfoObjs[0].GetParameters();

                    try
                    {
                        // make sure only one parameter is present for the constructor
                        if (paramInfoObjs.Length == 1)
                        {
                            // create and return the demobject
                            obj = constructorInfoObjs[0].Invoke(new Object[] { this.OAI });
                        }
                    }
                    catch (Exception e)
                    {
                        // The message names the requested object; the cause is kept as the inner exception.
                        throw new Exception("Failed to create DEM Object '" + sDemObject_ + "'", e);
                    }
                }
            }

            return obj;
        }

        /// <summary>
        /// Add a key value pair to the DemObject hashtable
        /// </summary>
        /// <param name="key_">key string- either OSInfo_x_y or OSAdapterInfo_x_y</param>
        /// <param name="val_">created instamce of either OSInfo_x_y or OSAdapterInfo_x_y</param>
        private void AddToHashtable(String key_, Object val_)
        {
            WeakReference weakReference = new WeakReference(val_);
            // Overwrites any existing entry for the same key.
            DEMObjects[key_] = weakReference;
        }

        #endregion Methods

        #region Members

        ///<summary>Gets Dem Object instances.</summary>
        private OSInfo_0602 OI;

        ///<summary>Gets Dem Object instances</summary>
        private OSAdapterInfo_0602 OAI;

        /// <summary>
        /// Holds any created DEM objects for later reuse - starting at a capacity of 32.
        /// </summary>
        private Hashtable DEMObjects = new Hashtable(32);

        #endregion Members


    }
}
