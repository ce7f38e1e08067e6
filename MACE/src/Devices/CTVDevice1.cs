/*
 * Exposes a TV aspect's overscan setting through ITVDevice as a zero-based index range and writes
 * changes back to the aspect. It keeps its snapshot current through the same newer-value
 * notification pattern as CDFPDevice2.
 */
namespace PRIRETIA.MACE.Devices
{
    public class CTVDevice1 : ITVDevice, PRIRETIA.ACE.CLI.Foundation.IObserveAspectValueChanges
    {
        private PRIRETIA.ACE.CLI.Aspect.DeviceTV.Graphics.Shared.SDeviceTV m_sDeviceTV;
        private PRIRETIA.ACE.CLI.Foundation.NotifyAspect notifyAspectValueChanges;
        public CTVDevice1(PRIRETIA.ACE.CLI.Aspect.DeviceTV.Graphics.Shared.SDeviceTV deviceTV)
        {
            notifyAspectValueChanges = null;
            m_sDeviceTV = deviceTV;
            notifyAspectValueChanges = new PRIRETIA.ACE.CLI.Foundation.NotifyAspect(new PRIRETIA.ACE.CLI.Foundation.AspectValueChanges(this).NotifyAspectValueChanges);
            m_sDeviceTV.iAspect.AspectValueChanges += notifyAspectValueChanges;
        }
        ~CTVDevice1()
        {
            m_sDeviceTV.iAspect.AspectValueChanges -= notifyAspectValueChanges;
            notifyAspectValueChanges = null;
        }

        #region ITVDevice Members

        public bool isOverscanSupported()
        {
            return m_sDeviceTV.ScreenAdjustment.Overscan.T.bOverscanSupported;
        }
        /// <summary>
        /// Counts the inclusive range; for example, min -5 and max 5 give 11 positions, indexes 0
        /// to 10.
        /// </summary>
        public int getOverscanTicks()
        {
            int minVal = m_sDeviceTV.ScreenAdjustment.Overscan.T.nOverscanMin;
            int maxVal = m_sDeviceTV.ScreenAdjustment.Overscan.T.nOverscanMax;
            return maxVal - minVal + 1;
        }

        /// <summary>
        /// Shifts the raw value by the minimum, so current 0 with min -5 gives index 5.
        /// </summary>
        public int getCurrentOverscan()
        {
            int iMin = m_sDeviceTV.ScreenAdjustment.Overscan.T.nOverscanMin;
            int iCurrent = m_sDeviceTV.ScreenAdjustment.Overscan.T.nOverscanCurrent;
            return iCurrent - iMin;
        }

        /// <summary>
        /// Converts the index back to a raw value with no range check (index 5 with min -5 stores
        /// 0). The new value is staged via L and written to T; then the aspect is Put and Preview
        /// is set. Always returns true.
        /// </summary>
        public bool setCurrentOverscan(int iIndex)
        {
            int iMin = m_sDeviceTV.ScreenAdjustment.Overscan.T.nOverscanMin;

            m_sDeviceTV.ScreenAdjustment.Overscan.L = m_sDeviceTV.ScreenAdjustment.Overscan.T;
            PRIRETIA.ACE.CLI.Aspect.DeviceTV.Graphics.Shared.ScreenOverscan target = m_sDeviceTV.ScreenAdjustment.Overscan.L;
            target.nOverscanCurrent = iIndex + iMin;
            m_sDeviceTV.ScreenAdjustment.Overscan.T = target;


            // Update the control panel immediately
            m_sDeviceTV.iAspect.Put(m_sDeviceTV);
            m_sDeviceTV.iAspect.Preview = true;

            return true;
        }

        #endregion

        #region IObserveAspectValueChanges Members

        /// <summary>
        /// Null is ignored, and only a snapshot that isNewerThan reports as newer replaces
        /// m_sDeviceTV.
        /// </summary>
        public virtual void NotifyeeAspectValueChanges(PRIRETIA.ACE.CLI.Foundation.SAspect newSAspect)
        {
            if (newSAspect == null)
            {
                return;
            }

            // Check to see if there is an update
            PRIRETIA.ACE.CLI.Aspect.DeviceTV.Graphics.Shared.SDeviceTV sTV = newSAspect as PRIRETIA.ACE.CLI.Aspect.DeviceTV.Graphics.Shared.SDeviceTV;
            if (sTV.isNewerThan(m_sDeviceTV))
            {
                m_sDeviceTV = sTV;
            }
        }
        #endregion
    }
}
