/*
 * Modal dialog for picking a skin: it lists the folder names from SkinFactory.Skins, draws a
 * preview of the highlighted entry and reports the choice as a full "Name\Name.uis" path through
 * SelectedSkinName. Changing the selection builds that path, stores it as both the preview and the
 * selected name and repaints the preview box. The Paint handler draws a bitmap for the system skin
 * and asks the skin control to render any other skin. OK closes with DialogResult.OK; Cancel
 * resets the selection to the factory's current skin. On Load the stored path is mapped back to a
 * list entry by cutting it at its last backslash.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace PRIRETIA.ACE.Skin
{
#region SkinSelectForm
    /// <summary>
    /// SkinSelect class.
    /// </summary>
    public sealed partial class SkinSelectForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Gets the branding icon.
        /// </summary>
        /// <param name="resources_">Resource manager used when no branding icon file exists.</param>
        private Icon GetBrandingIcon(ComponentResourceManager resources_)
        {            
            // Returns null if no icon could be loaded, leaving the form with whatever icon it had.
            Icon ret_icon = null;

            try
            {
                // Looked up in the process's working directory, not the assembly folder.
                String branding_icon_path_file_name_ = System.Environment.CurrentDirectory + "\\" + SkinSelectForm.BRANDING_ICON_FILE_NAME;

                if (File.Exists(branding_icon_path_file_name_))
                {
                    ret_icon = new Icon(branding_icon_path_file_name_);
                }
                else if (resources_ != null)
                {
                    ret_icon = (System.Drawing.Icon)resources_.GetObject("$this.Icon");
                }
            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
            }

            return ret_icon;
        }
        #region Button Event Handler.
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            try
            {
            // Set Skin.
                _SelectedSkinName = this.GetSelection() + "\\" + this.GetSelection() + ".uis";
                // The path built just above uses the same "Name\Name.uis" form as
                // SkinFactory.Initialize. Setting DialogResult also closes the modal dialog, and
                // ShowDialog then returns OK.
                this.DialogResult = DialogResult.OK;

                _CurrentSkinName = _SelectedSkinName;
            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
            }
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            try
            {
                _PreviewSkinName = null;
                // Resets the selection so that a later ApplySkin sees the skin already in use.
                // Closing without a DialogResult makes ShowDialog return Cancel.
                _SelectedSkinName = _SkinFactory.CurrentSkinName;

                this.Close();
            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
            }
        }
        #endregion
        private void SkinSelectForm_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Move Window position to cenetr of _MainForm.
                this.Left = Owner.Left + (Owner.Width - this.Width) / 2;
                // Centers the dialog over its owner; this throws if no owner was set, which is
                // caught.
                this.Top = Owner.Top + (Owner.Height - this.Height) / 2;
                // Restores the size captured in the constructor.
                this.Size = _OrgSize;

                if (_SelectedSkinName != null)
                {
                    // For "Blue\Blue.uis", pos_ is 4 and Remove(4, 10) leaves "Blue". A path with
                    // no backslash makes Remove throw, and the error is logged.
                    int pos_ = _SelectedSkinName.LastIndexOf("\\");
                    // FindStringExact matches the whole name and returns -1 when nothing matches,
                    // which leaves no selection.
                    int indx_ = lbSkinSel.FindStringExact(_SelectedSkinName.Remove(pos_, _SelectedSkinName.Length - pos_));

                    // The int overload is chosen, so an index of -1 clears the selection.
                    SetSelection(indx_);
                }
            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
            }

        }
        private bool FillOutSkinList(string[] skins_)
        {
            try
            {

                // A null array throws; the error is logged and false is returned, leaving the list
                // empty.
                foreach (string skinName_ in skins_)
                {
                    lbSkinSel.Items.Add(skinName_);
                }


            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
                return false;
            }
            return true;

        }

        private void lbSkinSel_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Selecting "Blue" gives "Blue\Blue.uis". With no selection, GetSelection returns
                // an empty string and the path becomes "\.uis".
                _PreviewSkinName = GetSelection() + "\\" + GetSelection() + ".uis";
                // Refresh repaints at once, so the Paint handler reads the new _PreviewSkinName.
                this.previewSkinBox.Refresh();
                _SelectedSkinName = _PreviewSkinName;
            }
            catch (Exception ex_)
            {
                MessageBox.Show(ex_.Message);
            }
        }
        private void previewSkinBox_Paint(object sender, PaintEventArgs e)
        {
            IntPtr targetDC = new IntPtr(0);
            Graphics g = null;

            try
            {
                // The DC locks e.Graphics until it is released in the finally block.
                targetDC = e.Graphics.GetHdc();

                g = Graphics.FromHdc(targetDC);

                if (_PreviewSkinName == null)
                {
                    // A preview name cleared by Cancel falls back to the skin in use.
                    _PreviewSkinName = _SkinFactory.CurrentSkinName;
                }

                if (_PreviewSkinName.Equals("System Skin\\System Skin.uis") == true)
                {
                    // The bitmap is read from Skins under the working directory; the using block
                    // frees the file.
                    using (Image image = Image.FromFile(Path.Combine("Skins", "SystemSkin.bmp")))
                    {
                        g.DrawImage(image, 0, 0, previewSkinBox.Width, previewSkinBox.Height);
                    }

                    // Returning here still runs the finally block that releases the DC.
                    return;
                }

                // Before Initialize the control is not set up, so the box is left blank.
                if (_SkinFactory.IsInitialized == false)
                {
                    return;
                }

                _SkinFactory.Skinner.axWbocx.PreviewSkinToDC(_PreviewSkinName, (int)targetDC, previewSkinBox.Width, previewSkinBox.Height);

            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                }
                // Released only when GetHdc succeeded, because the handle starts as zero.
                if (targetDC.ToInt32() != 0)
                {
                    e.Graphics.ReleaseHdc(targetDC);
                }
            }
        }
        private bool SetSelection(String selName_)
        {
            try
            {

                string selValue_;

                // Returns at the first exact, case-sensitive match.
                for (int i = 0; i < lbSkinSel.Items.Count; i++)
                {
                    selValue_ = (string)lbSkinSel.Items[i];
                    if (selValue_ == selName_)
                    {
                        lbSkinSel.SelectedIndex = i;
                        return true;
                    }
                }

                return false;

            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
            }
            return false;
        }
#region Contructors
        /// <summary>
        /// Default Contructor.
        /// </summary>
        public SkinSelectForm():
            base()
        {
            InitializeComponent();

            ComponentResourceManager resources = new ComponentResourceManager(typeof(SkinSelectForm));

            this.Icon = this.GetBrandingIcon(resources);
			// Saved so that Load can restore the designer size.
			_OrgSize = new System.Drawing.Size(this.Size.Width, this.Size.Height);
        }

        /// <summary>
        /// Contructor.
        /// </summary>
        /// <param name="mainForm_">Owner form.</param>
        /// <param name="skinFactory_">Skin factory.</param>
        public SkinSelectForm(System.Windows.Forms.Form mainForm_, SkinFactory skinFactory_)
        {
            // Starts on the system skin; ShowSkinSelectForm then overwrites this with the
            // factory's current skin.
            _SelectedSkinName = "System Skin\\System Skin.uis";

            _SkinFactory = skinFactory_;
            _PreviewSkinName = skinFactory_.CurrentSkinName;
            try
            {
                InitializeComponent();

                // Owner must be set before the next lines, which use its position to center the
                // dialog.
                this.Owner = mainForm_;
                this.Left = Owner.Left + (Owner.Width - this.Width) / 2;
                this.Top = Owner.Top + (Owner.Height - this.Height) / 2;
                _MainForm = mainForm_;

                this.lbSkinSel.Items.Clear();
                _OrgSize = new System.Drawing.Size(this.Size.Width, this.Size.Height);

                // Fills the list from the factory; a null Skins array leaves it empty.
                this.FillOutSkinList(_SkinFactory.Skins);


            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
            }
        }
#endregion
#region AddSelection , SetSelection, GetSelection
        /// <summary>
        /// AddSelection
        /// </summary>
        /// <param name="selName_"></param>
        /// <returns></returns>
        public int AddSelection(String selName_)
        {
            try
            {
                // Returns the new item's index; on failure the method falls through to return 0.
                return lbSkinSel.Items.Add(selName_);
            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
            }
            return 0;
        }

        /// <summary>
        /// SetSelection
        /// </summary>
        /// <param name="index_"></param>
        public void SetSelection(int index_)
        {
            try
            {
                // -1 clears the selection, and other out-of-range values throw and are logged.
                lbSkinSel.SelectedIndex = index_;
            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
            }
        }

        /// <summary>
        /// GetSelection
        /// </summary>
        /// <returns></returns>
        public String GetSelection()
        {
            try
            {
                // With no selection the index is -1 and the lookup throws, so an empty string is
                // returned instead.
                return (string)lbSkinSel.Items[lbSkinSel.SelectedIndex];
            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);
            }
            return string.Empty;
        }
#endregion
    }
#endregion
}
