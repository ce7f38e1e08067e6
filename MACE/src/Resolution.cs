/*
 * Maps four named video modes (480p, 720p, 1080i, 1080p) onto the primary graphics adapter's
 * display mode. It works through whichever CV or DFP device Refresh finds enabled, and through a
 * TV device for overscan. Refresh runs at construction and whenever a newer caste arrives,
 * rebuilding the device choice and the per-mode availability flags. Mode, optimization and
 * overscan changes edit the adapter's mode control, Put the adapter, request validation and Apply
 * the caste. A mode that must be enabled first is recorded as pending and retried with SetMode on
 * the next caste-update notification, which otherwise clears the dirty flag.
 */
using PRIRETIA.ACE.CLI;
using PRIRETIA.ACE.CLI.Foundation;
using PRIRETIA.ACE.CLI.Caste.Graphics;
using PRIRETIA.ACE.CLI.Caste.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect;
using PRIRETIA.ACE.CLI.Aspect.DeviceDFP.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceDFP2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceTV.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceTV2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceCV.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceCV2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceProperty.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceProperty2.Graphics.Shared;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;
using PRIRETIA.MACE.Devices;
using PRIRETIA.ACE.LOG.Foundation;
using System.Windows.Forms;

namespace PRIRETIA.MACE
{
    /// <summary>
    /// Observes caste value updates so it can re-read the adapter; m_SGraphicCaste comes from
    /// BaseLayer and is replaced when a newer caste is delivered.
    /// </summary>
    public class ResolutionLayer : BaseLayer, IObserveCasteValueUpdated
    {
        /// <summary>
        /// Plain holder for a width, height and refresh rate; SetMode copies these three fields
        /// into the adapter's mode.
        /// </summary>
        public class Resolution
        {
            public int m_iXRes;
            public int m_iYRes;
            public int m_iRefresh;

            public Resolution( int x, int y, int r )
            {
                m_iXRes = x;
                m_iYRes = y;
                m_iRefresh = r;
            }
        };

        /// <summary>
        /// Delegate registered on the caste's CasteValueUpdated event in the constructor and
        /// removed again by Disconnect.
        /// </summary>
        private NotifyCaste m_NotifyCasteValueUpdated = null;

        private SGraphicsAdapter m_GraphicAdapt = null;
        /// <summary>
        /// Availability flags filled by Refresh from the connected device. IsModeListed reports
        /// them, and SetMode refuses an unavailable mode unless it is forced. The CV device is
        /// never handed the 1080p flag, so it stays false on a CV connection.
        /// </summary>
        private bool m_b480pAvail = false;
        private bool m_b720pAvail = false;
        private bool m_b1080iAvail = false;
        private bool m_b1080pAvail = false;
        /// <summary>
        /// Set by SetMode, RevertMode and SetOptimized; cleared only by a caste update that has no
        /// forced mode pending.
        /// </summary>
        private bool m_bIsDirty = false;
        private PRIRETIA.MACE.Devices.ITVDevice m_sTVDevice = null;
        private PRIRETIA.MACE.Devices.ICVDevice m_sCVDevice = null;
        private PRIRETIA.MACE.Devices.IDFPDevice m_sDFPDevice = null;
        /// <summary>
        /// Selects which device the mode methods talk to. DFP takes precedence because Refresh
        /// checks it after CV and overwrites the value.
        /// </summary>
        private DeviceConnected m_DevConnect = DeviceConnected.DEVICE_NONE;
        /// <summary>
        /// Receives a log line for every resolution SetMode applies.
        /// </summary>
        private RichTextBox m_TextBox;

        // disp layer
        private PRIRETIA.MACE.DisplayLayer m_DispLayer = null;

        /// <summary>
        /// The TV device is not tracked here; it lives only in m_sTVDevice and is used just for
        /// overscan.
        /// </summary>
        private enum DeviceConnected
        {
            DEVICE_NONE,
            DEVICE_DFP,
            DEVICE_CV
        };
        public enum ResModes
        {
            /// <summary>
            /// Returned when the mode cannot be determined, and rejected by every mode method.
            /// </summary>
            MODEUNKNOWN = -1,
            MODE480P = 0,
            MODE720P = 1,
            MODE1080I = 2,
            MODE1080P = 3
        };

        /// <summary>
        /// Snapshot of the current mode taken by SetMode, which RevertMode restores. Before the
        /// first SetMode it holds a freshly constructed ModeInfo.
        /// </summary>
        private ModeInfo m_PrevMode = new ModeInfo();

        /// <summary>
        /// Subscribes to caste updates before the first Refresh. Refresh needs the caste set up by
        /// BaseLayer to find the primary adapter and its devices.
        /// </summary>
        public ResolutionLayer( PRIRETIA.ACE.CLI.Foundation.IComponent runtime  
                                , PRIRETIA.MACE.DisplayLayer dispLayer
                                , RichTextBox box
                                ): base(runtime)
        {
            m_NotifyCasteValueUpdated = new NotifyCaste( new CasteValueUpdated( this ).NotifyCasteValueUpdated );

            m_SGraphicCaste.iCaste.CasteValueUpdated += m_NotifyCasteValueUpdated;

            m_DispLayer = dispLayer;

            m_TextBox = box;

            m_DevConnect = DeviceConnected.DEVICE_NONE;

            Refresh( );
        }

        /// <summary>
        /// Unsubscribes from the caste event if the layer is collected without an explicit
        /// Disconnect.
        /// </summary>
        ~ResolutionLayer()
        {
            Disconnect( );
        }

        /// <summary>
        /// Rebuilds all device state from the primary adapter. It resets the connection to none,
        /// picks the TV, CV and DFP implementations by aspect type, then asks the chosen device for
        /// its available formats. With no enabled CV or DFP device, all four availability flags end
        /// up false.
        /// </summary>
        protected void Refresh()
        {
            // select the caste
            IGraphicsCaste   graphCaste     = m_SGraphicCaste.iCaste as IGraphicsCaste;

            // select all the adapters
            int primary  = graphCaste.GetPrimary( );

            m_GraphicAdapt = graphCaste.GetSAdapter( primary ) as SGraphicsAdapter;
            m_DevConnect = DeviceConnected.DEVICE_NONE;

            //
            // find the TV device
            //
            m_sTVDevice = null;
            // Only the first TV aspect is examined; version 2 is tested before version 1, so it
            // wins if an aspect matches both.
            SAspect[] aspects = m_GraphicAdapt.iAdapter.FindSAspects( "DeviceTV" );
            if ( aspects.Length > 0 )
            {
                if ( aspects[0] is SDeviceTV2 )
                    m_sTVDevice = new CTVDevice2( aspects[0] as SDeviceTV2 );
                else if ( aspects[0] is SDeviceTV )
                    m_sTVDevice = new CTVDevice1( aspects[0] as SDeviceTV );
                else m_sTVDevice = null;
            }
            else
            {
                m_sTVDevice = null;
            }

            //
            // find the CV device.
            //
            m_sCVDevice = null;
            aspects = m_GraphicAdapt.iAdapter.FindSAspects( "DeviceCV" );
            if ( aspects.Length > 0 )
            {
                // Walks the CV aspects, skipping any whose adapter and controller indices are both
                // -1, and stops at the first enabled one. If none is enabled, m_sCVDevice keeps
                // the last one built, or null if the last aspect matched neither type. The enabled
                // check below then leaves the connection unchanged.
                for ( int i=0; i < aspects.Length; i++ )
                {
                    if ( aspects[i] is SDeviceCV2 )
                    {
                        SDeviceCV2 devProperty = aspects[i] as SDeviceCV2;
                        if (devProperty.DeviceInfo.ActualAdapterIndex == -1 
                            && devProperty.DeviceInfo.ControllerIndex == -1)
                            continue;

                        m_sCVDevice = new CVDevice2( aspects[i] as SDeviceCV2 );
                        if ( m_sCVDevice != null && m_sCVDevice.isDeviceEnabled() )
                            break;
                    }
                    else if ( aspects[i] is SDeviceCV )
                    {
                        SDeviceCV devProperty = aspects[i] as SDeviceCV;
                        if (devProperty.DeviceInfo.ActualAdapterIndex == -1 
                            && devProperty.DeviceInfo.ControllerIndex == -1)
                            continue;

                        m_sCVDevice = new CVDevice1( aspects[i] as SDeviceCV );
                        if ( m_sCVDevice != null && m_sCVDevice.isDeviceEnabled() )
                            break;
                    }
                    else
                    {
                        m_sCVDevice = null;
                    }
                }

                if ( m_sCVDevice != null && m_sCVDevice.isDeviceEnabled() )
                {
                    m_DevConnect = DeviceConnected.DEVICE_CV;
                }
            }
            else
            {
                m_sCVDevice = null;
            }

            //
            // find the DFP device
            //
            m_sDFPDevice = null;
            // Runs the same search for DFP. Because it comes after the CV search, an enabled DFP
            // device replaces DEVICE_CV in m_DevConnect.
            aspects = m_GraphicAdapt.iAdapter.FindSAspects( "DeviceDFP" );
            if ( aspects.Length > 0 )
            {
                for ( int i=0; i < aspects.Length; i++ )
                {
                    if ( aspects[i] is SDeviceDFP2 )
                    {
                        SDeviceDFP2 devProperty = aspects[i] as SDeviceDFP2;
                        if (devProperty.DeviceInfo.ActualAdapterIndex == -1 
                            && devProperty.DeviceInfo.ControllerIndex == -1)
                            continue;

                        m_sDFPDevice = new CDFPDevice2( aspects[i] as SDeviceDFP2 );
                        if ( m_sDFPDevice != null && m_sDFPDevice.isDeviceEnabled() )
                            break;
                    }
                    else if ( aspects[i] is SDeviceDFP )
                    {
                        SDeviceDFP devProperty = aspects[i] as SDeviceDFP;
                        if (devProperty.DeviceInfo.ActualAdapterIndex == -1 
                            && devProperty.DeviceInfo.ControllerIndex == -1)
                            continue;

                        m_sDFPDevice = new CDFPDevice1( aspects[i] as SDeviceDFP );
                        if ( m_sDFPDevice != null && m_sDFPDevice.isDeviceEnabled() )
                            break;
                    }
                    else
                    {
                        m_sDFPDevice = null;
                    }
                }

                if ( m_sDFPDevice != null && m_sDFPDevice.isDeviceEnabled() )
                {
                    m_DevConnect = DeviceConnected.DEVICE_DFP;
                }
            }
            else
            {
                m_sDFPDevice = null;
            }

            // Cleared first because the devices only write the flags they report.
            m_b480pAvail = false;
            m_b720pAvail = false;
            m_b1080iAvail = false;
            m_b1080pAvail = false;

            //
            // get the current available formats in the device.
            //
            if ( m_DevConnect == DeviceConnected.DEVICE_CV )
            {
                m_sCVDevice.getAvailFormats( ref m_b480pAvail, ref m_b720pAvail, ref m_b1080iAvail );
            }
            else if ( m_DevConnect == DeviceConnected.DEVICE_DFP )
            {
                m_sDFPDevice.getAvailFormats( ref m_b480pAvail, ref m_b720pAvail, ref m_b1080iAvail, ref m_b1080pAvail, m_GraphicAdapt );
            }

            return;
        }

        /// <summary>
        /// Support depends only on the connection kind, not on the availability flags. Any
        /// connected device accepts 480p, 720p and 1080i, only DFP accepts 1080p, and with no
        /// device every mode is unsupported.
        /// </summary>
        public bool IsModeSupported( ResModes     mode )
        {
            if ( mode == ResModes.MODEUNKNOWN )       return false;
            if ( m_DevConnect == DeviceConnected.DEVICE_NONE )          return false;

            switch ( mode )
            {
                case    ResModes.MODE480P:
                {
                    return true;
                }
                case    ResModes.MODE720P:
                {
                    return true;
                }
                case    ResModes.MODE1080I:
                {
                    return true;
                }
                case    ResModes.MODE1080P:
                {
                    // A CV connection breaks out here and falls through to the final return false.
                    if ( m_DevConnect == DeviceConnected.DEVICE_DFP )
                        return true;
                    break;
                }

                default:
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike IsModeSupported, this reports what the device listed at the last Refresh.
        /// </summary>
        public bool IsModeListed( ResModes     mode )
        {
            if ( mode == ResModes.MODEUNKNOWN )       return false;

            switch ( mode )
            {
                case    ResModes.MODE480P:
                {
                    return m_b480pAvail;
                }
                case    ResModes.MODE720P:
                {
                    return m_b720pAvail;
                }
                case    ResModes.MODE1080I:
                {
                    return m_b1080iAvail;
                }
                case    ResModes.MODE1080P:
                {
                    return m_b1080pAvail;
                }
                default:
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// A current mode of exactly 640x480 at 60 Hz is reported as 480p without asking the
        /// device. Anything else is delegated to the connected device, and with no device the
        /// result is MODEUNKNOWN.
        /// </summary>
        public ResModes CurrentMode()
        {
            ResModes mode = ResModes.MODEUNKNOWN;

            // check to see if the resolution is 480p first.
            ModeInfo CurMode = m_GraphicAdapt.displaysManagerInfo.mode.Control.C;
            if ( CurMode.XRes == 640 && CurMode.YRes == 480 && CurMode.RefreshRate == 60 )
            {
                return ResModes.MODE480P;
            }

            if ( m_DevConnect == DeviceConnected.DEVICE_DFP )
            {
                mode = m_sDFPDevice.getCurrentMode( m_GraphicAdapt );
            }
            else if ( m_DevConnect == DeviceConnected.DEVICE_CV )
            {
                mode = m_sCVDevice.getCurrentMode( m_GraphicAdapt );
            }

            return mode;
        }

        /// <summary>
        /// Asks the connected device to enable the mode and stops if it refuses. On success, or
        /// with no device connected, it records the mode as pending and applies the caste.
        /// NotifyeeCasteValueUpdated later calls SetMode for that mode without force.
        /// </summary>
        public void Enable( ResModes mode )
        {
            if ( m_DevConnect == DeviceConnected.DEVICE_DFP )
            {
                if ( m_sDFPDevice.EnableMode( mode ) == false )
                    return;
            }
            if ( m_DevConnect == DeviceConnected.DEVICE_CV )
            {
                if ( m_sCVDevice.EnableMode( mode ) == false )
                    return;
            }

            m_bForceMode = true;
            m_ModeToForce = mode;

            // change to the previous formats.
            m_SGraphicCaste.iComponent.Apply( true, false );
        }

        /// <summary>
        /// Picks the target resolution, enabling the mode first when it is forced but not
        /// available, then writes it into the adapter mode and applies. Example: with 720p
        /// unavailable and bForce true, this calls Enable(MODE720P), which applies and leaves 720p
        /// pending. The call then still asks the device for the 720p resolution and applies it, and
        /// a later update notification repeats SetMode(MODE720P, false).
        /// </summary>
        public bool SetMode( ResModes     mode, bool bForce )
        {
            if ( mode == ResModes.MODEUNKNOWN )       return false;

            // Set before any check, so a call that returns false still leaves the layer dirty.
            m_bIsDirty = true;

            Resolution   res = null;
            switch ( mode )
            {
                case    ResModes.MODE480P:
                {
                    // 480p uses a fixed 640x480 at 60 Hz. Only a forced request on a CV device
                    // runs Enable; a DFP device is never enabled for this mode here.
                    if ( m_b480pAvail == false && bForce == false )
                        return false;

                    if ( m_DevConnect == DeviceConnected.DEVICE_CV )
                    {
                        if ( bForce == true )
                        {
                            Enable( ResModes.MODE480P );
                        }
                    }

                    res =  new Resolution( 640, 480, 60 );

                    break;
                }
                case    ResModes.MODE720P:
                {
                    if ( m_b720pAvail == false && bForce == false )
                        return false;

                    if ( m_b720pAvail == false )
                    {
                        Enable( ResModes.MODE720P );
                    }

                    if ( m_DevConnect == DeviceConnected.DEVICE_CV )
                    {
                        res = m_sCVDevice.getResolution( mode );
                    }
                    else if ( m_DevConnect == DeviceConnected.DEVICE_DFP )
                    {
                        res = m_sDFPDevice.getResolution( mode );
                    }

                    break;
                }
                case    ResModes.MODE1080I:
                {
                    if ( m_b1080iAvail == false && bForce == false )
                        return false;

                    if ( m_b1080iAvail == false )
                    {
                        Enable( ResModes.MODE1080I );
                    }

                    if ( m_DevConnect == DeviceConnected.DEVICE_CV )
                    {
                        res = m_sCVDevice.getResolution( mode );
                    }
                    else if ( m_DevConnect == DeviceConnected.DEVICE_DFP )
                    {
                        res = m_sDFPDevice.getResolution( mode );
                    }
                    break;
                }
                // On a CV connection res stays null and the call returns false below, matching
                // IsModeSupported.
                case    ResModes.MODE1080P:
                {
                    if ( m_b1080pAvail == false && bForce == false )
                        return false;

                    if ( m_b1080pAvail == false )
                    {
                        Enable( ResModes.MODE1080P );
                    }
                    if ( m_DevConnect == DeviceConnected.DEVICE_DFP )
                    {
                        res = m_sDFPDevice.getResolution( mode );
                    }
                    break;
                }
                default:
                {
                    return false;
                }
            }

            // Covers a device that returned no resolution, or no device connected for the modes
            // other than 480p.
            if ( res == null )
                return false;
            
            m_TextBox.AppendText( "Setting resolution to x:" + res.m_iXRes + " y:" + res.m_iYRes + " r:" + res.m_iRefresh + "\n" );
            
            // The current mode is saved before it is changed so RevertMode can restore it; each
            // successful SetMode overwrites the snapshot.
            m_PrevMode.CopyFrom( m_GraphicAdapt.displaysManagerInfo.mode.Control.C, true );
            // The edit is made on L starting from the T mode and stored back to T before the
            // adapter is Put, so only width, height and refresh are changed from T.
            m_GraphicAdapt.displaysManagerInfo.mode.Control.L = m_GraphicAdapt.displaysManagerInfo.mode.Control.T;
            m_GraphicAdapt.displaysManagerInfo.mode.Control.L.XRes = res.m_iXRes;
            m_GraphicAdapt.displaysManagerInfo.mode.Control.L.YRes = res.m_iYRes;
            m_GraphicAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = res.m_iRefresh;
            m_GraphicAdapt.displaysManagerInfo.mode.Control.T = m_GraphicAdapt.displaysManagerInfo.mode.Control.L;
            m_GraphicAdapt.iAdapter.Put( m_GraphicAdapt );
        
            // validate the property
            IGraphicsCaste graphCaste = m_SGraphicCaste.iCaste as IGraphicsCaste;
            // Validation is requested after Put and before Apply, so the new T mode is validated
            // before it takes effect.
            graphCaste.RequestValidateTModeInList( m_GraphicAdapt.index, true, true );

            // change to the current formats.
            m_SGraphicCaste.iComponent.Apply( true, false );

            return true;
        }

        /// <summary>
        /// Puts back the mode saved by the last SetMode, using the same sequence: L from T, then
        /// Put, validate and Apply. It does not consult the devices.
        /// </summary>
        public void RevertMode()
        {
            m_bIsDirty = true;

            m_GraphicAdapt.displaysManagerInfo.mode.Control.L = m_GraphicAdapt.displaysManagerInfo.mode.Control.T;
            m_GraphicAdapt.displaysManagerInfo.mode.Control.L.CopyFrom( m_PrevMode, true );
            m_GraphicAdapt.displaysManagerInfo.mode.Control.T = m_GraphicAdapt.displaysManagerInfo.mode.Control.L;
            m_GraphicAdapt.iAdapter.Put( m_GraphicAdapt );

            // validate the property
            IGraphicsCaste graphCaste = m_SGraphicCaste.iCaste as IGraphicsCaste;
            graphCaste.RequestValidateTModeInList( m_GraphicAdapt.index, true, true );

            // change to the current formats.
            m_SGraphicCaste.iComponent.Apply( true, false );
        }

        public bool isDirty()
        {
            return m_bIsDirty;
        }

        /// <summary>
        /// Removes the caste subscription; after this, caste updates no longer reach this layer, so
        /// it stops refreshing.
        /// </summary>
        public void Disconnect()
        {
            // deallocate
            m_SGraphicCaste.iCaste.CasteValueUpdated -= m_NotifyCasteValueUpdated;
            m_NotifyCasteValueUpdated = null;
        }

        /// <summary>
        /// Requires the display layer to report TV status as well as a TV device that supports
        /// overscan.
        /// </summary>
        public bool IsOverscanSupported()
        {
            if ( m_DispLayer.getDispStatus() != DisplayLayer.TV )
                return false;

            if ( m_sTVDevice != null )
                return m_sTVDevice.isOverscanSupported();
            return false;
        }

        /// <summary>
        /// Returns 0 without a TV device; unlike SetCurOverscan, this does not check the display
        /// status.
        /// </summary>
        public int GetOverscanTicks()
        {
            if ( m_sTVDevice != null )
                return m_sTVDevice.getOverscanTicks();
            return 0;
        }

        public int GetCurOverscan()
        {
            if ( m_sTVDevice != null )
                return m_sTVDevice.getCurrentOverscan();
            return 0;
        }

        /// <summary>
        /// Ignored unless the display is in TV status; the caste is applied only when the device
        /// accepts the index.
        /// </summary>
        public void SetCurOverscan( int iIndex)
        {
            if ( m_DispLayer.getDispStatus() != DisplayLayer.TV )
                return;

            if ( m_sTVDevice != null )
            {
                if ( m_sTVDevice.setCurrentOverscan( iIndex ) )
                {
                    // change to the current formats.
                    m_SGraphicCaste.iComponent.Apply( true, false );
                }
            }
        }

        /// <summary>
        /// Returns 2 when no CV or DFP device is connected; otherwise returns whatever the
        /// connected device reports for the adapter.
        /// </summary>
        public int GetOptimized()
        {
            if ( m_DevConnect != DeviceConnected.DEVICE_DFP && m_DevConnect != DeviceConnected.DEVICE_CV )
                return 2;

            if ( m_DevConnect == DeviceConnected.DEVICE_DFP )
            {
                return m_sDFPDevice.getOptimized( m_GraphicAdapt );
            }
            else if ( m_DevConnect == DeviceConnected.DEVICE_CV )
            {
                return m_sCVDevice.getOptimized( m_GraphicAdapt );
            }

            return 2;
        }

        /// <summary>
        /// Silently ignores 480p, 1080p on a CV device, and calls with no device connected.
        /// Otherwise the device writes its setting into the L mode taken from T, and the result
        /// goes through the usual T, Put, validate and Apply steps.
        /// </summary>
        public void SetOptimized( ResModes mode, bool bOptimize )
        {
            if ( m_DevConnect != DeviceConnected.DEVICE_DFP && m_DevConnect != DeviceConnected.DEVICE_CV )
                return;

            if ( mode == ResModes.MODE480P )     return;

            if ( m_DevConnect == DeviceConnected.DEVICE_CV )
            {
                // must be 1080i or 720p
                if ( mode == ResModes.MODE1080P )
                    return;
            }

            m_bIsDirty = true;

            m_GraphicAdapt.displaysManagerInfo.mode.Control.L = m_GraphicAdapt.displaysManagerInfo.mode.Control.T;

            if ( m_DevConnect == DeviceConnected.DEVICE_CV )
            {
                m_sCVDevice.setOptimized( mode, bOptimize, m_GraphicAdapt );
            }
            if ( m_DevConnect == DeviceConnected.DEVICE_DFP )
            {
                m_sDFPDevice.setOptimized( mode, bOptimize, m_GraphicAdapt );
            }

            m_GraphicAdapt.displaysManagerInfo.mode.Control.T = m_GraphicAdapt.displaysManagerInfo.mode.Control.L;
            m_GraphicAdapt.iAdapter.Put( m_GraphicAdapt );

            // validate the property
            IGraphicsCaste graphCaste = m_SGraphicCaste.iCaste as IGraphicsCaste;
            graphCaste.RequestValidateTModeInList( m_GraphicAdapt.index, true, true );

            // change to the current formats.
            m_SGraphicCaste.iComponent.Apply( true, false );

            return;
        }

        /// <summary>
        /// Pending request recorded by Enable and consumed by the next caste update.
        /// </summary>
        private bool         m_bForceMode = false;  
        private ResModes     m_ModeToForce = ResModes.MODEUNKNOWN;
        /// <summary>
        /// Handles caste updates. A newer caste replaces the stored one and triggers Refresh, so
        /// the availability flags are current before a pending forced mode is retried with
        /// SetMode(mode, false). Without a pending mode the dirty flag is cleared; with one it
        /// stays set, because SetMode sets it.
        /// </summary>
        public void NotifyeeCasteValueUpdated( SCaste newSCaste )
        {
            if ( newSCaste == null )
                return;

            if ( newSCaste.isNewerThan( m_SGraphicCaste ) )
            {
                m_SGraphicCaste = newSCaste as SGraphicsCaste;
                Refresh( );
            }

            if ( m_bForceMode == true )
            {
                SetMode( m_ModeToForce, false );
                // SetMode with bForce false never reaches Enable, so clearing the request
                // afterwards cannot drop a newly recorded one.
                m_bForceMode = false;
                m_ModeToForce = ResModes.MODEUNKNOWN;
            }
            else
            {
                m_bIsDirty = false;
            }
        }
    }
}
