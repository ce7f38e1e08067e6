/*
 * Wraps one SDeviceCV2 snapshot and translates between its format settings and the adapter's
 * display mode for the three ResModes values 480p, 720p and 1080i. Mode detection and the
 * optimized check read the adapter's current mode from mode.Control.C and compare it with the
 * device's CustomFormats sizes and refresh rates. EnableMode edits the custom format flags and
 * pushes the whole device through iAspect.Put, while setOptimized writes the chosen sizes into the
 * adapter's mode.Control.L instead. The instance subscribes to the device aspect's change event on
 * construction, takes newer snapshots as they arrive, and unsubscribes when finalized.
 */
using PRIRETIA.ACE;
using PRIRETIA.ACE.CLI.Foundation;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;

using PRIRETIA.ACE.CLI.Aspect.DeviceCV.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceCV2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceProperty.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceProperty2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Caste.Graphics.Shared;

namespace PRIRETIA.MACE.Devices
{
    public class CVDevice2 : ICVDevice, IObserveAspectValueChanges
    {
        /// <summary>
        /// The current device snapshot. Every method reads through this field, so a newer snapshot
        /// stored by NotifyeeAspectValueChanges changes later results without re-creating the
        /// object.
        /// </summary>
        private SDeviceCV2    m_sDeviceCV   = null;
        /// <summary>
        /// Kept so the finalizer can remove the very delegate it added. A fresh NotifyAspect would
        /// wrap a different AspectValueChanges object and would not match on removal.
        /// </summary>
        private NotifyAspect notifyAspectValueChanges;

        public CVDevice2(SDeviceCV2 devicecv2)
        {
            notifyAspectValueChanges = null;
            
            m_sDeviceCV = devicecv2;

            // The delegate targets a new AspectValueChanges object built around this instance, not
            // a method of this class directly.
            notifyAspectValueChanges = new NotifyAspect(
              new AspectValueChanges( this ).NotifyAspectValueChanges);

            m_sDeviceCV.iAspect.AspectValueChanges += notifyAspectValueChanges;
        }

        ~CVDevice2()
        {
            // Removes the same delegate instance added in the constructor, from the iAspect of
            // whichever snapshot the field holds at that time.
            m_sDeviceCV.iAspect.AspectValueChanges -= notifyAspectValueChanges;
            notifyAspectValueChanges = null;
            
        }

        public bool isDeviceEnabled()
        {
            // True only for DeviceEnabled; any other DisplayState value reports disabled.
            return m_sDeviceCV.DeviceInfo.DisplayState == DeviceProperty2State.DeviceEnabled;
        } 
        
        /// <summary>
        /// Overwrites all three ref flags from one source picked by UseCustomSettings.Control.T:
        /// the custom settings' T side when it is set, otherwise the dongle settings. Returns true
        /// in every case.
        /// </summary>
        public bool getAvailFormats(ref bool b480p, ref bool b720p, ref bool b1080i)
        {
            //
            // get the current resolution format settings, so that we can tell the UI.
            //
            if (m_sDeviceCV.UseCustomSettings.Control.T)
            {
                b480p   = m_sDeviceCV.FormatSettings.CustomSettings.T.F_480p;
                b720p   = m_sDeviceCV.FormatSettings.CustomSettings.T.F_720p;
                b1080i  = m_sDeviceCV.FormatSettings.CustomSettings.T.F_1080i;
            }
            else
            {
                b480p   = m_sDeviceCV.FormatSettings.DongleSettings.F_480p;
                b720p   = m_sDeviceCV.FormatSettings.DongleSettings.F_720p;
                b1080i  = m_sDeviceCV.FormatSettings.DongleSettings.F_1080i;
            }

            return true;
   
        }

        /// <summary>
        /// Classifies the adapter's current mode by checking 480p first, then 1080i, then 720p. The
        /// first match wins, and anything else yields MODEUNKNOWN.
        /// </summary>
        public ResolutionLayer.ResModes getCurrentMode(SGraphicsAdapter SGAdapt)
        {
            // Both the base and the optimized sizes count for 1080i and 720p, so a mode with the
            // optimized 1080i width and height at VALID_REFRESH_RATE_1080p still returns
            // MODE1080I. 720p accepts only its single refresh rate.
            ModeInfo currentMode = SGAdapt.displaysManagerInfo.mode.Control.C;

            // 480p is recognized only by the fixed 640x480 at 60, not by any CustomFormats value.
            if ( currentMode.XRes == 640 
              && currentMode.YRes == 480 
              && currentMode.RefreshRate == 60)
            {
                //
                // The current resolution is 640X480@60
                //
                return ResolutionLayer.ResModes.MODE480P;
            }
            else if (
                  (currentMode.XRes == m_sDeviceCV.CustomFormats.VALID_BASE_MODE_WIDTH_1080i
                && currentMode.YRes == m_sDeviceCV.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i
                && (currentMode.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080i
                 || currentMode.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080p))
             || (currentMode.XRes == m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_WIDTH_1080i
                && currentMode.YRes == m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_HEIGHT_1080i
                && (currentMode.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080i
                 || currentMode.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080p))
             )
            {
                //
                // the current resolution is 1920X1080i@60/59.94
                // OR
                //
                // the current resolution is 1920X1080i@60/59.94
                //
                return ResolutionLayer.ResModes.MODE1080I;
            }
            else if (
                 (currentMode.XRes == m_sDeviceCV.CustomFormats.VALID_BASE_MODE_WIDTH_720p
                && currentMode.YRes == m_sDeviceCV.CustomFormats.VALID_BASE_MODE_HEIGHT_720p
                && currentMode.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_720p
                )
             || (currentMode.XRes == m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_WIDTH_720p
                && currentMode.YRes == m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_HEIGHT_720p
                && currentMode.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_720p)
             )
            {
                //
                // the current resolution is 1280X720p@60/59.94
                // OR
                //
                // the current resolution is 1280X720p@60/59.94
                //
                return ResolutionLayer.ResModes.MODE720P;
            }

            // Reached by any size or refresh rate that fits none of the three checks, for example
            // a 720p size with a refresh rate other than VALID_REFRESH_RATE_720p.
            return ResolutionLayer.ResModes.MODEUNKNOWN;
        }

        /// <summary>
        /// Turns on the custom format flag for one mode and commits it. The flag set starts from
        /// the dongle's flags when custom settings were off, or from the current custom flags when
        /// they were on; then the requested flag is set and the set is written back and pushed.
        /// Flags already set stay set, because this method never clears one.
        /// </summary>
        public bool EnableMode(ResolutionLayer.ResModes mode)
        {
            FormatsInfo SFormats;
            // Saved so the default case can restore UseCustomSettings.Control.T after the branch
            // below may have changed it.
            bool useCustom = m_sDeviceCV.UseCustomSettings.Control.T;
            //
            // We want to set only one mode at a time. Moreover, we are trying to set the mode flags, hence
            // UseCustomSettings has to be satisfied.
            //
            if (!m_sDeviceCV.UseCustomSettings.Control.T)
            {   
                //
                // Copy the RED database to GREEN
                //
                m_sDeviceCV.UseCustomSettings.Control.L = m_sDeviceCV.UseCustomSettings.Control.T;

                m_sDeviceCV.UseCustomSettings.Control.L = true;


                // From here UseCustomSettings.Control.T is true, matching the custom flags that
                // are about to be written.
                m_sDeviceCV.UseCustomSettings.Control.T = m_sDeviceCV.UseCustomSettings.Control.L;
                m_sDeviceCV.FormatSettings.CustomSettings.L = m_sDeviceCV.FormatSettings.CustomSettings.T;


                //
                // Since CV does not allow setting of any format out of the set of 720p, 1080i, and 480p, we know the
                // the state and the string might be out of sync, so let's touch all the flags.
                //
                SFormats = m_sDeviceCV.FormatSettings.CustomSettings.L;

                // All three flags are copied from the dongle, so the custom set starts equal to
                // what getAvailFormats reported before the switch. For example, dongle 720p on and
                // 1080i off stays that way until the switch below adds the requested mode.
                SFormats.F_480p     = m_sDeviceCV.FormatSettings.DongleSettings.F_480p;   //dont' care
                SFormats.F_720p     = m_sDeviceCV.FormatSettings.DongleSettings.F_720p;   //but copy it over
                SFormats.F_1080i    = m_sDeviceCV.FormatSettings.DongleSettings.F_1080i;  //but copy it over
            } else {
                // Custom settings are already in use, so the current T flags are the starting
                // point and formats enabled earlier are kept.
                m_sDeviceCV.FormatSettings.CustomSettings.L = m_sDeviceCV.FormatSettings.CustomSettings.T;
                SFormats = m_sDeviceCV.FormatSettings.CustomSettings.L;
            }

            //
            // Now push a change value..
            //
            switch (mode)
            {
                case ResolutionLayer.ResModes.MODE480P:
                    SFormats.F_480p = true;
                    break;
                case ResolutionLayer.ResModes.MODE720P:
                    SFormats.F_720p = true;
                    break;
                case ResolutionLayer.ResModes.MODE1080I:
                    SFormats.F_1080i = true;
                    break;
                // Any other mode, including MODEUNKNOWN, returns before the commit, so nothing is
                // written to the device; the custom-settings switch is set back.
                default:
                    m_sDeviceCV.UseCustomSettings.Control.T = useCustom;
                    return false;
            }                
           
            //
            // Now commit the change.
            //
            m_sDeviceCV.FormatSettings.CustomSettings.T = SFormats;
            // Put follows the assignment so the pushed device carries both the new flags and any
            // UseCustomSettings change made above.
            m_sDeviceCV.iAspect.Put(m_sDeviceCV);

            // Returns true once Put has been called; the outcome of that call is not checked here.
            return true;
        }

        /// <summary>
        /// Maps a mode to the base size and refresh rate used for it. 480p is fixed at 640x480 at
        /// 60, and the others come from CustomFormats. MODEUNKNOWN and any unlisted value give
        /// null.
        /// </summary>
        public ResolutionLayer.Resolution getResolution(ResolutionLayer.ResModes mode)
        {
            if (mode == ResolutionLayer.ResModes.MODEUNKNOWN)
                return null;

            ResolutionLayer.Resolution resolution = null;

            switch (mode)
            {
                case ResolutionLayer.ResModes.MODE480P:
                    resolution = new ResolutionLayer.Resolution(
                        640,
                        480,
                        60
                        );
                    break;
                case ResolutionLayer.ResModes.MODE720P:
                    resolution = new ResolutionLayer.Resolution(
                        m_sDeviceCV.CustomFormats.VALID_BASE_MODE_WIDTH_720p,
                        m_sDeviceCV.CustomFormats.VALID_BASE_MODE_HEIGHT_720p,
                        m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_720p
                        );
                    break;
                case ResolutionLayer.ResModes.MODE1080I:
                    // Uses only VALID_REFRESH_RATE_1080i, although getCurrentMode also accepts the
                    // 1080p rate for this mode.
                    resolution = new ResolutionLayer.Resolution(
                        m_sDeviceCV.CustomFormats.VALID_BASE_MODE_WIDTH_1080i,
                        m_sDeviceCV.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i,
                        m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080i
                        );
                    break;
            }

            return resolution;
        }

        /// <summary>
        /// Returns 1 when the current mode is a base 1080i or 720p size, 0 when it is an optimized
        /// size, and 2 otherwise, which includes 640x480. The base test runs first, so a size that
        /// appears in both sets reports 1.
        /// </summary>
        public int getOptimized(SGraphicsAdapter SGAdapt)
        {
            ModeInfo currentMode = SGAdapt.displaysManagerInfo.mode.Control.C;
            //
            // Determine if a RP resolution is set
            //
            if (
                (currentMode.XRes == m_sDeviceCV.CustomFormats.VALID_BASE_MODE_WIDTH_1080i
                && currentMode.YRes == m_sDeviceCV.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i
                && (currentMode.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080i
                  || currentMode.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080p))
                || (currentMode.XRes == m_sDeviceCV.CustomFormats.VALID_BASE_MODE_WIDTH_720p
                && currentMode.YRes == m_sDeviceCV.CustomFormats.VALID_BASE_MODE_HEIGHT_720p
                && currentMode.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_720p)
                )
            {
                return 1;
            }
            else if (
                 (currentMode.XRes == m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_WIDTH_1080i
                && currentMode.YRes == m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_HEIGHT_1080i
                && (currentMode.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080i
                  || currentMode.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080p))
                 || (currentMode.XRes == m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_WIDTH_720p
                && currentMode.YRes == m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_HEIGHT_720p
                && currentMode.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_720p)
                )
            {
                return 0;
            } else {
                return 2;
            }
        }

        /// <summary>
        /// Writes the base or optimized size and refresh rate for 1080i or 720p into the adapter's
        /// mode.Control.L, choosing by bOptimzied. Nothing here pushes those values. It returns
        /// false in every case, and 480p or any other mode changes nothing.
        /// </summary>
        public bool setOptimized(ResolutionLayer.ResModes mode, bool bOptimzied, SGraphicsAdapter SGAdapt)
        {
            switch (mode)
            {
                case ResolutionLayer.ResModes.MODE1080I:
                    if (bOptimzied)
                    {
                        SGAdapt.displaysManagerInfo.mode.Control.L.XRes = m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_WIDTH_1080i;
                        SGAdapt.displaysManagerInfo.mode.Control.L.YRes = m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_HEIGHT_1080i;
                        // Both the optimized and base 1080i entries use VALID_REFRESH_RATE_1080i;
                        // the 1080p rate is never written here.
                        SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080i;
                    }
                    else
                    {
                        SGAdapt.displaysManagerInfo.mode.Control.L.XRes = m_sDeviceCV.CustomFormats.VALID_BASE_MODE_WIDTH_1080i;
                        SGAdapt.displaysManagerInfo.mode.Control.L.YRes = m_sDeviceCV.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i;
                        SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080i;
                    }
                    break;
                case ResolutionLayer.ResModes.MODE720P:
                    if (bOptimzied)
                    {
                        SGAdapt.displaysManagerInfo.mode.Control.L.XRes = m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_WIDTH_720p;
                        SGAdapt.displaysManagerInfo.mode.Control.L.YRes = m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_HEIGHT_720p;
                        SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_720p;
                    }
                    else
                    {
                        SGAdapt.displaysManagerInfo.mode.Control.L.XRes = m_sDeviceCV.CustomFormats.VALID_BASE_MODE_WIDTH_720p;
                        SGAdapt.displaysManagerInfo.mode.Control.L.YRes = m_sDeviceCV.CustomFormats.VALID_BASE_MODE_HEIGHT_720p;
                        SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_720p;
                    }
                    break;
            }

            return false;
        }

        //
        // implement IObserveAspectValueChanges
        //
        public virtual void NotifyeeAspectValueChanges(SAspect newSAspect)
        {
            
            // Null notifications are ignored. Otherwise the snapshot is swapped only when
            // isNewerThan reports the incoming one as newer, so stale or repeated notifications
            // leave m_sDeviceCV as it is.
            if (null != newSAspect)
            {
                SDeviceCV2 sDevice = newSAspect as SDeviceCV2;

                if (sDevice.isNewerThan(m_sDeviceCV))
                {
                    m_sDeviceCV = sDevice;
                }
            }
        }
    }

}
