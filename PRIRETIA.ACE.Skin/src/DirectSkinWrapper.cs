/*
 * Hosts one ActiveX control, axWbocx, inside a user control, restoring its saved state from this
 * class's embedded resources during construction.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PRIRETIA.ACE.LOG.Foundation;

using AxWBOCXLib;

namespace PRIRETIA.ACE.Skin
{
	internal sealed class DirectSkinWrapper : System.Windows.Forms.UserControl
	{
		internal AxWBOCXLib.AxWbocx axWbocx;

		#region Constructor

		public DirectSkinWrapper()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion

		#region Cleanup

		private System.ComponentModel.Container components = null;

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose (disposing);
		}

		#endregion

		#region Designer controls

		/// <summary>
		/// BeginInit/EndInit and SuspendLayout/ResumeLayout bracket the setup so the saved state
		/// and layout are applied once all properties are set.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DirectSkinWrapper));
			this.axWbocx = new AxWBOCXLib.AxWbocx();
			((System.ComponentModel.ISupportInitialize)(this.axWbocx)).BeginInit();
			this.SuspendLayout();
			// 
			// axWbocx
			// 
			this.axWbocx.Enabled = true;
			this.axWbocx.Location = new System.Drawing.Point(48, 48);
			this.axWbocx.Name = "axWbocx";
			this.axWbocx.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWbocx.OcxState")));
			this.axWbocx.Size = new System.Drawing.Size(100, 50);
			this.axWbocx.TabIndex = 0;
			// 
			// DirectSkinWrapper
			// 
			this.Controls.Add(this.axWbocx);
			this.Name = "DirectSkinWrapper";
			this.Size = new System.Drawing.Size(128, 64);
			((System.ComponentModel.ISupportInitialize)(this.axWbocx)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
