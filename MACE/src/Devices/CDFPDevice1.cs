/*
 * Wraps one SDeviceDFP snapshot and answers display-format questions for the device: which of
 * 480p, 720p, 1080i and 1080p are available, which one the adapter's current mode maps to, and
 * whether that mode is a base mode or a custom format. Standard modes are recognised by comparing
 * width, height and refresh against the base-mode constants that CustomFormats carries. Custom
 * formats are mapped back to a standard mode through their base-mode fields. EnableMode edits
 * troubleshoot force flags and pushes the device through iAspect.Put, while setOptimized only
 * writes into the adapter's L mode slot and calls no Put itself. The snapshot is swapped when the
 * aspect reports a newer value through the subscription made in the constructor.
 */
using System;
using System.Windows.Forms;

using PRIRETIA.ACE.CLI.Foundation;
using PRIRETIA.ACE.CLI.Caste.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceDFP.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceDFP2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceTV.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceTV2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceCV.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceCV2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceProperty.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.CustomFormats.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceProperty2.Graphics.Shared;

using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;

namespace PRIRETIA.MACE.Devices
{
    /// <summary>
    /// Implements IDFPDevice over a device snapshot and also observes aspect value changes, so that
    /// later calls work on the newest snapshot it has received.
    /// </summary>
    public class CDFPDevice1 : IDFPDevice, IObserveAspectValueChanges
    {
        /// <summary>
        /// Current device snapshot that every method reads. NotifyeeAspectValueChanges may replace
        /// it between calls, so two calls can see different data.
        /// </summary>
        private SDeviceDFP m_sDeviceDFP;
        /// <summary>
        /// The handler is kept in a field so that the finalizer can remove the same delegate it
        /// added.
        /// </summary>
        private NotifyAspect notifyAspectValueChanges = null;

        public CDFPDevice1(SDeviceDFP devicedfp)
        {
            m_sDeviceDFP = devicedfp;
            // The handler comes from an AspectValueChanges object built around this instance and
            // is attached to the aspect's change event, which ties this object to later updates.
            notifyAspectValueChanges = new NotifyAspect(new AspectValueChanges(this).NotifyAspectValueChanges);
            m_sDeviceDFP.iAspect.AspectValueChanges += notifyAspectValueChanges;
        }

        /// <summary>
        /// Detaches the handler added in the constructor, so the aspect stops calling into this
        /// object.
        /// </summary>
        ~CDFPDevice1()
        {
            m_sDeviceDFP.iAspect.AspectValueChanges -= notifyAspectValueChanges;
            notifyAspectValueChanges = null;
        }

        public bool isDeviceEnabled()
        {
            // Only the exact Enabled state counts as enabled; every other DisplayState value gives
            // false.
            return (m_sDeviceDFP.DeviceInfo.DisplayState == DevicePropertyState.DevicePropertyState_Enabled);
        }

        /// <summary>
        /// b480p is only ever set to true, never cleared, so the caller's starting value survives
        /// when no 640x480 mode exists. The other three flags are always overwritten from the
        /// troubleshoot force flags. The method always returns true.
        /// </summary>
        public bool getAvailFormats(ref bool b480p, ref bool b720p,
                                    ref bool b1080i, ref bool b1080p,
                                    SGraphicsAdapter SGAdapt)
        {
            foreach ( ModeInfo dispModeDef in SGAdapt.displaysManagerInfo.modeList )
            {
                // All three values must match exactly. For example, 640x480 at 75 does not count
                // as 480p, and neither does 640x480 at 60 when it is missing from the adapter's
                // mode list.
                if (dispModeDef.YRes == 480 && dispModeDef.XRes == 640 && dispModeDef.RefreshRate == 60)
                    b480p = true;
            }

            // The flags are read from the T slot, which is also the slot that EnableMode compares
            // its edits against.
            TroubleShoot ts = m_sDeviceDFP.TroubleShootControls.Control.T;

            b720p = ts.bForce720TroubleShoot;
            b1080i = ts.bForce1080TroubleShoot;
            b1080p = ts.bForce1080pTroubleShoot;
            return true;
        }

        /// <summary>
        /// Tries the three base modes in order 1080i, 1080p, 720p against the adapter's C mode,
        /// then falls back to the custom-format list. This method never returns MODE480P.
        /// </summary>
        public ResolutionLayer.ResModes getCurrentMode(SGraphicsAdapter SGAdapt)
        {
            ResolutionLayer.ResModes mode = ResolutionLayer.ResModes.MODEUNKNOWN;
            ModeInfo modeInfo = SGAdapt.displaysManagerInfo.mode.Control.C;

            //valid 1080i mode allways returns mode 1080i
            if ((modeInfo.YRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i)
                && (modeInfo.XRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080i)
                && (modeInfo.RefreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080i))
            {
                mode = ResolutionLayer.ResModes.MODE1080I;
            }
            //valid 1080p mode allways returns mode 1080p
            else if ((modeInfo.YRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080p)
                     && (modeInfo.XRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080p)
                     && (modeInfo.RefreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080p))
            {
                mode = ResolutionLayer.ResModes.MODE1080P;
            }
            //valid 720p mode allways returns mode 720p
            else if ((modeInfo.YRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_720p)
                     && (modeInfo.XRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_720p)
                     && (modeInfo.RefreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_720p))
            {
                mode = ResolutionLayer.ResModes.MODE720P;
            }
            else
            {
                // Fallback path. A custom format matches when its own width, height and refresh
                // equal the current mode, and it is then classified by its base-mode fields. For
                // example, a custom format sized 1200x680 whose base fields equal the 720p
                // constants gives MODE720P. The loop has no break, so when several formats match,
                // the last one with a recognised base wins. A match whose base is none of the
                // three leaves mode unchanged.
                int nNoOfCustomFormats = m_sDeviceDFP.CustomFormats.Control.C.Count;
                int nIndex;

                for (nIndex = 0; nIndex < nNoOfCustomFormats; nIndex++)
                {
                    DisplayCustomizedMode CustomFormat = m_sDeviceDFP.CustomFormats.Control.C.GetFormatAt(nIndex);

                    if ( (CustomFormat.modeHeight == modeInfo.YRes)
                         && (CustomFormat.modeWidth == modeInfo.XRes) 
                         && (CustomFormat.refreshRate == modeInfo.RefreshRate) )
                    {
                        if ((CustomFormat.baseModeHeight == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i) &&
                            (CustomFormat.baseModeWidth == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080i) &&
                            (CustomFormat.refreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080i))
                        {
                            mode = ResolutionLayer.ResModes.MODE1080I;
                        }
                        else if ((CustomFormat.baseModeHeight == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080p) &&
                                 (CustomFormat.baseModeWidth == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080p) &&
                                 (CustomFormat.refreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080p))
                        {
                            mode = ResolutionLayer.ResModes.MODE1080P;
                        }
                        else if ((CustomFormat.baseModeHeight == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_720p) &&
                                 (CustomFormat.baseModeWidth == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_720p) &&
                                 (CustomFormat.refreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_720p))
                        {
                            mode = ResolutionLayer.ResModes.MODE720P;
                        }
                    }
                }
            }
            // MODEUNKNOWN means neither a base mode nor any custom format with a recognised base
            // matched.
            return mode;
        }

        /// <summary>
        /// Turns on the force flag for one mode and leaves the other two flags as they were; this
        /// method never clears a flag. It returns false when that mode's Enabled flag is off, or
        /// when the mode is not 720p, 1080i or 1080p, which includes 480p.
        /// </summary>
        public bool EnableMode(ResolutionLayer.ResModes mode)
        {
            TroubleShoot ts = m_sDeviceDFP.TroubleShootControls.Control.T;
            // All three current flags are loaded first so that writing them back keeps the flags
            // for the modes that were not requested.
            bool b720p = ts.bForce720TroubleShoot;
            bool b1080i = ts.bForce1080TroubleShoot;
            bool b1080p = ts.bForce1080pTroubleShoot;


            switch( mode )
            {
                case ResolutionLayer.ResModes.MODE720P:
                    if( !ts.bForce720TroubleShootEnabled )
                        return false;
                    b720p = true;
                    break;
                case ResolutionLayer.ResModes.MODE1080I:
                    if( !ts.bForce1080TroubleShootEnabled )
                        return false;
                    b1080i = true;
                    break;
                case ResolutionLayer.ResModes.MODE1080P:
                    if( !ts.bForce1080pTroubleShootEnabled )
                        return false;
                    b1080p = true;
                    break;
                default:
                    return false;
            }          

            // T is copied into the L slot, and the edited flags are then set on the value read
            // back from L.
            m_sDeviceDFP.TroubleShootControls.Control.L = m_sDeviceDFP.TroubleShootControls.Control.T;
            TroubleShoot ts2 = m_sDeviceDFP.TroubleShootControls.Control.L;
            ts2.bForce720TroubleShoot = b720p;
            ts2.bForce1080TroubleShoot = b1080i;
            ts2.bForce1080pTroubleShoot = b1080p;

            // The device is written back through iAspect.Put only when a flag actually changed.
            // Asking for a mode that is already forced returns true without a Put.
            if( !ts2.Equals(m_sDeviceDFP.TroubleShootControls.Control.T) )
            {
                m_sDeviceDFP.TroubleShootControls.Control.T = ts2;
                m_sDeviceDFP.iAspect.Put(m_sDeviceDFP);
            }

            return true;
        }

        /// <summary>
        /// Maps a mode to width, height and refresh, with width passed first. MODEUNKNOWN and any
        /// mode not listed give null.
        /// </summary>
        public ResolutionLayer.Resolution getResolution(ResolutionLayer.ResModes mode)
        {
            if (mode == ResolutionLayer.ResModes.MODEUNKNOWN)
                return null;

            ResolutionLayer.Resolution resolution = null;
            switch (mode)
            {
                case ResolutionLayer.ResModes.MODE480P:
                    // Uses the same fixed 640x480 at 60 that getAvailFormats looks for.
                    resolution = new ResolutionLayer.Resolution(640, 480, 60);
                    break;
                case ResolutionLayer.ResModes.MODE720P:
                    resolution = new ResolutionLayer.Resolution(m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_720p,
                                                                m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_720p,
                                                                m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_720p);
                    break;
                case ResolutionLayer.ResModes.MODE1080I:
                    resolution = new ResolutionLayer.Resolution(m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080i,
                                                                m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i,
                                                                m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080i);
                    break;
                case ResolutionLayer.ResModes.MODE1080P:
                    resolution = new ResolutionLayer.Resolution(m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080p,
                                                                m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080p,
                                                                m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080p);
                    break;
                default:
                    break;
            }
            return resolution;
        }

        /// <summary>
        /// Returns 1 when the current mode exactly equals one of the three base modes. It returns 0
        /// when the mode equals any custom format's own width, height and refresh, whatever that
        /// format's base is, and 2 otherwise.
        /// </summary>
        public int getOptimized(SGraphicsAdapter SGAdapt)
        {
            ModeInfo modeInfo = SGAdapt.displaysManagerInfo.mode.Control.C;
           
            // Since && binds tighter than ||, this reads as three separate width-height-refresh
            // triples. A custom format that happens to equal a base mode gives 1, because this
            // check runs first.
            if ( (modeInfo.XRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080i) &&
                 (modeInfo.YRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i) &&
                 (modeInfo.RefreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080i) ||
                 
                 (modeInfo.XRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_720p) &&
                 (modeInfo.YRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_720p) &&
                 (modeInfo.RefreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_720p) ||
                     
                 (modeInfo.XRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080p) &&
                 (modeInfo.YRes == m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080p) &&
                 (modeInfo.RefreshRate == m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080p) )
            {
                return 1;
            }
            else
            {
                int nNoOfCustomFormats = m_sDeviceDFP.CustomFormats.Control.C.Count;
                int nIndex;

                // Any custom format match returns at once; its base fields are not checked here,
                // unlike in getCurrentMode.
                for (nIndex = 0; nIndex < nNoOfCustomFormats; nIndex++)
                {
                    DisplayCustomizedMode CustomFormat = m_sDeviceDFP.CustomFormats.Control.C.GetFormatAt(nIndex);

                    if( (CustomFormat.modeHeight == modeInfo.YRes) &&
                        (CustomFormat.modeWidth == modeInfo.XRes) &&
                        (CustomFormat.refreshRate == modeInfo.RefreshRate) )
                    {
                        return 0;
                    }
                }
            }

            return 2;
        }

        /// <summary>
        /// With bOptimzied true, it writes the first custom format whose base fields equal the
        /// requested mode's base constants into the adapter's L mode. With false, it writes that
        /// mode's base constants back. When no custom format matches, or the mode is not 720p,
        /// 1080i or 1080p, L is left untouched. Either way, it always returns true.
        /// </summary>
        public bool setOptimized(ResolutionLayer.ResModes mode, bool bOptimzied, SGraphicsAdapter SGAdapt)
        {
            //if bOptimized is true then set the custom format
            if(bOptimzied)
            {
                int nNoOfCustomFormats = m_sDeviceDFP.CustomFormats.Control.C.Count;
                int nIndex;
                
                for( nIndex = 0; nIndex < nNoOfCustomFormats; nIndex++ )
                {
                    DisplayCustomizedMode CustomFormat = m_sDeviceDFP.CustomFormats.Control.C.GetFormatAt(nIndex);
                    
                    // The mode is re-tested on every pass; for any other mode no branch runs, so
                    // the loop ends without changes.
                    if( mode == ResolutionLayer.ResModes.MODE1080I )
                    {
                        if( (CustomFormat.baseModeWidth != m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080i) ||
                            (CustomFormat.baseModeHeight != m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i) ||
                            (CustomFormat.refreshRate != m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080i) )
                        {
                            continue;
                        }

                        // The custom format's own size and refresh, not its base, become the
                        // pending L mode, and the loop then stops at this first match.
                        SGAdapt.displaysManagerInfo.mode.Control.L.XRes = (int)CustomFormat.modeWidth;
                        SGAdapt.displaysManagerInfo.mode.Control.L.YRes = (int)CustomFormat.modeHeight;
                        SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = (int)CustomFormat.refreshRate;
                        break;
                    }
                    else if(mode == ResolutionLayer.ResModes.MODE1080P)
                    {
                        if( (CustomFormat.baseModeWidth != m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080p) ||
                            (CustomFormat.baseModeHeight != m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080p) ||
                            (CustomFormat.refreshRate != m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080p) )
                        {
                            continue;
                        }

                        SGAdapt.displaysManagerInfo.mode.Control.L.XRes = (int)CustomFormat.modeWidth;
                        SGAdapt.displaysManagerInfo.mode.Control.L.YRes = (int)CustomFormat.modeHeight;
                        SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = (int)CustomFormat.refreshRate;
                        break;
                    }
                    else if(mode == ResolutionLayer.ResModes.MODE720P)
                    {
                        if( (CustomFormat.baseModeWidth != m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_720p) ||
                            (CustomFormat.baseModeHeight != m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_720p) ||
                            (CustomFormat.refreshRate != m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_720p) )
                        {
                            continue;
                        }

                        SGAdapt.displaysManagerInfo.mode.Control.L.XRes = (int)CustomFormat.modeWidth;
                        SGAdapt.displaysManagerInfo.mode.Control.L.YRes = (int)CustomFormat.modeHeight;
                        SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = (int)CustomFormat.refreshRate;
                        break;
                    }
                }
            }
                //if optimized is false then reset back the the actual display mode
            else if (mode == ResolutionLayer.ResModes.MODE1080I)
            {
                // Restores the plain base mode in the L slot, the reverse of the optimized choice
                // above.
                SGAdapt.displaysManagerInfo.mode.Control.L.XRes = m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080i;
                SGAdapt.displaysManagerInfo.mode.Control.L.YRes = m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i;
                SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080i;
            }
            else if(mode == ResolutionLayer.ResModes.MODE1080P)
            {
                SGAdapt.displaysManagerInfo.mode.Control.L.XRes = m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_1080p;
                SGAdapt.displaysManagerInfo.mode.Control.L.YRes = m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_1080p;
                SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_1080p;
            }
            else if(mode == ResolutionLayer.ResModes.MODE720P)
            {
                SGAdapt.displaysManagerInfo.mode.Control.L.XRes = m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_WIDTH_720p;
                SGAdapt.displaysManagerInfo.mode.Control.L.YRes = m_sDeviceDFP.CustomFormats.VALID_BASE_MODE_HEIGHT_720p;
                SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = m_sDeviceDFP.CustomFormats.VALID_REFRESH_RATE_720p;
            }
            return true;
        }

        /// <summary>
        /// Called with a new aspect value. A null value is ignored, and the snapshot is replaced
        /// only when isNewerThan reports the incoming one as newer, so an older or equal value
        /// never overwrites the current one.
        /// </summary>
        public virtual void NotifyeeAspectValueChanges(SAspect newSAspect)
        {
            if( newSAspect == null )
                return;

            SDeviceDFP pdevicedfp = newSAspect as SDeviceDFP;
            if( pdevicedfp.isNewerThan(m_sDeviceDFP) )
            {
                m_sDeviceDFP = pdevicedfp;
            }
        }
    }

}
