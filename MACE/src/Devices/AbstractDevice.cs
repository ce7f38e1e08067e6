/*
 * Declares the contracts through which the resolution layer drives TV overscan and the CV and DFP
 * output formats, so it can treat either aspect version of each device the same way.
 * ResolutionLayer picks an implementation for each contract in its Refresh and then calls these
 * methods for availability, the current mode, enabling a mode, looking up a resolution and the
 * optimization setting.
 */
using PRIRETIA.ACE.CLI;
using PRIRETIA.ACE.CLI.Foundation;
using PRIRETIA.ACE.CLI.Aspect;
using PRIRETIA.ACE.CLI.Aspect.DeviceDFP.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceDFP2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceTV.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceTV2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceCV.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceCV2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.CustomFormats.Graphics.Shared;
using PRIRETIA.ACE.LOG.Foundation;
using PRIRETIA.ACE.CLI.Caste.Graphics.Shared;

namespace PRIRETIA.MACE.Devices
{
    internal interface ITVDevice
    {
        bool isOverscanSupported();

        int getOverscanTicks();

        int getCurrentOverscan();
        /// <summary>
        /// Returns whether the index was accepted; the resolution layer applies the caste only when
        /// this returns true.
        /// </summary>
        bool setCurrentOverscan( int iIndex );
    }

    internal interface IDFPDevice
    {
        bool isDeviceEnabled();

        /// <summary>
        /// Reports availability through its ref flags. The caller resets all four to false first,
        /// so a flag left untouched reads as unavailable. Unlike the CV contract, this one also
        /// reports 1080p.
        /// </summary>
        bool getAvailFormats( ref bool b480p, ref bool b720p, ref bool b1080i, ref bool b1080p, SGraphicsAdapter SGAdapt );

        MACE.ResolutionLayer.ResModes getCurrentMode( SGraphicsAdapter SGAdapt );

        bool EnableMode( MACE.ResolutionLayer.ResModes mode );

        MACE.ResolutionLayer.Resolution getResolution( MACE.ResolutionLayer.ResModes mode );

        int getOptimized( SGraphicsAdapter SGAdapt );
        bool setOptimized( MACE.ResolutionLayer.ResModes mode, bool bOptimzied, SGraphicsAdapter SGAdapt );
    }

    internal interface ICVDevice
    {
        bool isDeviceEnabled();

        bool getAvailFormats( ref bool b480p, ref bool b720p, ref bool b1080i );

        MACE.ResolutionLayer.ResModes getCurrentMode( SGraphicsAdapter SGAdapt );

        bool EnableMode( MACE.ResolutionLayer.ResModes mode );

        MACE.ResolutionLayer.Resolution getResolution( MACE.ResolutionLayer.ResModes mode );

        int getOptimized( SGraphicsAdapter SGAdapt );
        bool setOptimized( MACE.ResolutionLayer.ResModes mode, bool bOptimzied, SGraphicsAdapter SGAdapt );
    }
}
