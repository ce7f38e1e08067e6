/*
 * Wraps a HotKeyAction definition with run-time settings: an on/off flag, a visibility flag and
 * two atom handle/name pairs kept for callers. Name, CasteName, AdapterName, AspectName, Type,
 * KeyCode and Modifiers read and write straight through to the wrapped action, so changes made
 * here land in that same object. The wrapped action must be set, by the one-argument constructor
 * or ActionDef, before those properties or Validate are used. Validate checks the name and key and
 * throws ArgumentException on the first problem.
 */
using System;
using System.Windows.Forms;

namespace PRIRETIA.ACE.AEM.Foundation
{
    public class HotKey
    {

        #region Data Elements

        // Public data elements
        public static string HKLaunchDB = "HKLaunchDB";
        public static string HKLaunchWZ = "HKLaunchWZ";

        // Private data elements
        private IntPtr atomId;
        private IntPtr atomId2;
        private string atomName = "";
        private string atomName2 = "";
        /// <summary>
        /// A new HotKey starts disabled and visible; nothing in this class reads either flag.
        /// </summary>
        private bool enabled = false;
        private bool visible = true;
        private HotKeyAction actionDef;

        #endregion

        #region Properties

        /// <summary>Hot Key on/off switch</summary>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>Hot Key visibility</summary>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        /// <summary>
        /// The atom handles and names are only stored and handed back; this class never reads them
        /// itself.
        /// </summary>
        public IntPtr AtomId
        {
            get { return atomId; }
            set { atomId = value; }
        }

        public IntPtr AtomId2
        {
            get { return atomId2; }
            set { atomId2 = value; }
        }

        public string AtomName
        {
            get { return atomName; }
            set { atomName = value; }
        }

        public string AtomName2
        {
            get { return atomName2; }
            set { atomName2 = value; }
        }

        public string Name
        {
            get { return actionDef.Name; }
            set { actionDef.Name = value; }
        }

        public string CasteName
        {
            get { return actionDef.CasteName; }
            set { actionDef.CasteName = value; }
        }

        public string AdapterName
        {
            get { return actionDef.AdapterName; }
            set { actionDef.AdapterName = value; }
        }

        public string AspectName
        {
            get { return actionDef.AspectName; }
            set { actionDef.AspectName = value; }
        }

        public HotKeyConstants.HotKeyActionType Type
        {
            get { return actionDef.Type; }
            set { actionDef.Type = value; }
        }

        public Keys KeyCode
        {
            get { return actionDef.HotKey; }
            set { actionDef.HotKey = value; }
        }

        public HotKeyConstants.HotKeyModifiers Modifiers
        {
            get { return actionDef.Modifiers; }
            set { actionDef.Modifiers = value; }
        }

        /// <summary>
        /// Replacing the wrapped object makes every delegating property above act on the new one.
        /// </summary>
        public HotKeyAction ActionDef
        {
            get { return actionDef; }
            set { actionDef = value; }
        }

        #endregion

        #region Constructors & Destructor

        /// <summary>
        /// Leaves actionDef null, so ActionDef must be assigned before any delegating property or
        /// Validate is called.
        /// </summary>
        public HotKey ()
        {
            return;
        }

        public HotKey (HotKeyAction actionDef)
        {
            this.actionDef = actionDef;
            return;
        }

        #endregion

        #region Public Methods / Functions

        /// <summary>
        /// Validate the class members
        /// </summary>
        public void Validate()
        {
            // Only one message is kept: the checks form an else-if chain, so the first failing
            // rule wins.
            string sError = "";

            // Name must be populated
            if (Name == null)
            {
                sError = "Name parameter cannot be null";
            }
            else if (Name.Trim().Length == 0)
            {
                // Whitespace-only names such as "   " land here because the name is trimmed before
                // its length is tested.
                sError = "Name parameter cannot be zero-length";
            }

            // Can't set keyboard shortcut off a modifier key
            else if (KeyCode == Keys.Alt
                || KeyCode == Keys.Control
                || KeyCode == Keys.Shift
                || KeyCode == Keys.ShiftKey
                || KeyCode == Keys.ControlKey
                || KeyCode == Keys.Menu
                )
            {
                // Keys.Alt, Control and Shift are modifier flag bits, while ShiftKey, ControlKey
                // and Menu are the codes of the modifier keys themselves; a combined value such as
                // Keys.A | Keys.Control equals none of them and passes.
                sError = "KeyCode cannot be set to a modifier key";
            }

            // An empty message means every check passed and the method returns normally.
            if (sError.Length > 0)
                throw new System.ArgumentException(sError);

            return;

        }

        #endregion

    }
}
