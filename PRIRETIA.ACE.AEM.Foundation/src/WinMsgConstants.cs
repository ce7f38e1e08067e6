/*
 * Lists Windows message ids alongside power broadcast event codes in one enum.
 */
using System.Runtime;

namespace PRIRETIA.ACE.AEM.Foundation
{
    /// <summary>
    /// Operating System Windows Message Constants
    /// </summary>
    public class WinMsgConstants
    {
        public enum WinMsgId
        {
            WM_DESTROY = 0x0002,
            WM_DISPLAYCHANGE = 0x0007e,
            WM_SYSCOMMAND = 0x0112,
            WM_HOTKEY = 0x0312,
            WM_QUERYENDSESSION = 0x0011,
            WM_POWERBROADCAST = 0x0218,
            /// <summary>
            /// The PBT_ entries are event codes carried in the wParam of WM_POWERBROADCAST, not
            /// message ids; several reuse message values, e.g. PBT_APMQUERYSUSPENDFAILED and
            /// WM_DESTROY are both 2.
            /// </summary>
            PBT_APMQUERYSUSPEND = 0x0000,
            PBT_APMQUERYSUSPENDFAILED = 0x0002,
            PBT_APMRESUMEAUTOMATIC = 0x0012,
            PBT_APMRESUMECRITICAL = 0x0006,
            PBT_APMRESUMESUSPEND = 0x0007,
            PBT_APMSUSPEND = 0x0004,
            PBT_APMBATTERYLOW = 0x0009,
            PBT_APMPOWERSTATUSCHANGE = 0x000a
        };
    }
}
