/*
 * Drives a skinning control held in a DirectSkinWrapper so that it paints the main form, its
 * toolbar and registered picture boxes with skin files. Skin names have the form "Name\Name.uis"
 * and are relative to a Skins folder beside the assembly. The constructor publishes the instance
 * through the static Instance property and starts on the system skin. Initialize must run before
 * any skin is shown: it sets the control's paths, applies the first skin and registers extra
 * windows. ShowSkinSelectForm and ApplySkin then switch skins, keeping _CurrentSkinName and
 * _IsSkinned in step, and Close removes the skin and clears Instance.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Reflection;

namespace PRIRETIA.ACE.Skin
{
#region SkinFactory
    /// <summary>
    /// Skin factory class.
    /// </summary>
    public sealed class SkinFactory
    {
// Forms.
        private SkinSelectForm _SkinSelectForm;
#region Local Variables.
        /// <summary>
        /// Marks "no skin": a selection equal to this name goes to RemoveSkin rather than being
        /// loaded.
        /// </summary>
        private const string SYSTEM_SKIN_NAME = "System Skin\\System Skin.uis";
        /// <summary>
        /// Appended directly to the assembly folder, so it carries its own leading backslash.
        /// </summary>
        private const string SKIN_PARENT_PATH = "\\Skins";
        /// <summary>
        /// Set by each constructor call to the newest instance and cleared by Close.
        /// </summary>
        private static SkinFactory _Instance = null;

        private System.Windows.Forms.Form _MainForm;
        private System.Windows.Forms.ToolBar _ToolBar;
        private List<System.Windows.Forms.PictureBox> _PbList;
        private bool _IsInitialized;
#endregion
#region Internal Variables.
        /// <summary>
        /// Folder names shown by the selection dialog; only the two-argument Initialize sets them.
        /// </summary>
        internal string[] Skins;
        /// <summary>
        /// Created in the constructor; every skinning call goes through its axWbocx control.
        /// </summary>
        internal DirectSkinWrapper Skinner;
        private bool _IsSkinned;
        private string _CurrentSkinName;
#endregion
        /// <summary>
        /// Reloads a different skin into a window that SetSkin has already attached. It does not
        /// update _CurrentSkinName, so callers do that on a true result. A name equal to the
        /// current one returns false, and a null name loads nothing but returns true.
        /// </summary>
        private bool ReSetSkin(string skinName_)
        {
            try
            {
             // This case it is same with current skin.
                if (_CurrentSkinName.Equals(skinName_))
                {
                    return false;
                }
                if (skinName_ != null)
                {
                    // Change skin.
                    Skinner.axWbocx.LoadUIS(skinName_);
                    // Unlike SetSkin, this does not call DoWindow, because the main form stays
                    // attached from the first skin.
                    Skinner.axWbocx.ReloadUISEx();

                }
            }
            catch (Exception ex_)
            {
                // Failures are logged and reported as false, with the state left unchanged.
                LOG.Foundation.Services.Exception(ex_);
                return false;
            }
            return true;
        }
        #region Public Property

        public static SkinFactory Instance
        {
            get { return _Instance; }
        }

        public bool IsInitialized
        {
            get { return _IsInitialized; }
            set { _IsInitialized = value; }
        }

        public bool IsSkinned
        {
            get { return _IsSkinned; }
            set { _IsSkinned = value; }
        }

        public string CurrentSkinName
        {
            get { return _CurrentSkinName; }
            set { _CurrentSkinName = value; }
        }

        #endregion
        #region Constructors
        /// <summary>
        /// Contructor.
        /// </summary>
        /// <param name="mainForm_">Main form.</param>
        /// <param name="toolBar_">Toolbar.</param>
        /// <param name="pbList_">Picturebox list.</param>
        public SkinFactory(System.Windows.Forms.Form mainForm_, System.Windows.Forms.ToolBar toolBar_, List<System.Windows.Forms.PictureBox> pbList_)
        {
            // Overwrites any earlier instance, so Instance always refers to the factory built
            // last.
            _Instance = this;

            _MainForm = mainForm_;
            _ToolBar = toolBar_;
            _PbList = pbList_;
            // A new factory counts as showing the system skin until Initialize or SetSkin loads
            // another.
            _CurrentSkinName = SkinFactory.SYSTEM_SKIN_NAME;
            this.Skinner = new DirectSkinWrapper();
        }
        #endregion

        #region Public methods.
        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="initialSkinName_"></param>
        /// <returns></returns>
        public bool Initialize
            (
            string initialSkinName_
            )
        {
            bool ret_ = false;

            try
            {
                // The Skins folder is found next to the executing assembly, not in the working
                // directory.
                string assemblyPath_ = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + SKIN_PARENT_PATH;

                this.Skinner.axWbocx.SetWbHelp2Loc(assemblyPath_);
                this.Skinner.axWbocx.SetRootPathStr(assemblyPath_);

                // Turns a folder name into a skin path: "Blue" becomes "Blue\Blue.uis", and
                // "System Skin" becomes the system skin constant.
                initialSkinName_ = initialSkinName_ + "\\" + initialSkinName_ + ".uis";

                // Paths are set before InitWB, and the initial skin is loaded only after it.
                this.Skinner.axWbocx.InitWB();

                // When the initial name is the system skin, nothing is loaded and _IsSkinned stays
                // false.
                if (initialSkinName_ != SkinFactory.SYSTEM_SKIN_NAME)
                {

                    // Set skin.
                    this.SetSkin(initialSkinName_);
                    // Set even when SetSkin returns false, because SetSkin catches its own errors.
                    _IsSkinned = true;
                }

                // Set whether or not a skin was loaded; the dialog's preview painting checks this
                // flag before calling the control.
                _IsInitialized = true;

                if (_ToolBar != null)
                {
                    // The control takes window handles as int, so each handle is cast down.
                    this.Skinner.axWbocx.UseToolbarBackground((int)_ToolBar.Handle);
                }

                if (_PbList != null)
                {
                    // Each picture box in the list passed to the constructor is registered for
                    // skinned background drawing.
                    for (int iPb = 0; iPb < _PbList.Count; iPb++)
                    {
                        this.Skinner.axWbocx.EnableSpecialBackgroundSupport
                            ((int)_PbList[iPb].Handle);
                    }
                }

                this.Skinner.axWbocx.SetUnicode(true);

                this.Skinner.axWbocx.SetVersionExpected(107);
                this.Skinner.axWbocx.SetVersionExpected(101);

                ret_ = true;
            }
            catch (Exception ex_)
            {
                // Unlike the other methods, this one reports failure in a message box instead of
                // the log, and returns false.
                MessageBox.Show("Skin Factory Initializing Failed : " + ex_.Message);
            }

            return ret_;
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="skins_"></param>
        /// <param name="initialSkinName_"></param>
        /// <returns></returns>
            public bool Initialize
                (
                string[] skins_, 
                string initialSkinName_
                )
        {
            this.Skins = skins_;
            // Stores the list first so that a dialog opened later can fill its combo box from it.
            return this.Initialize(initialSkinName_);
        }

        /// <summary>
        /// ShowSkinSelectForm.
        /// </summary>
        public void ShowSkinSelectForm()
        {
            try
            {
                // A new dialog is built on each call and kept in _SkinSelectForm, which
                // ApplySkin() and RemoveSkin read.
                _SkinSelectForm = new SkinSelectForm(_MainForm, this);

                // Preselects the current skin. The dialog's Load handler maps the full name back
                // to a list entry.
                _SkinSelectForm.SelectedSkinName = _CurrentSkinName;

                // Shown modally over the main form; only OK applies the choice, and Cancel changes
                // nothing.
                if (_SkinSelectForm.ShowDialog(_MainForm) == DialogResult.OK)
                {
                    // Apply new skin.
                    this.ApplySkin(); 
                }
            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
            }
        }

#region SetSkin functions.

        /// <summary>
        /// SetSkin.
        /// </summary>
        /// <param name="skinName_"></param>
        /// <returns></returns>
        public bool SetSkin(string skinName_)
        {
            try
            {
                // Reset skin.
                if (_CurrentSkinName.Equals(skinName_) == false)
                {
                    Skinner.axWbocx.LoadUIS(skinName_);
                    Skinner.axWbocx.ReloadUIS();

                    // Attaches the main form so the loaded skin is painted on it.
                    Skinner.axWbocx.DoWindow((int)_MainForm.Handle);

                    // Taken only once the skin is loaded and attached.
                    _CurrentSkinName = skinName_;
                }
                else
                {
                  // Same skin. Do not do anything..
                    return false; 
                }
            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Refresh.
        /// </summary>
        /// <returns></returns>
        public bool Refresh()
        {
            try
            {
                Skinner.axWbocx.UseToolbarBackground((int)_ToolBar.Handle);

            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
            }

            return true;
        }

        /// <summary>
        /// ApplySkin.
        /// </summary>
        /// <returns></returns>
        public bool ApplySkin()
        {
            try 
            {
                if (_SkinSelectForm.SelectedSkinName == SYSTEM_SKIN_NAME)
                {
                    // System skin.
                    // RemoveSkin.
                    this.RemoveSkin();

                }
                else
                {
                    // Case of skin apllying initially.
                    if (_IsSkinned == false)
                    {
                        if(this.SetSkin(_SkinSelectForm.SelectedSkinName) == true)
                        {
                            _CurrentSkinName = _SkinSelectForm.SelectedSkinName;
                        }
                    }
                    else
                    {
                        // Re-set skin.
                        if(ReSetSkin(_SkinSelectForm.SelectedSkinName) == true)
                        {
                            _CurrentSkinName = _SkinSelectForm.SelectedSkinName;
                        }
                    }

                    // Set after either branch, even when the load call returned false.
                    _IsSkinned = true;
                }
            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
                return false;
            }
            return true;
        }
        /// <summary>
        /// ApplySkin.
        /// </summary>
        /// <param name="skinName_"></param>
        /// <returns></returns>
        public bool ApplySkin(string skinName_)
        {
            try 
            {
                if(skinName_.Equals(_CurrentSkinName) == false)
                if (skinName_.Equals(SYSTEM_SKIN_NAME))
                {
                    // System skin.
                    // RemoveSkin.
                    this.RemoveSkin();

                }
                else
                {
                    // Case of skin apllying initially.
                    if (_IsSkinned == false)
                    {
                        if(this.SetSkin(skinName_) == true)
                        {
                            _CurrentSkinName = skinName_;
                            _IsSkinned = true;
                        }
                    }
                    else
                    {
                        // Re-set skin.
                        if(ReSetSkin(skinName_) == true)
                        {
                            _CurrentSkinName = skinName_;
                        }
                    }
                }
            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
                return false;
            }
            return true;
        }
#endregion
        /// <summary>
        /// RemoveSkin.
        /// </summary>
        /// <returns></returns>
        public bool RemoveSkin()
        {
            try
            {
                // Detaches the main form before undoing the control's skinning. If either call
                // throws, the state fields are left untouched.
                Skinner.axWbocx.DetachWindow((int)(_MainForm.Handle));
                Skinner.axWbocx.UndoWB();

                _CurrentSkinName = SYSTEM_SKIN_NAME;
                if (_SkinSelectForm != null)
                {
                    // Keeps an open or reused dialog in step, so that its next preview shows the
                    // system skin.
                    _SkinSelectForm.SelectedSkinName = SYSTEM_SKIN_NAME;
                }
                _IsSkinned = false;
            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Close.
        /// </summary>
        public void Close()
        {
            try
            {
                try
                {
                            // RemoveSkin catches its own errors; the outer finally clears Instance
                            // whatever happens.
                            this.RemoveSkin();
                
                }
                catch (Exception ex_)
                {
                    LOG.Foundation.Services.Exception(ex_);
                }

            }
            finally
            {
                _Instance = null;
            }
        }

        /// <summary>
        /// DrawCustomSkin.
        /// </summary>
        /// <param name="index_"></param>
        /// <param name="left_"></param>
        /// <param name="top_"></param>
        /// <param name="right_"></param>
        /// <param name="bottom_"></param>
        /// <param name="imgNo_"></param>
        /// <param name="item_"></param>
        /// <param name="hDC_"></param>
        /// <param name="hdc2_"></param>
        public void DrawCustomSkin(int index_, int left_, int top_, int right_, int bottom_, short imgNo_, short item_,
            int hDC_, int hdc2_)
        {
            // Passes the arguments to the control unchanged and catches nothing, so errors reach
            // the caller.
            Skinner.axWbocx.DrawSkinnedItemExSafe(index_, left_, top_, right_, bottom_, imgNo_, item_,
                hDC_, hdc2_);

        }

        /// <summary>
        /// PreventFontOverride.
        /// </summary>
        /// <param name="wndHandle_"></param>
        /// <returns></returns>
        public bool PreventFontOverride(int wndHandle_)
        {
            bool ret_ = false;
            try
            {
                // The result is true only if the control call did not throw.
                this.Skinner.axWbocx.PreventFontOverride(wndHandle_);
                ret_ = true;
            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
            }

            return ret_;
        }
        /// <summary>
        /// PassPictureBoxForSkinning.
        /// </summary>
        /// <param name="pictureBox_"></param>
        /// <returns></returns>
        public bool PassPictureBoxForSkinning(PictureBox pictureBox_)
        {
            try
            {
                // Registers a picture box added after Initialize, as Initialize does for the list
                // passed to the constructor.
                this.Skinner.axWbocx.EnableSpecialBackgroundSupport((int)(pictureBox_.Handle));
            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
                return false;
            }

            return true;
        }
        #endregion
    }
#endregion
}
