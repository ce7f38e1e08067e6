/*
 * Pairs a Windows message id with a handler that receives the message's wParam and lParam.
 */
using System;

namespace PRIRETIA.ACE.AEM.Foundation
{
    public delegate void WindowsMessageActionHandler(IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Represents a Windows Message Action
    /// </summary>
    [Serializable]
    public class WindowsMessageAction
    {
        private WinMsgConstants.WinMsgId _msgid;
        private WindowsMessageActionHandler _action;

        public WindowsMessageActionHandler Action
        {
            get { return _action; }
            set { _action = value; }
        }

        /// <summary>
        /// Fixed at construction with no setter, while Action can be replaced later, so one record
        /// always targets the same message.
        /// </summary>
        public WinMsgConstants.WinMsgId MsgId
        {
            get { return _msgid; }
        }

        public WindowsMessageAction(WinMsgConstants.WinMsgId MessageID, WindowsMessageActionHandler Action)
        {
            _msgid = MessageID;
            _action = Action;

            return;

        }
    }
}
