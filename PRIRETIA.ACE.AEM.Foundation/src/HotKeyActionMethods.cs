/*
 * Declares the parameterless handler delegate for hot key actions, a method attribute that names
 * an action, and the item an admin hot key list works with. The attribute parses an optional
 * "Aspect|Name" string into two read-only parts. HotKeyListItem holds the key, modifiers and
 * on/off state twice, as loaded and as edited. Every setter of an edited value recomputes three
 * dirty flags against the loaded values, so callers can tell whether anything, the key binding, or
 * the state has changed.
 */
using System;
using System.Windows.Forms;

namespace PRIRETIA.ACE.AEM.Foundation
{
    /// <summary>
    /// Delegate for the hot key action handler
    /// </summary>
    public delegate void HotKeyActionHandler();

    /// <summary>
    /// HotKeyActionAttribute exposes the a custom annotation for the hotkey API
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple=false, Inherited=true)]
    public class HotKeyActionAttribute : Attribute
    {
        /// <summary>
        /// Define the fields (members)
        /// </summary>
        private string _aspect;
        private string _name;

        /// <summary>
        /// Construct the object
        /// </summary>
        /// <param name="HotKeyActionName"></param>
        public HotKeyActionAttribute(string HotKeyActionName)
        {
            // Null, empty or whitespace-only input leaves both parts empty.
            if (HotKeyActionName == null || 1 > HotKeyActionName.Trim().Length)
            {
                _aspect = "";
                _name = "";
                return;
            }

            string[] sParms;
            sParms = HotKeyActionName.Split('|');

            // With no '|' the whole string, untrimmed, becomes the action name and the aspect
            // stays empty, e.g. "Copy" gives aspect "" and name "Copy".
            if (2 > sParms.Length)
            {
                _aspect = "";
                _name = HotKeyActionName;
                return;
            }

            // With a separator, e.g. "Edit|Copy", the aspect is "Edit" and the name "Copy";
            // further segments, as in "a|b|c", are dropped.
            _aspect = sParms[0];
            _name = sParms[1];

        }

        /// <summary>
        /// Read only Aspect name
        /// </summary>
        public string ActionAspect { get { return _aspect; } }

        /// <summary>
        /// Read only Action name
        /// </summary>
        public string ActionName { get { return _name; } }

    }

    /// <summary>
    /// Represents the list item definition in a hot key management list in the admin interface
    /// </summary>
    [Serializable]
    public class HotKeyListItem
    {
        #region Data Elements

        private string _caste;
        private string _aspect;
        private string _name;
        private string _adapter;
        private HotKeyConstants.HotKeyActionType _type;

        /// <summary>
        /// The Original values are fixed at construction; only the New fields change afterwards.
        /// </summary>
        private Keys _hotkeyOriginal;
        private HotKeyConstants.HotKeyModifiers _modifiersOriginal;
        private bool _stateOriginal;

        private HotKeyConstants.HotKeyModifiers _modifiersNew;
        private Keys _hotkeyNew;
        private bool _stateNew;

        /// <summary>
        /// _keyDirty covers key and modifiers, _stateDirty covers the on/off state, and _dirty is
        /// their OR.
        /// </summary>
        private bool _dirty;
        private bool _keyDirty;
        private bool _stateDirty;

        private bool _visible;

        #endregion

        #region Constructor

        public HotKeyListItem (
            string CasteName, 
            string AspectName,
            string ActionName,
            string AdapterName,
            HotKeyConstants.HotKeyActionType Type,
            Keys HotKey,
            HotKeyConstants.HotKeyModifiers Modifiers,
            bool State,
            bool Visible
            )
        {

            _caste = CasteName;
            _aspect = AspectName ;
            _name = ActionName ;
            _adapter = AdapterName;
            _type = Type;
            _modifiersOriginal = Modifiers;
            _hotkeyOriginal = HotKey;
            _stateOriginal = State;
            _modifiersNew = Modifiers;
            _hotkeyNew = HotKey;
            // Original and new copies start equal, so a fresh item is clean.
            _stateNew = State;

            _dirty = false;
            _keyDirty = false;
            _stateDirty = false;

            _visible = Visible;

        }

        #endregion

        /// <summary>
        /// Recomputes from scratch rather than latching, so setting a value back to its original
        /// clears the flag again: changing HotKey from F5 to F6 makes IsDirty and KeyIsDirty true,
        /// and setting F5 again makes both false.
        /// </summary>
        private void SetDirtyIfChanged ()
        {
            _keyDirty = ( _hotkeyOriginal != _hotkeyNew || _modifiersOriginal != _modifiersNew);
            _stateDirty = ( _stateOriginal != _stateNew );
            _dirty = ( _keyDirty || _stateDirty );
        }

        #region Read-only Properties

        public string CasteName
        {
            get { return _caste; }
        }

        public string AspectName
        {
            get { return _aspect; }
            set { _aspect = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string AdapterName
        {
            get { return _adapter; }
        }

        public HotKeyConstants.HotKeyActionType Type
        {
            get { return _type; }
        }

        #endregion
        #region Settable Properties

        public Keys HotKey
        {
            get { return _hotkeyNew; }
            set { _hotkeyNew = value; this.SetDirtyIfChanged(); }
        }

        /// <summary>
        /// Visibility is not tracked as an edit and never affects the dirty flags.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public HotKeyConstants.HotKeyModifiers Modifiers
        {
            get { return _modifiersNew; }
            set { _modifiersNew = value; this.SetDirtyIfChanged(); }
        }

        public bool State
        {
            get { return _stateNew; }
            set { _stateNew = value; this.SetDirtyIfChanged(); }
        }

        #endregion
        #region Other Properties

        public bool IsDirty
        {
            get { return _dirty; }
        }

        public bool KeyIsDirty
        {
            get { return _keyDirty; }
        }

        /// <summary>
        /// The setter writes only _stateDirty; IsDirty keeps its value until the next HotKey,
        /// Modifiers or State assignment recomputes all three flags.
        /// </summary>
        public bool StateIsDirty
        {
            get { return _stateDirty; }
            set { _stateDirty = value; }
        }

        #endregion
    }
}
