/*
 * Wraps one SDeviceCV aspect and maps its format flags and the adapter's display mode onto
 * ResolutionLayer's 480p, 720p and 1080i modes. Reads go to the stored snapshot and to the
 * SGraphicsAdapter passed in. EnableMode edits the custom format flags and sends the aspect back
 * with iAspect.Put, while setOptimized writes a chosen resolution into the adapter's mode control
 * L. getCurrentMode and getOptimized both classify the adapter's Control.C mode against the base
 * and CV-optimized sizes from CustomFormats. The constructor subscribes to the aspect's change
 * event, NotifyeeAspectValueChanges adopts newer snapshots, and the finalizer unsubscribes the
 * same delegate.
 */
using PRIRETIA.ACE.CLI.Caste.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DeviceCV.Graphics.Shared;
using PRIRETIA.ACE.CLI.Foundation;
using PRIRETIA.ACE.CLI.Aspect.DeviceProperty.Graphics.Shared;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;


//-------------------------------------------------------------------------------------------------
namespace PRIRETIA.MACE.Devices
{
  public class CVDevice1 : ICVDevice, IObserveAspectValueChanges
  {
    /// <summary>
    /// Current aspect snapshot; all reads use it, and only a newer aspect from
    /// NotifyeeAspectValueChanges replaces it.
    /// </summary>
    private SDeviceCV m_sDeviceCV;
    /// <summary>
    /// Kept so the finalizer removes the same delegate instance that the constructor added.
    /// </summary>
    private NotifyAspect notifyAspectValueChanges;
    //---------------------------------------------------------------------------------------------    
    public CVDevice1(SDeviceCV devicecv)
    {
      notifyAspectValueChanges = null;
      m_sDeviceCV = devicecv;
      notifyAspectValueChanges =
        new NotifyAspect(new AspectValueChanges(this).NotifyAspectValueChanges);
      m_sDeviceCV.iAspect.AspectValueChanges +=
        notifyAspectValueChanges;
    }
    //---------------------------------------------------------------------------------------------
    ~CVDevice1()
    {
      //lets unregister handler
      m_sDeviceCV.iAspect.AspectValueChanges -=
        notifyAspectValueChanges;

      notifyAspectValueChanges = null;
    }

    //---------------------------------------------------------------------------------------------    
    public bool isDeviceEnabled()
    {
      // Enabled means exactly the DEVICE_SETTING_ACTIVE display state; every other state counts as
      // disabled.
      return (m_sDeviceCV.DeviceInfo.DisplayState == DevicePropertyState.DEVICE_SETTING_ACTIVE);
    }

    //---------------------------------------------------------------------------------------------    
    public bool getAvailFormats(ref bool b480p, ref bool b720p, ref bool b1080i)
    {
      // The custom-settings switch picks the source: the custom T flags when it is set, otherwise
      // the dongle's flags; the method returns true in both cases.
      if (m_sDeviceCV.UseCustomSettings.Control.T)
      {
        b480p = m_sDeviceCV.FormatSettings.CustomSettings.T.F_480p;
        b720p = m_sDeviceCV.FormatSettings.CustomSettings.T.F_720p;
        b1080i = m_sDeviceCV.FormatSettings.CustomSettings.T.F_1080i;
      }
      else
      {
        b480p = m_sDeviceCV.FormatSettings.DongleSettings.F_480p;
        b720p = m_sDeviceCV.FormatSettings.DongleSettings.F_720p;
        b1080i = m_sDeviceCV.FormatSettings.DongleSettings.F_1080i;
      }

      return true;

    }

    //---------------------------------------------------------------------------------------------    
    public ResolutionLayer.ResModes getCurrentMode(SGraphicsAdapter SGAdapt)
    {
      // Reads the mode from Control.C, the same field getOptimized classifies.
      ModeInfo modeinfo = SGAdapt.displaysManagerInfo.mode.Control.C;

      // 480p is matched against a fixed 640x480 at 60 Hz rather than CustomFormats values, the
      // same triple getResolution returns.
      if ((modeinfo.XRes == 640) && (modeinfo.YRes == 480) && (modeinfo.RefreshRate == 60))
      {
        return ResolutionLayer.ResModes.MODE480P;
      }
      else if (((modeinfo.XRes == m_sDeviceCV.CustomFormats.VALID_BASE_MODE_WIDTH_1080i) &&
                (modeinfo.YRes == m_sDeviceCV.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i) &&
                ((modeinfo.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080i) ||
                 (modeinfo.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080p))) ||
               ((modeinfo.XRes == m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_WIDTH_1080i) &&
                (modeinfo.YRes == m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_HEIGHT_1080i) &&
                ((modeinfo.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080i) ||
                 (modeinfo.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080p)))
               )
      {
        return ResolutionLayer.ResModes.MODE1080I;
      }
      else if (((modeinfo.XRes == m_sDeviceCV.CustomFormats.VALID_BASE_MODE_WIDTH_720p) &&
		    (modeinfo.YRes == m_sDeviceCV.CustomFormats.VALID_BASE_MODE_HEIGHT_720p) &&
		    (modeinfo.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_720p)) ||
		    ((modeinfo.XRes == m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_WIDTH_720p) &&
		    (modeinfo.YRes == m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_HEIGHT_720p) &&
		    (modeinfo.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_720p)))
      {
        return ResolutionLayer.ResModes.MODE720P;
      }

      return ResolutionLayer.ResModes.MODEUNKNOWN;
    }

    //---------------------------------------------------------------------------------------------
    public bool EnableMode(ResolutionLayer.ResModes mode)
    {
      FormatsInfo formats;
      // Original switch value, needed by the default case below.
      bool useCustom = m_sDeviceCV.UseCustomSettings.Control.T;

      // We expect to get only what's supported, 
      // so, copy current DongleSettings to CustomSettings
      //
      if (!m_sDeviceCV.UseCustomSettings.Control.T)
      {
        // Turns custom settings on and seeds the custom flags from the dongle flags, so modes the
        // dongle already offers stay enabled once getAvailFormats starts reading the custom flags.
        SPropertySetting_bool setting = m_sDeviceCV.UseCustomSettings.Control;
        setting.L = setting.T;
        setting.L = true;
        setting.T = setting.L;

        SPropertySetting_FormatsInfo setting2 = m_sDeviceCV.FormatSettings.CustomSettings;
        setting2.L = setting2.T;
        formats = setting2.L;
        formats.F_480p = m_sDeviceCV.FormatSettings.DongleSettings.F_480p;
        formats.F_720p = m_sDeviceCV.FormatSettings.DongleSettings.F_720p;
        formats.F_1080i = m_sDeviceCV.FormatSettings.DongleSettings.F_1080i;
      }
      else
      {
        // Custom settings are already on, so editing starts from the current custom flags.
        SPropertySetting_FormatsInfo setting = m_sDeviceCV.FormatSettings.CustomSettings;
        setting.L = setting.T;
        formats = setting.L;
      }

      // Only the requested flag is set and none is cleared. Example: custom off, dongle offering
      // 480p and 720p, EnableMode(MODE1080I) leaves custom on with all three flags true.
      switch (mode)
      {
        case ResolutionLayer.ResModes.MODE480P: formats.F_480p = true; break;
        case ResolutionLayer.ResModes.MODE720P: formats.F_720p = true; break;
        case ResolutionLayer.ResModes.MODE1080I: formats.F_1080i = true; break;
        // An unknown mode returns false before anything is written, so neither the format flags
        // nor the custom-settings switch is sent to the driver; the switch is set back.
        default: m_sDeviceCV.UseCustomSettings.Control.T = useCustom; return false;
      }

      // The flags are stored in T, and the following Put sends the whole aspect, including any
      // switch change above, at once.
      m_sDeviceCV.FormatSettings.CustomSettings.T = formats;
      m_sDeviceCV.iAspect.Put(m_sDeviceCV);

      return true;

    }

    //---------------------------------------------------------------------------------------------
    public ResolutionLayer.Resolution getResolution(ResolutionLayer.ResModes mode)
    {
      ResolutionLayer.Resolution res = null;

      // MODEUNKNOWN and any mode the switch does not handle both yield null.
      if (mode == ResolutionLayer.ResModes.MODEUNKNOWN)
      {
        return null;
      }

      switch (mode)
      {
        case ResolutionLayer.ResModes.MODE480P:
          {
            res = new ResolutionLayer.Resolution(640, 480, 60);
            break;
          }
        case ResolutionLayer.ResModes.MODE720P:
          {
            res = new ResolutionLayer.Resolution(m_sDeviceCV.CustomFormats.VALID_BASE_MODE_WIDTH_720p,
                m_sDeviceCV.CustomFormats.VALID_BASE_MODE_HEIGHT_720p,
                m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_720p);
            break;
          }
        case ResolutionLayer.ResModes.MODE1080I:
          {
            // 1080i is returned with the base dimensions and the 1080i refresh rate, never the
            // optimized size or the 1080p rate.
            res = new ResolutionLayer.Resolution(m_sDeviceCV.CustomFormats.VALID_BASE_MODE_WIDTH_1080i,
                m_sDeviceCV.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i,
                m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080i);
            break;
          }
      }

      return res;
    }

    /// <summary>
    /// Returns 1 when the current mode matches the base 1080i or 720p mode, 0 when it matches a
    /// CV-optimized one, and 2 otherwise, including 480p; the base sizes are tested first, so a
    /// mode matching both returns 1.
    /// </summary>
    public int getOptimized(SGraphicsAdapter SGAdapt)
    {
      ModeInfo modeinfo = SGAdapt.displaysManagerInfo.mode.Control.C;
      if (
        ((modeinfo.XRes == m_sDeviceCV.CustomFormats.VALID_BASE_MODE_WIDTH_1080i) &&
                (modeinfo.YRes == m_sDeviceCV.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i) &&
                ((modeinfo.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080i) ||
                 (modeinfo.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080p))) ||
                ((modeinfo.XRes == m_sDeviceCV.CustomFormats.VALID_BASE_MODE_WIDTH_720p) && 
                (modeinfo.YRes == m_sDeviceCV.CustomFormats.VALID_BASE_MODE_HEIGHT_720p) &&
                 (modeinfo.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_720p)))
      {
        return 1;
      }
      else if (
                ((modeinfo.XRes == m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_WIDTH_1080i) &&
                (modeinfo.YRes == m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_HEIGHT_1080i) &&
                ((modeinfo.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080i) ||
                 (modeinfo.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080p))) ||
                ((modeinfo.XRes == m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_WIDTH_720p) &&
                (modeinfo.YRes == m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_HEIGHT_720p) &&
                 (modeinfo.RefreshRate == m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_720p)))
      {
        return 0;
      }
      return 2;
    }

    /// <summary>
    /// Writes the chosen resolution into the adapter's mode control L; any mode other than 1080i or
    /// 720p changes nothing.
    /// </summary>
    public bool setOptimized(ResolutionLayer.ResModes mode, bool bOptimzied, SGraphicsAdapter SGAdapt)
    {
      switch (mode)
      {
        case ResolutionLayer.ResModes.MODE1080I :   // in 480p we cannot optimize, cause this is VGA on CV
        {
          if (bOptimzied)
          {
            SGAdapt.displaysManagerInfo.mode.Control.L.XRes = m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_WIDTH_1080i;
            SGAdapt.displaysManagerInfo.mode.Control.L.YRes = m_sDeviceCV.CustomFormats.VALID_CV_OPTIMIZED_MODE_HEIGHT_1080i;
            // Both 1080i branches use the 1080i refresh rate, although getCurrentMode also accepts
            // the 1080p rate for these dimensions.
            SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080i;
          }
          else
          {
            SGAdapt.displaysManagerInfo.mode.Control.L.XRes = m_sDeviceCV.CustomFormats.VALID_BASE_MODE_WIDTH_1080i;
            SGAdapt.displaysManagerInfo.mode.Control.L.YRes = m_sDeviceCV.CustomFormats.VALID_BASE_MODE_HEIGHT_1080i;
            SGAdapt.displaysManagerInfo.mode.Control.L.RefreshRate = m_sDeviceCV.CustomFormats.VALID_REFRESH_RATE_1080i;
          }
          break;
        }
        case ResolutionLayer.ResModes.MODE720P:
        {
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
      }
      return false;
    }

    //---------------------------------------------------------------------------------------------
    public virtual void NotifyeeAspectValueChanges(SAspect newSAspect)
    {
      if (newSAspect == null)
      {
        return;
      }

      SDeviceCV newDeviceCV = newSAspect as SDeviceCV;

      // The snapshot is swapped only when isNewerThan reports the incoming aspect as newer.
      if (newDeviceCV.isNewerThan(m_sDeviceCV))
      {
        m_sDeviceCV = newDeviceCV;
      }
    }

  }//end CVDevice1

}//end namespace
