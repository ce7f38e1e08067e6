using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PRIRETIA.ACE.Skin;

namespace PRIRETIA.Examples
{
    /// <summary>
    /// The host's part for skins: a main window with a toolbar and a picture box, skinned by a
    /// SkinFactory; the toolbar button opens the skin selection dialog. An optional argument names
    /// a skin that is chosen in the dialog on start, so the example also runs without a user.
    /// </summary>
    public sealed class SkinExample : Form
    {
        private readonly ToolBar _ToolBar = new ToolBar();
        private readonly PictureBox _PictureBox = new PictureBox();
        private readonly SkinFactory _SkinFactory;
        private readonly string _Choice;

        public SkinExample(string choice_)
        {
            _Choice = choice_;
            this.Size = new Size(480, 320);
            _ToolBar.Buttons.Add("Skins...");
            _ToolBar.ButtonClick += delegate { this.ChooseSkin(); };
            _PictureBox.Dock = DockStyle.Fill;
            _PictureBox.BorderStyle = BorderStyle.Fixed3D;
            this.Controls.Add(_PictureBox);
            this.Controls.Add(_ToolBar);

            _SkinFactory = new SkinFactory(this, _ToolBar, new List<PictureBox> { _PictureBox });
            _SkinFactory.Initialize(new string[] { "System Skin", "Blue", "Red", "Green" }, "Blue");
            this.ShowSkin();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (_Choice != null)
            {
                // Picks the named skin and presses OK once the dialog has been up for two seconds.
                Timer timer_ = new Timer();
                timer_.Interval = 2000;
                timer_.Tick += delegate { timer_.Stop(); this.PickInDialog(); };
                timer_.Start();
                this.ChooseSkin();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _SkinFactory.Close();
            base.OnFormClosed(e);
        }

        private void ChooseSkin()
        {
            _SkinFactory.ShowSkinSelectForm();
            this.ShowSkin();
        }

        private void ShowSkin()
        {
            this.Text = "Skin example - " + _SkinFactory.CurrentSkinName;
            Console.WriteLine(this.Text);
        }

        private void PickInDialog()
        {
            foreach (Form form_ in Application.OpenForms)
            {
                if (form_ is SkinSelectForm)
                {
                    ((ComboBox)form_.Controls["lbSkinSel"]).SelectedItem = _Choice;
                    ((Button)form_.Controls["btnOK"]).PerformClick();
                    return;
                }
            }
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.Run(new SkinExample(args.Length > 0 ? args[0] : null));
        }
    }
}
