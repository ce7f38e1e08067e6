// Stand-in for the ActiveX skin engine AxWBOCXLib.AxWbocx, which cannot run here (no ActiveX, and
// AxHost cannot create a handle under Mono). A plain Control with the members PRIRETIA.ACE.Skin
// calls: it keeps what it is told (root and help paths, the loaded skin, the attached windows and
// background windows, the version and unicode switches) and draws nothing.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxWBOCXLib
{
	public class AxWbocx : Control, ISupportInitialize
	{
		public AxHost.State OcxState { get; set; }

		public string RootPath { get; private set; }
		public string HelpPath { get; private set; }
		public bool Started { get; private set; }
		/// <summary>
		/// The .uis file loaded last; null while no theme is loaded.
		/// </summary>
		public string Skin { get; private set; }
		public bool Unicode { get; private set; }
		public int VersionExpected { get; private set; }
		/// <summary>
		/// Windows the skin is applied to.
		/// </summary>
		public readonly List<int> Windows = new List<int>();
		/// <summary>
		/// Toolbars and picture boxes that get the skin's background.
		/// </summary>
		public readonly List<int> Backgrounds = new List<int>();

		public void BeginInit() { }
		public void EndInit() { }

		public void SetRootPathStr(string path) { RootPath = path; }
		public void SetWbHelp2Loc(string path) { HelpPath = path; }
		public void SetUnicode(bool unicode) { Unicode = unicode; }
		public void SetVersionExpected(int version) { VersionExpected = version; }

		public void InitWB() { Started = true; }

		/// <summary>
		/// Stops the engine; the loaded theme goes with it.
		/// </summary>
		public void UndoWB()
		{
			Started = false;
			Skin = null;
		}

		public void LoadUIS(string uis) { Skin = uis; }
		public void ReloadUIS() { }
		public void ReloadUISEx() { }

		public void DoWindow(int hwnd)
		{
			if (!Windows.Contains(hwnd))
			{
				Windows.Add(hwnd);
			}
		}

		public void DetachWindow(int hwnd) { Windows.Remove(hwnd); }

		public void UseToolbarBackground(int hwnd) { EnableSpecialBackgroundSupport(hwnd); }

		public void EnableSpecialBackgroundSupport(int hwnd)
		{
			if (!Backgrounds.Contains(hwnd))
			{
				Backgrounds.Add(hwnd);
			}
		}

		public void PreventFontOverride(int hwnd) { }
		public void PreviewSkinToDC(string uis, int hdc, int width, int height) { }
		public void DrawSkinnedItemExSafe(int index, int left, int top, int right, int bottom, short imgNo, short item,
			int hdc, int hdc2) { }
	}
}
