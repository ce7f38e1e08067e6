/*
 * Defines the serializable action records a hot key can point at. The abstract HotKeyAction stores
 * caste, adapter and aspect names, an action name, a type, a key, modifiers and a handler, all
 * readable and writable. Each sealed subclass fixes the type and fills the scope names it does not
 * take with "*": a caste action sets adapter and aspect to "*", an adapter action sets aspect to
 * "*", and profile and launch actions set all three and pass no handler. The launch action also
 * carries a program name and parameters.
 */
using System;
using System.Windows.Forms;

namespace PRIRETIA.ACE.AEM.Foundation
{
    /// <summary>
    /// Serializable is not inherited, so the base and each subclass carry the attribute separately.
    /// </summary>
    [Serializable]
    public abstract class HotKeyAction
    {
        #region Data Elements

        /// <summary>
        /// Scope names default to empty, but the only constructor overwrites all of them.
        /// </summary>
        private string _casteName = "";
        private string _adapterName = "";
        private string _aspectName = "";
        private string _actionName;
        private HotKeyConstants.HotKeyActionType _type;
        private Keys _hotkey;
        private HotKeyConstants.HotKeyModifiers _modifiers;
        private HotKeyActionHandler _action;

        #endregion
        #region Constructors

        /// <summary>
        /// Protected, so instances come only from subclasses, each of which supplies its own type.
        /// </summary>
        protected HotKeyAction (
            string CasteName,
            string AdapterName,
            string AspectName,
            string ActionName,
            HotKeyConstants.HotKeyActionType Type, 
            Keys HotKey, 
            HotKeyConstants.HotKeyModifiers Modifiers, 
            Delegate Action
            )
        {

            _casteName = CasteName;
            _adapterName = AdapterName;
            _aspectName = AspectName;
            _actionName = ActionName;
            _type = Type;
            _hotkey = HotKey;
            _modifiers = Modifiers;
            // The 'as' cast yields null for a null argument or for any delegate that is not a
            // HotKeyActionHandler, so a handler of another signature is stored as null instead of
            // throwing.
            _action = Action as HotKeyActionHandler;
        }
        #endregion

        #region Properties ...

        public string CasteName
        {
            get { return this._casteName; }
            set { this._casteName = value; }
        }

        public string AdapterName
        {
            get { return this._adapterName; }
            set { this._adapterName = value; }
        }

        public string AspectName
        {
            get { return this._aspectName; }
            set { this._aspectName = value; }
        }

        public string Name
        {
            get { return this._actionName; }
            set { this._actionName = value; }
        }

        public HotKeyConstants.HotKeyActionType Type
        {
            get { return this._type; }
            set { this._type = value; }
        }

        public Keys HotKey
        {
            get { return this._hotkey; }
            set { this._hotkey = value; }
        }

        public HotKeyConstants.HotKeyModifiers Modifiers
        {
            get { return this._modifiers; }
            set { this._modifiers = value; }
        }

        /// <summary>
        /// Null for profile and launch actions and whenever a non-matching delegate reached the
        /// constructor.
        /// </summary>
        public HotKeyActionHandler Action
        {
            get { return this._action; }
            set { this._action = value; }
        }

        #endregion
    }

    [Serializable]
    public sealed class HotKeyActionCaste : HotKeyAction
    {
        public HotKeyActionCaste (
            string CasteName,
            string ActionName,
            Keys HotKey,
            HotKeyConstants.HotKeyModifiers Modifiers,
            Delegate Action
            )
            : base(CasteName, "*", "*", ActionName,
            HotKeyConstants.HotKeyActionType.CASTE,
            HotKey, Modifiers, Action)
        {
        }
    }

    [Serializable]
    public sealed class HotKeyActionAdapter : HotKeyAction
    {
        public HotKeyActionAdapter (
            string CasteName,
            string AdapterName,
            string ActionName,
            Keys HotKey,
            HotKeyConstants.HotKeyModifiers Modifiers,
            Delegate Action
            )
            : base(CasteName, AdapterName, "*", ActionName,
            HotKeyConstants.HotKeyActionType.ADAPTER,
            HotKey, Modifiers, Action)
        {
        }
    }

    [Serializable]
    public sealed class HotKeyActionAspect : HotKeyAction
    {
        /// <summary>
        /// The only subclass that takes all three scope names from the caller.
        /// </summary>
        public HotKeyActionAspect (
            string CasteName,
            string AdapterName,
            string AspectName,
            string ActionName,
            Keys HotKey,
            HotKeyConstants.HotKeyModifiers Modifiers,
            Delegate Action
            )
            : base(CasteName, AdapterName, AspectName, ActionName,
            HotKeyConstants.HotKeyActionType.ASPECT,
            HotKey, Modifiers, Action)
        {
        }
    }

    [Serializable]
    public sealed class HotKeyActionProfile : HotKeyAction
    {
        public HotKeyActionProfile (
            string Name,
            Keys HotKey,
            HotKeyConstants.HotKeyModifiers Modifiers
            )
            : base ("*", "*", "*",  Name,
            HotKeyConstants.HotKeyActionType.PROFILE,
            HotKey, Modifiers, null)
        {
            return;
        }
    }

    [Serializable]
    public sealed class HotKeyActionLaunch : HotKeyAction
    {
        /// <summary>
        /// Set only by the constructor; ProgramName and Params have no setters, so they stay fixed
        /// while the inherited fields remain writable.
        /// </summary>
        private string _programName;
        private string _params;

        public string ProgramName
        {
            get { return this._programName; }
        }

        public string Params
        {
            get { return this._params; }
        }

        public HotKeyActionLaunch (
            string Name,
            Keys HotKey,
            HotKeyConstants.HotKeyModifiers Modifiers,
            string ProgramName,
            string Params
            ) 
            : base ("*", "*", "*",  Name,
            HotKeyConstants.HotKeyActionType.LAUNCH,
            HotKey, Modifiers, null)
        {
            this._programName = ProgramName;
            this._params = Params;
            return;
        }
    }
}
