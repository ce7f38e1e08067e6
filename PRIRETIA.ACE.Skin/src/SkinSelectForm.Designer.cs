using System;

namespace PRIRETIA.ACE.Skin
{
    partial class SkinSelectForm 
    {

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {

                    if (_SkinFactory != null && _SkinFactory.Skinner.axWbocx != null)
                    {
                       _SkinFactory.Skinner.axWbocx.DetachWindow((int)this.Handle);
                        _SkinFactory.Skinner.axWbocx.Dispose();

                    }

                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                base.Dispose(disposing);
            }
            catch (Exception ex_)
            {
                LOG.Foundation.Services.Exception(ex_);

            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SkinSelectForm));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();

            this.previewSkinBox = new System.Windows.Forms.PictureBox();
            this.lbSkinSel = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.previewSkinBox)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // previewSkinBox
            // 
            this.previewSkinBox.BackColor = System.Drawing.Color.Transparent;
            this.previewSkinBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.previewSkinBox, "previewSkinBox");
            this.previewSkinBox.Name = "previewSkinBox";
            this.previewSkinBox.TabStop = false;            
            this.previewSkinBox.Paint +=new System.Windows.Forms.PaintEventHandler(previewSkinBox_Paint);
            // 
            // lbSkinSel
            // 
            this.lbSkinSel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.lbSkinSel, "lbSkinSel");
            this.lbSkinSel.Name = "lbSkinSel";
            this.lbSkinSel.SelectedIndexChanged +=new EventHandler(lbSkinSel_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // SkinSelectForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbSkinSel);
            this.Controls.Add(this.previewSkinBox);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SkinSelectForm";
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(SkinSelectForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.previewSkinBox)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion


        #region Public Property
        /// <summary>
        /// Property : SelectedSkinName
        /// </summary>
        public string SelectedSkinName
        {
            get { return _SelectedSkinName; }
            set { _SelectedSkinName = value; }
        }
        #endregion

        #region Private variables.
        private const string BRANDING_ICON_FILE_NAME = "branding.ico";

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        private System.Windows.Forms.PictureBox previewSkinBox;

        private System.Windows.Forms.ComboBox lbSkinSel;
        private System.Windows.Forms.Label label1;

        private SkinFactory _SkinFactory;

        private String _CurrentSkinName ;
        private String _SelectedSkinName;
        private String _PreviewSkinName ;

        private System.Windows.Forms.Form _MainForm;
        private System.Drawing.Size _OrgSize;
        #endregion
    }
}
