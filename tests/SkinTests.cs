/*
 * Tests SkinFactory on a real Form whose ToolBar and PictureBox serve as skin backgrounds,
 * checking the factory's own state and the skin engine it drives. xUnit builds a new instance for
 * each test, so the constructor gives every test fresh controls and a fresh factory, and Dispose
 * closes the factory and disposes the form. Engine reaches the private engine control by
 * reflection so tests can check its skin, root path and attached window handles. InDialog drives
 * the modal skin selection dialog with a timer, because ShowSkinSelectForm returns only once the
 * dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using AxWBOCXLib;
using PRIRETIA.ACE.Skin;
using Xunit;

namespace PRIRETIA.Tests
{
    // Needs an X display: run under xvfb-run, as the README's test command does.
    public class SkinTests : IDisposable
    {
        /// <summary>
        /// Name the factory reports when no skin is loaded; ApplySkin with it unloads the current
        /// skin.
        /// </summary>
        private const string System_ = "System Skin\\System Skin.uis";
        private readonly Form _Main = new Form();
        private readonly ToolBar _ToolBar = new ToolBar();
        private readonly PictureBox _PictureBox = new PictureBox();
        private readonly SkinFactory _Factory;

        public SkinTests()
        {
            // The controls go on the form before the factory takes them; the engine lists the
            // backgrounds as toolbar then picture box, which is the order the first test expects.
            _Main.Controls.Add(_ToolBar);
            _Main.Controls.Add(_PictureBox);
            _Factory = new SkinFactory(_Main, _ToolBar, new List<PictureBox> { _PictureBox });
        }

        public void Dispose()
        {
            // Close comes before the form is disposed, so the engine detaches while the window
            // handle still exists; tests that already called Close call it a second time here.
            _Factory.Close();
            _Main.Dispose();
        }

        private AxWbocx Engine
        {
            get
            {
                const BindingFlags flags_ = BindingFlags.NonPublic | BindingFlags.Instance;
                // Reflection on the names Skinner and axWbocx: if either field is renamed,
                // GetField returns null and the chained call throws.
                object wrapper_ = typeof(SkinFactory).GetField("Skinner", flags_).GetValue(_Factory);
                return (AxWbocx)wrapper_.GetType().GetField("axWbocx", flags_).GetValue(wrapper_);
            }
        }

        /// <summary>
        /// Reading Handle creates the window if it does not exist yet; the int cast matches the
        /// engine's int handle arrays.
        /// </summary>
        private int MainHandle { get { return (int)_Main.Handle; } }

        /// <summary>
        /// Opens the factory's dialog and, once it is up, hands it to the given action, which must close it.
        /// </summary>
        private void InDialog(Action<ComboBox, Control.ControlCollection> act_)
        {
            // A Windows Forms timer, so Tick runs on the UI thread from the messages the modal
            // dialog pumps while ShowSkinSelectForm is waiting.
            Timer timer_ = new Timer();
            timer_.Interval = 50;
            timer_.Tick += delegate
            {
                foreach (Form form_ in Application.OpenForms)
                {
                    // Visible is checked so the action never runs on a dialog that is open but not
                    // yet shown.
                    if (form_ is SkinSelectForm && form_.Visible)
                    {
                        // The timer stops before the action, so later ticks cannot run it again
                        // while it is still closing the dialog.
                        timer_.Stop();
                        act_((ComboBox)form_.Controls["lbSkinSel"], form_.Controls);
                        return;
                    }
                }
            };
            timer_.Start();
            _Factory.ShowSkinSelectForm();
            // Reached only after the action has closed the dialog and ShowSkinSelectForm has
            // returned.
            timer_.Dispose();
        }

        private static void Click(Control.ControlCollection controls_, string name_)
        {
            ((Button)controls_[name_]).PerformClick();
        }

        [Fact]
        public void ChoosingASkinInTheDialogSkinsTheWindow()
        {
            // Bare names in, while the factory and engine report folder paths: "Blue" becomes
            // "Blue\\Blue.uis".
            Assert.True(_Factory.Initialize(new[] { "System Skin", "Blue", "Red" }, "Blue"));
            Assert.Same(_Factory, SkinFactory.Instance);
            Assert.True(_Factory.IsInitialized);
            Assert.True(_Factory.IsSkinned);
            Assert.Equal("Blue\\Blue.uis", _Factory.CurrentSkinName);
            AxWbocx engine_ = Engine;
            Assert.True(engine_.Started);
            Assert.Equal("Blue\\Blue.uis", engine_.Skin);
            Assert.EndsWith("\\Skins", engine_.RootPath);
            Assert.Equal(engine_.RootPath, engine_.HelpPath);
            Assert.Equal(new[] { MainHandle }, engine_.Windows);
            Assert.Equal(new[] { (int)_ToolBar.Handle, (int)_PictureBox.Handle }, engine_.Backgrounds);
            Assert.True(engine_.Unicode);
            Assert.Equal(101, engine_.VersionExpected);

            string[] listed_ = null;
            InDialog((list_, controls_) =>
            {
                // The list is copied inside the callback because the dialog is gone once InDialog
                // returns.
                listed_ = new string[list_.Items.Count];
                list_.Items.CopyTo(listed_, 0);
                list_.SelectedItem = "Red";
                Click(controls_, "btnOK");
            });

            // The dialog lists the names in the order given to Initialize, System Skin included.
            Assert.Equal(new[] { "System Skin", "Blue", "Red" }, listed_);
            Assert.Equal("Red\\Red.uis", _Factory.CurrentSkinName);
            Assert.Equal("Red\\Red.uis", engine_.Skin);
            Assert.Equal(new[] { MainHandle }, engine_.Windows);

            // Close clears the static Instance, unloads the skin and detaches every window.
            _Factory.Close();
            Assert.Null(SkinFactory.Instance);
            Assert.Null(engine_.Skin);
            Assert.Empty(engine_.Windows);
        }

        [Fact]
        public void SystemSkinLoadsNoTheme()
        {
            // Starting on the system skin starts the engine but loads no skin and attaches no
            // window.
            Assert.True(_Factory.Initialize(new[] { "System Skin", "Blue" }, "System Skin"));
            Assert.True(_Factory.IsInitialized);
            Assert.False(_Factory.IsSkinned);
            Assert.Equal(System_, _Factory.CurrentSkinName);
            Assert.True(Engine.Started);
            Assert.Null(Engine.Skin);
            Assert.Empty(Engine.Windows);
        }

        [Fact]
        public void TheSameSkinTwiceIsRefused()
        {
            _Factory.Initialize(new[] { "Blue" }, "Blue");
            // SetSkin refuses the skin already loaded, while ApplySkin reloads it and keeps a
            // single attached window.
            Assert.False(_Factory.SetSkin("Blue\\Blue.uis"));
            Assert.True(_Factory.ApplySkin("Blue\\Blue.uis"));
            Assert.Equal("Blue\\Blue.uis", Engine.Skin);
            Assert.Equal(new[] { MainHandle }, Engine.Windows);

            // A window that is gone cannot be skinned: false, and the current skin stays
            Form gone_ = new Form();
            gone_.Dispose();
            // A factory on a disposed form with no backgrounds fails SetSkin and keeps the system
            // skin name.
            SkinFactory factory_ = new SkinFactory(gone_, null, null);
            Assert.False(factory_.SetSkin("Red\\Red.uis"));
            Assert.Equal(System_, factory_.CurrentSkinName);
        }

        [Fact]
        public void ResetAndRemoveReturnToTheSystemSkin()
        {
            _Factory.Initialize(new[] { "Blue", "Red", "Green" }, "Blue");

            // Skinned already: the engine reloads without attaching the window again.
            Assert.True(_Factory.ApplySkin("Red\\Red.uis"));
            Assert.Equal("Red\\Red.uis", Engine.Skin);
            Assert.Equal(new[] { MainHandle }, Engine.Windows);

            // Applying the system skin stops the engine and detaches the window, so IsSkinned
            // becomes false.
            Assert.True(_Factory.ApplySkin(System_));
            Assert.False(_Factory.IsSkinned);
            Assert.Equal(System_, _Factory.CurrentSkinName);
            Assert.False(Engine.Started);
            Assert.Null(Engine.Skin);
            Assert.Empty(Engine.Windows);

            // From the system skin a new skin attaches the window again.
            Assert.True(_Factory.ApplySkin("Green\\Green.uis"));
            Assert.True(_Factory.IsSkinned);
            Assert.Equal("Green\\Green.uis", Engine.Skin);
            Assert.Equal(new[] { MainHandle }, Engine.Windows);

            // RemoveSkin returns to the system skin, unloads the skin and leaves no window
            // attached.
            Assert.True(_Factory.RemoveSkin());
            Assert.Equal(System_, _Factory.CurrentSkinName);
            Assert.Null(Engine.Skin);
            Assert.Empty(Engine.Windows);
        }

        [Fact]
        public void TheDialogStartsOnTheCurrentSkinAndCancelKeepsIt()
        {
            _Factory.Initialize(new[] { "System Skin", "Blue", "Red" }, "Blue");

            object preselected_ = null;
            InDialog((list_, controls_) =>
            {
                preselected_ = list_.SelectedItem;
                list_.SelectedItem = "Red";
                Click(controls_, "btnCancel");
            });
            // The dialog opens with the current skin selected; Cancel discards the new choice, so
            // Blue stays loaded.
            Assert.Equal("Blue", preselected_);
            Assert.Equal("Blue\\Blue.uis", _Factory.CurrentSkinName);
            Assert.Equal("Blue\\Blue.uis", Engine.Skin);

            InDialog((list_, controls_) =>
            {
                // Choosing System Skin and OK in the dialog unloads the skin just as
                // ApplySkin(System_) does.
                list_.SelectedItem = "System Skin";
                Click(controls_, "btnOK");
            });
            Assert.Equal(System_, _Factory.CurrentSkinName);
            Assert.Null(Engine.Skin);
            Assert.Empty(Engine.Windows);
        }
    }
}
