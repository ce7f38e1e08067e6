/*
 * Adapts an SDeviceDFP2 aspect to IDFPDevice, translating between the graphics adapter's display
 * mode and the 480p, 720p, 1080i and 1080p modes of ResolutionLayer. A mode is recognised first by
 * comparing width, height and refresh rate with the validated base-mode constants of
 * CustomFormats. Failing that, the custom-format list is searched; each entry carries its own mode
 * size and the base mode it derives from. Troubleshoot flags are read from the T side of
 * TroubleShootControls, and changes are staged through L before being written back and Put. The
 * held aspect is replaced whenever a newer value is notified, so each method reads the latest
 * snapshot received.
 */
using System;
using static PRIRETIA.MACE.ResolutionLayer;

namespace PRIRETIA.MACE.Devices
{
    /// <summary>
    /// Subscribes itself to aspect change notifications for its whole lifetime; the finalizer is
    /// the only place that unsubscribes.
    /// </summary>
    public class CDFPDevice2 : IDFPDevice, PRIRETIA.ACE.CLI.Foundation.IObserveAspectValueChanges
    {
        /// <summary>
        /// Current snapshot of the device aspect; NotifyeeAspectValueChanges replaces it when a
        /// newer one arrives, so values read in one call may differ from the next.
        /// </summary>
        private PRIRETIA.ACE.CLI.Aspect.DeviceDFP2.Graphics.Shared.SDeviceDFP2 m_sDeviceDFP;
        /// <summary>
        /// Kept so the finalizer can remove exactly the delegate instance that was added to
        /// AspectValueChanges.
        /// </summary>
        private PRIRETIA.ACE.CLI.Foundation.NotifyAspect notifyAspectValueChanges;
        public CDFPDevice2(PRIRETIA.ACE.CLI.Aspect.DeviceDFP2.Graphics.Shared.SDeviceDFP2 devicedfp)
        {
            notifyAspectValueChanges = null;
            m_sDeviceDFP = devicedfp;
            // The delegate is bound to an AspectValueChanges wrapper built around this observer,
            // not directly to a method of this class.
            notifyAspectValueChanges = new PRIRETIA.ACE.CLI.Foundation.NotifyAspect(new PRIRETIA.ACE.CLI.Foundation.AspectValueChanges(this).NotifyAspectValueChanges);
            m_sDeviceDFP.iAspect.AspectValueChanges += notifyAspectValueChanges;
        }
        ~CDFPDevice2()
        {
            // Runs only when the object is collected, so until then the subscription stays active.
            m_sDeviceDFP.iAspect.AspectValueChanges -= notifyAspectValueChanges;
            notifyAspectValueChanges = null;
        }

        #region IDFPDevice Members

        public bool isDeviceEnabled()
        {
            // True only for the DisplayEnabled state; any other display state counts as disabled.
            return (m_sDeviceDFP.DeviceInfo.DisplayState == PRIRETIA.ACE.CLI.Aspect.DeviceProperty2.Graphics.Shared.DeviceProperty2State.DisplayEnabled);
        }

        /// <summary>
        /// b480p is only ever set to true, never cleared, so callers must initialise it; the other
        /// three flags are always overwritten with the troubleshoot values. The result is always
        /// true.
        /// </summary>
        public bool getAvailFormats(ref bool b480p, ref bool b720p,
            ref bool b1080i, ref bool b1080p, PRIRETIA.ACE.CLI.Caste.Graphics.Shared.SGraphicsAdapter SGAdapt)
        {
            PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared.ModeInfo[] modeList = SGAdapt.displaysManagerInfo.modeList; 

            foreach (PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared.ModeInfo typeMode in modeList)
            {
                // Only an exact 640x480 at 60 Hz entry counts; a list holding 640x480 at 75 Hz
                // alone leaves b480p unchanged.
                if (typeMode.YRes == 480 && typeMode.XRes == 640 && typeMode.RefreshRate == 60)
                {
                    b480p = true;
                }
            }

            // Availability of 720p, 1080i and 1080p comes from the current troubleshoot force
            // flags, not from the adapter's mode list.
            PRIRETIA.ACE.CLI.Aspect.DeviceDFP2.Graphics.Shared.TroubleShoot ts = m_sDeviceDFP.TroubleShootControls.Control.T;
            b720p = ts.bForce720TroubleShoot;
            b1080i = ts.bForce1080TroubleShoot;
            b1080p = ts.bForce1080pTroubleShoot;

            return true;
        }

        /// <summary>
        /// Returns MODEUNKNOWN when the current mode is neither a validated base mode nor a custom
        /// format derived from one; MODE480P is never returned here.
        /// </summary>
        public ResolutionLayer.ResModes getCurrentMode(PRIRETIA.ACE.CLI.Caste.Graphics.Shared.SGraphicsAdapter SGAdapt)
        {
            ResModes retVal = ResModes.MODEUNKNOWN;

            // Reads the C side of the adapter's mode control as the current mode.
            PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared.ModeInfo currentMode = SGAdapt.displaysManagerInfo.mode.Control.C;

            // First check for the validated modes:

            if (currentMode.YRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i &&
                currentMode.XRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080i &&
                currentMode.RefreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080i)
            {
                // Validated modes are tried in the order 1080i, 1080p, 720p, so if two of them
                // share the same width, height and refresh rate, 1080i wins.
                retVal = ResolutionLayer.ResModes.MODE1080I;
            }
            else if (currentMode.YRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080p &&
                    currentMode.XRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080p &&
                    currentMode.RefreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080p)
            {
                retVal = ResolutionLayer.ResModes.MODE1080P;
            }
            else if (currentMode.YRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_720p  &&
                    currentMode.XRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_720p &&
                    currentMode.RefreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_720p)
            {
                retVal = ResolutionLayer.ResModes.MODE720P;
            }
            
            else
            {   //  Check for the custom formats:
                // The current mode is not a base mode, so look for a custom format whose own size
                // and refresh equal it, then classify it by the base mode it derives from.
                int iTotalFormats = m_sDeviceDFP.CustomFormats.Control.C.Count;
                for (int i = 0; i < iTotalFormats; i++)
                {
                    PRIRETIA.ACE.CLI.Aspect.CustomFormats.Graphics.Shared.DisplayCustomizedMode cFormat =
                        m_sDeviceDFP.CustomFormats.Control.C.GetFormatAt(i);


                    // The loop does not stop at a match, so if several custom formats match the
                    // current mode, the last one that also matches a base mode decides the result.
                    if (cFormat.modeHeight == currentMode.YRes &&
                        cFormat.modeWidth == currentMode.XRes &&
                        cFormat.refreshRate == currentMode.RefreshRate)
                    {
                        //  This is a custom format.  Determine which
                        //  format it is:
                        if (cFormat.baseModeHeight == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i &&
                            cFormat.baseModeWidth == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080i &&
                            cFormat.refreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080i)
                        {
                            // The refresh test here uses the custom format's own refresh rate, so
                            // a custom format whose refresh differs from its base mode's validated
                            // refresh maps to no mode.
                            retVal = ResolutionLayer.ResModes.MODE1080I;
                        }
                        else if (
                            cFormat.baseModeHeight == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080p &&
                            cFormat.baseModeWidth == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080p &&
                            cFormat.refreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080p)
                        {
                            retVal = ResolutionLayer.ResModes.MODE1080P;
                        }
                        else if (
                            cFormat.baseModeHeight == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_720p &&
                            cFormat.baseModeWidth == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_720p &&
                            cFormat.refreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_720p)
                        {
                            retVal = ResolutionLayer.ResModes.MODE720P;
                        }

                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Turns on the troubleshoot force flag for 720p, 1080i or 1080p if that flag's Enabled
        /// counterpart allows it. Returns false for a disallowed mode and for any other mode,
        /// including MODE480P and MODEUNKNOWN. Otherwise it returns true whether or not anything
        /// changed. Flags are only ever set, never cleared, so enabling 720p keeps an already
        /// forced 1080i.
        /// </summary>
        public bool EnableMode(ResolutionLayer.ResModes mode)
        {
            // Check to see if thefe is an overlap between the
            // EDID mode and the troubleshoot mode:
            PRIRETIA.ACE.CLI.Aspect.DeviceDFP2.Graphics.Shared.TroubleShoot trblshoot = m_sDeviceDFP.TroubleShootControls.Control.T;
            // Start from the current flags so the two modes not being requested keep their present
            // values.
            bool b720 = trblshoot.bForce720TroubleShoot;
            bool b1080i = trblshoot.bForce1080TroubleShoot;
            bool b1080p = trblshoot.bForce1080pTroubleShoot;

            switch (mode)
            {
                case ResolutionLayer.ResModes.MODE720P:
                    // When the Enabled flag is off, forcing this mode is refused and nothing is
                    // written.
                    if (!trblshoot.bForce720TroubleShootEnabled)
                    {
                        return false;
                    }
                    else
                    {
                        b720 = true;
                    }
                    break;
                case ResolutionLayer.ResModes.MODE1080I:
                    if (!trblshoot.bForce1080TroubleShootEnabled)
                    {
                        return false;
                    }
                    else
                    {
                        b1080i = true;
                    }
                    break;
                case ResolutionLayer.ResModes.MODE1080P:
                    if (!trblshoot.bForce1080pTroubleShootEnabled)
                    {
                        return false;
                    }
                    else
                    {
                        b1080p = true;
                    }
                    break;
                default:
                    return false;
            }

            //  Log Status...
            m_sDeviceDFP.TroubleShootControls.Control.L = m_sDeviceDFP.TroubleShootControls.Control.T;
            // L is first reset to a copy of T; the three flags are then written into td, taken
            // from L, and compared with T.
            PRIRETIA.ACE.CLI.Aspect.DeviceDFP2.Graphics.Shared.TroubleShoot td = m_sDeviceDFP.TroubleShootControls.Control.L;
            td.bForce720TroubleShoot = b720;
            td.bForce1080TroubleShoot = b1080i;
            td.bForce1080pTroubleShoot = b1080p;
            // Only a real change writes T and calls Put, so repeating the call for an already
            // forced mode does not Put the aspect again.
            if (!td.Equals(m_sDeviceDFP.TroubleShootControls.Control.T))
            {
                //  These values have changed.  Go ahead and log them:
                m_sDeviceDFP.TroubleShootControls.Control.T = td;
                m_sDeviceDFP.iAspect.Put(m_sDeviceDFP);
            }
            return true;
        }

        /// <summary>
        /// Maps a mode to width, height and refresh rate. 480p is fixed at 640x480 at 60 Hz,
        /// matching the check in getAvailFormats, while 720p, 1080i and 1080p use the validated
        /// base-mode constants. Returns null for MODEUNKNOWN and any other mode.
        /// </summary>
        public Resolution getResolution(ResolutionLayer.ResModes mode)
        {
            if (mode == ResolutionLayer.ResModes.MODEUNKNOWN)
            {
                return null;
            }
            Resolution retVal = null;
            switch (mode)
            {
                case ResolutionLayer.ResModes.MODE480P:
                    // Resolution takes width first, then height, then refresh rate.
                    retVal = new Resolution(640,
                        480,
                        60);
                    break;

                case ResolutionLayer.ResModes.MODE720P:
                    retVal = new Resolution(m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_720p,
                        m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_720p,
                        m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_720p);
                    break;

                case ResolutionLayer.ResModes.MODE1080I:
                    retVal = new Resolution(m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080i,
                        m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i,
                        m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080i);
                    break;

                case ResolutionLayer.ResModes.MODE1080P:
                    retVal = new Resolution(m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080p,
                        m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080p,
                        m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080p);
                    break;

                default:
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Base modes are checked before the custom list, so a custom format with the same size and
        /// refresh as a base mode reports 1, not 0.
        /// </summary>
        public int getOptimized(PRIRETIA.ACE.CLI.Caste.Graphics.Shared.SGraphicsAdapter SGAdapt)
        {
            //  return 0 for optimized, 1 for not optimized, and 2 for N/A
            if (!m_sDeviceDFP.CustomFormats.Supported || !m_sDeviceDFP.CustomFormats.Available)
            {
                // Checked first, so the mode tests below are reached only when custom formats are
                // both supported and available.
                return 2; // Not available...
            }
            PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared.ModeInfo currentMode = SGAdapt.displaysManagerInfo.mode.Control.C;

            // && binds tighter than ||, so this is true when any one of the three complete width,
            // height and refresh triples matches the current mode.
            if (currentMode.XRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080i &&
                    currentMode.YRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i &&
                    currentMode.RefreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080i ||
                            currentMode.XRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_720p &&
                            currentMode.YRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_720p &&
                            currentMode.RefreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_720p ||
                            currentMode.XRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080p &&
                            currentMode.YRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080p &&
                            currentMode.RefreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080p)
            {
                //  Then we're using a validated mode and don't need to
                //  try to optimize:
                return 1;
            }

            //  Check for the custom formats:
            int iTotalFormats = m_sDeviceDFP.CustomFormats.Control.C.Count;
            // Unlike getCurrentMode, any custom format matching the current mode counts here,
            // whatever base mode it derives from.
            for (int i = 0; i < iTotalFormats; i++)
            {
                PRIRETIA.ACE.CLI.Aspect.CustomFormats.Graphics.Shared.DisplayCustomizedMode cFormat =
                    m_sDeviceDFP.CustomFormats.Control.C.GetFormatAt(i);

                if (cFormat.modeHeight == currentMode.YRes &&
                        cFormat.modeWidth == currentMode.XRes &&
                        cFormat.refreshRate == currentMode.RefreshRate)
                {
                    //  Then we're using a custom format and don't need to
                    //  try to optimize:
                    return 0;
                }
            }
            // A mode that is neither a base mode nor a custom format reports 2, the same value as
            // when custom formats are unavailable.
            return 2;  // Not available
        }

        /// <summary>
        /// Only stages width, height and refresh in the L side of the adapter's mode control; this
        /// method makes no Put call. Always returns true, even when nothing was written. For
        /// MODE480P, MODEUNKNOWN, or an optimize request with no custom format for the mode, L
        /// keeps its previous values.
        /// </summary>
        public bool setOptimized(ResolutionLayer.ResModes mode, bool bOptimzied, PRIRETIA.ACE.CLI.Caste.Graphics.Shared.SGraphicsAdapter SGAdapt)
        {
            //  if bOptimized is TRUE, change the mode somewhere within this
            //  custom format resolution, otherwise, select the validated mode

            if (bOptimzied)
            {
                //  Try to optimize in...
                //  The list of modes (from the DisplaysManager) is
                //  invalid until after the next call to DM Standby()
                //  after an mode change is requested.  Therefore, we'll
                //  check with the custom format list directly as opposed
                //  to checking with the DisplaysManager's readouts:

                int iTotalFormats = m_sDeviceDFP.CustomFormats.Control.C.Count;
                // The first custom format whose base mode matches the requested mode's validated
                // size and refresh is taken; later candidates are ignored.
                for (int i = 0; i < iTotalFormats; i++)
                {
                    PRIRETIA.ACE.CLI.Aspect.CustomFormats.Graphics.Shared.DisplayCustomizedMode cFormat =
                        m_sDeviceDFP.CustomFormats.Control.C.GetFormatAt(i);

                    if (mode == ResolutionLayer.ResModes.MODE1080I)
                    {
                        if (cFormat.baseModeWidth == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080i &&
                            cFormat.baseModeHeight == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i &&
                            cFormat.refreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080i)
                        {
                            //  This is a custom format for the requested mode:
                            SGAdapt.displaysManagerInfo.mode.Control.L.XRes = (int)cFormat.modeWidth;
                            SGAdapt.displaysManagerInfo.mode.Control.L.YRes = (int)cFormat.modeHeight;
                            SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = (int)cFormat.refreshRate;
                            // Leaves the for loop, not just the enclosing if.
                            break;
                        }
                    }

                    else if (mode == ResolutionLayer.ResModes.MODE1080P)
                    {
                        if (cFormat.baseModeWidth == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080p &&
                            cFormat.baseModeHeight == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080p &&
                            cFormat.refreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080p)
                        {
                            //  This is a custom format for the requested mode:
                            SGAdapt.displaysManagerInfo.mode.Control.L.XRes = (int)cFormat.modeWidth;
                            SGAdapt.displaysManagerInfo.mode.Control.L.YRes = (int)cFormat.modeHeight;
                            SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = (int)cFormat.refreshRate;
                            break;
                        }
                    }
                    else if (mode == ResolutionLayer.ResModes.MODE720P)
                    {
                        if (cFormat.baseModeWidth == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_720p &&
                            cFormat.baseModeHeight == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_720p &&
                            cFormat.refreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_720p)
                        {
                            //  This is a custom format for the requested mode:
                            SGAdapt.displaysManagerInfo.mode.Control.L.XRes = (int)cFormat.modeWidth;
                            SGAdapt.displaysManagerInfo.mode.Control.L.YRes = (int)cFormat.modeHeight;
                            SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = (int)cFormat.refreshRate;
                            break;
                        }
                    }
                }
            }

            else
            {
                //  Simply switch to the basemode...
                if (mode == ResolutionLayer.ResModes.MODE1080I)
                {
                    // Writes the 1080i base values directly, without consulting the custom list.
                    SGAdapt.displaysManagerInfo.mode.Control.L.XRes = m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080i;
                    SGAdapt.displaysManagerInfo.mode.Control.L.YRes = m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i;
                    SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080i;
                }

                else if (mode == ResolutionLayer.ResModes.MODE1080P)
                {
                    SGAdapt.displaysManagerInfo.mode.Control.L.XRes = m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080p;
                    SGAdapt.displaysManagerInfo.mode.Control.L.YRes = m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080p;
                    SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080p;
                }
                else if (mode == ResolutionLayer.ResModes.MODE720P)
                {
                    SGAdapt.displaysManagerInfo.mode.Control.L.XRes = m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_720p;
                    SGAdapt.displaysManagerInfo.mode.Control.L.YRes = m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_720p;
                    SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_720p;
                }
            }
            return true;
        }

        #endregion

        #region IObserveAspectValueChanges Members

        /// <summary>
        /// Ignores null notifications, and keeps the current snapshot unless isNewerThan reports
        /// the incoming one as newer.
        /// </summary>
        public virtual void NotifyeeAspectValueChanges(PRIRETIA.ACE.CLI.Foundation.SAspect newSAspect)
        {
            if (newSAspect == null)
            {
                return;
            }

            // Check to see if there is an update
            PRIRETIA.ACE.CLI.Aspect.DeviceDFP2.Graphics.Shared.SDeviceDFP2 sDFP = newSAspect as PRIRETIA.ACE.CLI.Aspect.DeviceDFP2.Graphics.Shared.SDeviceDFP2;
            // The whole snapshot is swapped, and every IDFPDevice method above reads from it.
            if (sDFP.isNewerThan(m_sDeviceDFP))
            {
                m_sDeviceDFP = sDFP;
            }
        }

        #endregion
    }
}
