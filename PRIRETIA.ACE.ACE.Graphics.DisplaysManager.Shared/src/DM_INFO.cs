using System;


namespace PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared
{
    /// <summary>
    /// Stores all the information about a single display manager controller including its active/primary/changed info
    /// modeinfo and linkinfo.
    /// Note that the access to the DM_INFO fields are NOT protected because the parent class DM will managed
    /// these.
    /// </summary>
    [Serializable]
    public sealed class DM_INFO
    {
        /// <summary>
        /// Adapter index from DEM (used for referencing a controller)
        /// </summary>
        public int DEMAdapterIndex;

        /// <summary>
        /// Current resolution and color depth information
        /// </summary>
        public ModeInfo ModeInfo;

        /// <summary>
        /// Current linkage information
        /// </summary>
        public MappingInfo MappingInfo;

        /// <summary>
        /// Discribe whether current Display Manager controller is active
        /// </summary>
        public bool IsActive;

        /// <summary>
        /// Discribe whether the current Display Manager controller is primary
        /// </summary>
        public bool IsPrimary;

        /// <summary>
        /// Need to reboot to put into effect
        /// </summary>
        public bool HasChanged;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="demAdapterIndex_">The given DEM adapter index</param>
        /// <param name="isActive_">true: active; false: inactive</param>
        /// <param name="isPrimary_">true: primary; false: not primary</param>
        /// <param name="modeinfo_">The mode info</param>
        /// <param name="hasChanged_">true: has changed; false: hasn't changed</param>
        public DM_INFO(int demAdapterIndex_, bool isActive_, bool isPrimary_, ModeInfo modeinfo_, bool hasChanged_)
        {
            // ----------------------------------------------------------------
            this.DEMAdapterIndex = demAdapterIndex_;

            // ModeInfo is a struct, so the assignment copies it. MappingInfo starts empty, with
            // controller indexes -1 and manner NotActive.
            this.IsActive = isActive_;

            this.IsPrimary = isPrimary_;

            this.ModeInfo = modeinfo_;

            this.MappingInfo = new MappingInfo();

            this.HasChanged = hasChanged_;
            // ----------------------------------------------------------------
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="demAdapterIndex_">The given DEM adapter index</param>
        /// <param name="isActive_">true: active; false: inactive</param>
        /// <param name="isPrimary_">true: primary; false: not primary</param>
        /// <param name="modeinfo_">The mode info</param>
        /// <param name="mappinginfo_">The mapping info</param>
        /// <param name="hasChanged_">true: has changed; false: hasn't changed</param>
        public DM_INFO(int demAdapterIndex_, bool isActive_, bool isPrimary_, ModeInfo modeinfo_, MappingInfo mappinginfo_, bool hasChanged_)
        {
            // ----------------------------------------------------------------
            this.DEMAdapterIndex = demAdapterIndex_;

            this.IsActive = isActive_;

            this.IsPrimary = isPrimary_;

            this.ModeInfo = modeinfo_;

            // The mapping is cloned rather than shared, and this sorts the caller's lists in
            // place.
            this.MappingInfo = new MappingInfo(mappinginfo_);

            this.HasChanged = hasChanged_;
            // ----------------------------------------------------------------
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dm_info_">The given instance</param>
        public DM_INFO(DM_INFO dm_info_)
        {
            // ----------------------------------------------------------------
            this.DEMAdapterIndex = dm_info_.DEMAdapterIndex;

            this.IsActive = dm_info_.IsActive;

            this.IsPrimary = dm_info_.IsPrimary;

            // The struct assignment copies the mode, so later changes to the source do not affect
            // this instance.
            this.ModeInfo = dm_info_.ModeInfo;

            this.MappingInfo = new MappingInfo(dm_info_.MappingInfo);

            this.HasChanged = dm_info_.HasChanged;
            // ----------------------------------------------------------------

        }


        /// <summary>
        /// Clone the given instance to current instance
        /// </summary>
        /// <param name="dminfo_">The given instance</param>
        /// <returns>true: clone OK; false: clone failure</returns>
        public bool CloneInfo(DM_INFO dminfo_)
        {
            // ----------------------------------------------------------------
            bool ret = true;
            // ----------------------------------------------------------------
            this.DEMAdapterIndex = dminfo_.DEMAdapterIndex;

            this.IsActive = dminfo_.IsActive;

            this.IsPrimary = dminfo_.IsPrimary;

            this.ModeInfo = dminfo_.ModeInfo;

            // The existing MappingInfo is filled in place rather than replaced, so other holders
            // of this object's reference see the new values. The source lists get sorted. The
            // method always returns true.
            this.MappingInfo.CloneInfo(dminfo_.MappingInfo);

            this.HasChanged = dminfo_.HasChanged;
            // ----------------------------------------------------------------
            return ret;
        }

        /// <summary>
        /// Comparing with another given instance
        /// </summary>
        /// <param name="dminfo_">The instance to be compared with</param>
        /// <param name="hasChangedChecked_">true: check "HasChanged" in comparing; false: do not check</param> 
        /// <param name="modePositionCheck_">true: check "modepositions" in ModeInfo comparing; false: do not check</param> 
        /// <param name="mappingOffConnectedCheck_">true: check "offconnected" in MappingInfo comparing; false: do not check</param> 
        /// <returns>true if equal; otherwise false</returns>
        public bool Equals(DM_INFO dminfo_, bool hasChangedChecked_, bool modePositionCheck_, bool mappingOffConnectedCheck_)
        {
            bool ret = false;

            // DEMAdapterIndex is not compared. The flags choose whether mode positions and
            // off-connected displays are included.
            if (this.IsActive == dminfo_.IsActive &&
                this.IsPrimary == dminfo_.IsPrimary &&
                this.ModeInfo.Equals(dminfo_.ModeInfo, modePositionCheck_) &&
                this.MappingInfo.Equals(dminfo_.MappingInfo, mappingOffConnectedCheck_))
            {
                ret = true;
            }

            // HasChanged can only turn a match into a mismatch, never the reverse.
            if (hasChangedChecked_)
            {
                if (ret && 
                    (this.HasChanged != dminfo_.HasChanged))
                {
                    ret = false;
                }
            }
            
            return ret;
        }
    }
}
