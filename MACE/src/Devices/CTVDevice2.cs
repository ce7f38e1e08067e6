/*
 * Wraps one SDeviceTV2 aspect and exposes its overscan as a two-state setting: full size with zero
 * offset (index 1), or the D size centred inside the maximum (index 0). getCurrentOverscan reads
 * the T values to report which state holds. setCurrentOverscan edits the position and size
 * controls and pushes the whole aspect through iAspect.Put. The constructor subscribes to the
 * aspect's change event, NotifyeeAspectValueChanges swaps in newer snapshots so later reads see
 * them, and the finalizer removes the same handler.
 */
using PRIRETIA.ACE.CLI.Aspect.DeviceTV2.Graphics.Shared;
using PRIRETIA.ACE.CLI.Foundation;

//-------------------------------------------------------------------------------------------------
namespace PRIRETIA.MACE.Devices
{
  public class CTVDevice2 : ITVDevice, IObserveAspectValueChanges
  {
    /// <summary>
    /// Current aspect snapshot; every getter reads from it, and only NotifyeeAspectValueChanges
    /// replaces it, with a newer aspect.
    /// </summary>
    private SDeviceTV2 m_sDeviceTV;
    /// <summary>
    /// Kept so the finalizer can remove the exact delegate instance that was added; a delegate
    /// built from a new AspectValueChanges wrapper would not match and would stay subscribed.
    /// </summary>
    private NotifyAspect notifyAspectValueChanges;

    //---------------------------------------------------------------------------------------------    
    public CTVDevice2(SDeviceTV2 deviceTV)
    {
      notifyAspectValueChanges = null;
      m_sDeviceTV = deviceTV;
      notifyAspectValueChanges =
        new NotifyAspect(new AspectValueChanges(this).NotifyAspectValueChanges);
      // From here on, changes to the aspect reach NotifyeeAspectValueChanges through the
      // AspectValueChanges wrapper around this object.
      m_sDeviceTV.iAspect.AspectValueChanges +=
        notifyAspectValueChanges;
    }
    //---------------------------------------------------------------------------------------------
    ~CTVDevice2()
    {
      //lets unregister handler
      m_sDeviceTV.iAspect.AspectValueChanges -=
        notifyAspectValueChanges;

      notifyAspectValueChanges = null;
    }

    //---------------------------------------------------------------------------------------------
    public bool isOverscanSupported()
    {
      return m_sDeviceTV.ScreenAdjustment.Overscan.T.bOverscanSupported;
    }

    //---------------------------------------------------------------------------------------------
    public int getOverscanTicks()
    {
      // Fixed count of overscan states, matching the two cases setCurrentOverscan distinguishes:
      // 0, and 1 or more.
      return 2;
    }

    //---------------------------------------------------------------------------------------------
    public int getCurrentOverscan()
    {
      int current = 0;
      // Reports 1 only when both size axes equal their maxima and both position offsets are zero,
      // which is exactly what setCurrentOverscan writes for index 1; any other combination gives
      // 0.
      if (
        (m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.T.nVerCurrent ==
         m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.T.nVerMax) &&
         (m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.T.nHorCurrent ==
          m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.T.nHorMax) &&
         (m_sDeviceTV.ScreenAdjustment.ScreenPositionCtrl.T.nHorCurrent == 0) &&
         (m_sDeviceTV.ScreenAdjustment.ScreenPositionCtrl.T.nVerCurrent == 0)
         )
      {
        current = 1;

      }
      return current;
    }

    //---------------------------------------------------------------------------------------------
    public bool setCurrentOverscan(int iIndex)
    {
      // Any index of 1 or more selects full size; a negative index matches neither branch, writes
      // nothing and still returns true.
      if (iIndex >= 1)
      {
        // Each control follows the same order: L takes the current T, a copy of L is edited, and
        // that copy is stored in T.
        m_sDeviceTV.ScreenAdjustment.ScreenPositionCtrl.L = m_sDeviceTV.ScreenAdjustment.ScreenPositionCtrl.T;
        ScreenPosition sps = m_sDeviceTV.ScreenAdjustment.ScreenPositionCtrl.L;
        sps.nHorCurrent = 0;
        sps.nVerCurrent = 0;
        m_sDeviceTV.ScreenAdjustment.ScreenPositionCtrl.T = sps;

        m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.L = m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.T;
        ScreenSize size = m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.L;
        size.nHorCurrent = m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.L.nHorMax;
        size.nVerCurrent = m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.L.nVerMax;
        m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.T = size;
        // Sends the whole device aspect, carrying both edited T values, in a single Put.
        m_sDeviceTV.iAspect.Put(m_sDeviceTV);
      }
      else if (iIndex == 0)
      {
        SPropertySetting_ScreenPosition setting = m_sDeviceTV.ScreenAdjustment.ScreenPositionCtrl;
        ScreenPosition position = setting.T;
        setting.L = position;
        position = setting.L;
        // Centres the D size inside the maximum: for example, nHorMax 100 and a D nHorCurrent of
        // 80 give an offset of (100 - 80) / 2 = 10; an odd difference is truncated by integer
        // division.
        position.nHorCurrent = (m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.L.nHorMax -
                                m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.D.nHorCurrent) / 2;
        position.nVerCurrent = (m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.L.nVerMax -
                                m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.D.nVerCurrent) / 2;
        m_sDeviceTV.ScreenAdjustment.ScreenPositionCtrl.T = position;
        SPropertySetting_ScreenSize ssize = m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl;
        ScreenSize size = ssize.T;
        ssize.L = size;
        size = ssize.L;
        size.nHorCurrent = m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.D.nHorCurrent;
        size.nVerCurrent = m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.D.nVerCurrent;
        m_sDeviceTV.ScreenAdjustment.ScreenSizeCtrl.T = size;
        m_sDeviceTV.iAspect.Put(m_sDeviceTV);
      }

      return true;

    }

    //---------------------------------------------------------------------------------------------
    public virtual void NotifyeeAspectValueChanges(SAspect newSAspect)
    {
      if (newSAspect == null)
      {
        return;
      }

      SDeviceTV2 newDeviceTV = newSAspect as SDeviceTV2;

      // The snapshot is replaced only when isNewerThan reports the incoming aspect as newer;
      // otherwise the current one is kept.
      if (newDeviceTV.isNewerThan(m_sDeviceTV))
      {
        m_sDeviceTV = newDeviceTV;
      }
    }

  }//end CTVDevice2

}//end namespace
