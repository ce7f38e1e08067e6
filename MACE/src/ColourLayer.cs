/*
 * Keeps the primary display's brightness, contrast and gamma in step with whether an "ehshell"
 * process is running, and exposes get, set, apply and cancel operations on those settings. At
 * construction it picks the newer DisplaysColour2 aspect when the primary display offers it,
 * otherwise DisplaysColour, and records the choice in m_iDispVer. Each other method branches on
 * that value. A half-second timer polls the process list. When the process appears, the timer
 * saves the current settings and loads the saved ones; when it goes, it does the reverse, storing
 * both sets under one registry key. Caste and aspect change notices replace the cached snapshots
 * so later reads see current values.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PRIRETIA.ACE.CLI.Foundation;
using PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared;
using PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared;
using Microsoft.Win32;
using System.Threading;
using System.Diagnostics;

namespace PRIRETIA.MACE
{
	public class ColourLayer : BaseLayer, IObserveCasteValueChanges, IObserveAspectValueChanges
	{
		/// <summary>
		/// Opened under HKEY_CURRENT_USER. CreateSubKey creates the key on first use, so the
		/// polling code never has to handle a missing key.
		/// </summary>
		private const string m_szRegKey  = @"Software\PRIRETIA Technologies\Multimedia\MCE\Color";

		System.Threading.Timer m_Timer = null; 
		/// <summary>
		/// Desktop and full-screen 3D feature blocks of the version 1 snapshot. Refresh and
		/// AspectValueChanges re-read them whenever the snapshot is replaced, so getters and Cancel
		/// see the latest values.
		/// </summary>
		PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared.SDisplaysColourFeature m_DispFeat = null;
		PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared.SDisplaysColourFeature m_DispFeat3D = null;
		IAspect_DisplaysColour m_iDispAspect = null;
		SDisplaysColour m_SDispAspect = null;

		/// <summary>
		/// Version 2 counterparts of the fields above. They are only read when m_iDispVer is 2.
		/// </summary>
		PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared.SDisplaysColourFeature m_DispFeat2 = null;
		PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared.SDisplaysColourFeature m_DispFeat3D2 = null;
		IAspect_DisplaysColour2 m_iDispAspect2 = null;
		SDisplaysColour2 m_SDispAspect2 = null;
		int m_iDispVer = 0;  //0 = none, 1 = v1, 2 = v2

		/// <summary>
		/// Delegates are kept in fields so that Disconnect and Refresh can remove the same
		/// instances they added.
		/// </summary>
		NotifyCaste notifyCasteValueChanges = null;
		NotifyAspect notifyAspectValueChanges = null;

		/// <summary>
		/// Holds the running state seen on the previous tick. The timer acts only when this differs
		/// from the current process list, so each start or exit is handled once.
		/// </summary>
		bool m_bEHShellActive = false;

		public ColourLayer(PRIRETIA.ACE.CLI.Foundation.IComponent runtime) : base(runtime)
		{
			// Subscribes to caste changes on m_SGraphicCaste, which must already be set by the
			// time this body runs.
			notifyCasteValueChanges = new NotifyCaste(new PRIRETIA.ACE.CLI.Foundation.CasteValueChanges(this).NotifyCasteValueChanges);
			m_SGraphicCaste.iCaste.CasteValueChanges += notifyCasteValueChanges;

			// The aspect delegate has to exist before Refresh, because Refresh subscribes it to
			// the chosen aspect.
			notifyAspectValueChanges = new NotifyAspect(new PRIRETIA.ACE.CLI.Foundation.AspectValueChanges(this).NotifyAspectValueChanges);
			Refresh();

			TimerCallback cb = new TimerCallback(TimerCallback);
			// Starts after 500 ms and repeats every 500 ms on a thread-pool thread, with this
			// layer as state. Refresh has run by then, so m_iDispVer is set before the first tick.
			m_Timer = new System.Threading.Timer(cb, this, 500, 500);
		}

        ~ColourLayer()
        {
        	Disconnect();
        }

        private static void TimerCallback(object state)
        {
        	ColourLayer cl = state as ColourLayer;

			// Non-empty when at least one process with that name runs; together with
			// m_bEHShellActive this detects a start or an exit.
			Process[] processes = Process.GetProcessesByName("ehshell");
			if (processes.Length > 0 && !cl.m_bEHShellActive)
			{
				cl.m_bEHShellActive = true;	
				
				// Start transition: the current values are saved as Orig* first, then the values
				// saved at the last exit are loaded.
				Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(m_szRegKey);
				if (key != null)
				{
					// Values are scaled by 100 and truncated to int, e.g. brightness 50.5 becomes
					// 5050. IntPtr is not Int32, so SetValue stores it as a string via ToString,
					// which is why reads cast to string and parse.
					key.SetValue("OrigBright", (System.IntPtr)(int)(cl.getBrightness()*100));
					key.SetValue("OrigContrast", (System.IntPtr)(int)(cl.getContrast()*100));
					key.SetValue("OrigGamma", (System.IntPtr)(int)(cl.getGamma()*100));

					Object value = key.GetValue("Bright");
					if ( value != null )
					{				
						int bri = int.Parse((string)value);
						// Reverses the scaling: 5050 gives 50.5. The setters only stage values, so
						// Apply below is what commits them.
						cl.setBrightness(bri/100.0f);
					}
				
					value = key.GetValue("Contrast");
					if ( value != null )
					{				
						int con = int.Parse((string)value);
						cl.setContrast(con/100.0f);
					}
					
					value = key.GetValue("Gamma");
					if ( value != null )
					{				
						int gam = int.Parse((string)value);
						cl.setGamma(gam/100.0f);
					}
				
					key.Close();
					cl.Apply();
				}
			}
			else if (processes.Length == 0 && cl.m_bEHShellActive)
			{
				cl.m_bEHShellActive = false;	

				// Exit transition: the values in use are saved as Bright/Contrast/Gamma for the
				// next start, then the Orig* values saved at start are restored.
				Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(m_szRegKey);
				if (key != null)
				{
					key.SetValue("Bright", (System.IntPtr)(int)(cl.getBrightness()*100));
					key.SetValue("Contrast", (System.IntPtr)(int)(cl.getContrast()*100));
					key.SetValue("Gamma", (System.IntPtr)(int)(cl.getGamma()*100));

					Object value = key.GetValue("OrigBright");
					if ( value != null )
					{				
						int bri = int.Parse((string)value);
						cl.setBrightness(bri/100.0f);
					}
				
					value = key.GetValue("OrigContrast");
					if ( value != null )
					{				
						int con = int.Parse((string)value);
						cl.setContrast(con/100.0f);
					}
					
					value = key.GetValue("OrigGamma");
					if ( value != null )
					{				
						int gam = int.Parse((string)value);
						cl.setGamma(gam/100.0f);
					}
			
					cl.Apply();
					key.Close();
				}
			}
        }

		public void Apply()
		{
			// With no colour aspect found there is nothing to commit.
			if (m_iDispVer == 0)
				return;

			m_SGraphicCaste.iComponent.Apply(true, false);
		}

		/// <summary>
		/// Copies every C value back into T for all nine controls of both the desktop and
		/// full-screen 3D blocks. It then writes the snapshot back through Put and turns on both
		/// previews. When m_iDispVer is 0 it does nothing.
		/// </summary>
		public void Cancel()
		{
			if ( m_iDispVer == 1 )
			{
				m_DispFeat.GammaRedControl.T = m_DispFeat.GammaRedControl.C;
				m_DispFeat.GammaGreenControl.T = m_DispFeat.GammaGreenControl.C;
				m_DispFeat.GammaBlueControl.T = m_DispFeat.GammaBlueControl.C;
				m_DispFeat.BrightnessRedControl.T =	m_DispFeat.BrightnessRedControl.C;
				m_DispFeat.BrightnessGreenControl.T = m_DispFeat.BrightnessGreenControl.C;
				m_DispFeat.BrightnessBlueControl.T = m_DispFeat.BrightnessBlueControl.C;
				m_DispFeat.ContrastRedControl.T = m_DispFeat.ContrastRedControl.C;
				m_DispFeat.ContrastGreenControl.T = m_DispFeat.ContrastGreenControl.C;
				m_DispFeat.ContrastBlueControl.T = m_DispFeat.ContrastBlueControl.C;
			
				m_DispFeat3D.GammaRedControl.T = m_DispFeat3D.GammaRedControl.C;
				m_DispFeat3D.GammaGreenControl.T = m_DispFeat3D.GammaGreenControl.C;
				m_DispFeat3D.GammaBlueControl.T = m_DispFeat3D.GammaBlueControl.C;
				m_DispFeat3D.BrightnessRedControl.T = m_DispFeat3D.BrightnessRedControl.C;
				m_DispFeat3D.BrightnessGreenControl.T = m_DispFeat3D.BrightnessGreenControl.C;
				m_DispFeat3D.BrightnessBlueControl.T = m_DispFeat3D.BrightnessBlueControl.C;
				m_DispFeat3D.ContrastRedControl.T = m_DispFeat3D.ContrastRedControl.C;
				m_DispFeat3D.ContrastGreenControl.T = m_DispFeat3D.ContrastGreenControl.C;
				m_DispFeat3D.ContrastBlueControl.T = m_DispFeat3D.ContrastBlueControl.C;

				m_iDispAspect.Put(m_SDispAspect);
				m_iDispAspect.PreviewDesktop = true;
				m_iDispAspect.Preview3D = true;
			}	
			else if ( m_iDispVer == 2 )
			{
				m_DispFeat2.GammaRedControl.T = m_DispFeat2.GammaRedControl.C;
				m_DispFeat2.GammaGreenControl.T = m_DispFeat2.GammaGreenControl.C;
				m_DispFeat2.GammaBlueControl.T = m_DispFeat2.GammaBlueControl.C;
				m_DispFeat2.BrightnessRedControl.T =	m_DispFeat2.BrightnessRedControl.C;
				m_DispFeat2.BrightnessGreenControl.T = m_DispFeat2.BrightnessGreenControl.C;
				m_DispFeat2.BrightnessBlueControl.T = m_DispFeat2.BrightnessBlueControl.C;
				m_DispFeat2.ContrastRedControl.T = m_DispFeat2.ContrastRedControl.C;
				m_DispFeat2.ContrastGreenControl.T = m_DispFeat2.ContrastGreenControl.C;
				m_DispFeat2.ContrastBlueControl.T = m_DispFeat2.ContrastBlueControl.C;
			
				m_DispFeat3D2.GammaRedControl.T = m_DispFeat3D2.GammaRedControl.C;
				m_DispFeat3D2.GammaGreenControl.T = m_DispFeat3D2.GammaGreenControl.C;
				m_DispFeat3D2.GammaBlueControl.T = m_DispFeat3D2.GammaBlueControl.C;
				m_DispFeat3D2.BrightnessRedControl.T = m_DispFeat3D2.BrightnessRedControl.C;
				m_DispFeat3D2.BrightnessGreenControl.T = m_DispFeat3D2.BrightnessGreenControl.C;
				m_DispFeat3D2.BrightnessBlueControl.T = m_DispFeat3D2.BrightnessBlueControl.C;
				m_DispFeat3D2.ContrastRedControl.T = m_DispFeat3D2.ContrastRedControl.C;
				m_DispFeat3D2.ContrastGreenControl.T = m_DispFeat3D2.ContrastGreenControl.C;
				m_DispFeat3D2.ContrastBlueControl.T = m_DispFeat3D2.ContrastBlueControl.C;

				m_iDispAspect2.Put(m_SDispAspect2);
				m_iDispAspect2.PreviewDesktop = true;
				m_iDispAspect2.Preview3D = true;
			}
		}

		/// <summary>
		/// Reads only the red brightness C of the desktop block and maps it as (C+100)/2, so C of
		/// -100, 0 and 100 give 0, 50 and 100. Returns 0 when no aspect is selected.
		/// </summary>
		public float getBrightness()
		{
			if (m_iDispVer == 1)
				return (m_DispFeat.BrightnessRedControl.C+100)/2;
			else if (m_iDispVer == 2)
				return (m_DispFeat2.BrightnessRedControl.C+100)/2;

			return 0;
		}

		/// <summary>
		/// Inverse of getBrightness: 50 maps to 0. The same value goes to all channels of both
		/// desktop and full-screen 3D and previews are enabled, but nothing is committed until
		/// Apply. Returns 1 on success and 0 with no aspect.
		/// </summary>
		public int setBrightness(float fVal)
		{
			float fSetVal = fVal*2 - 100;
			if (m_iDispVer == 1)
			{
				m_iDispAspect.SetAllChannel(PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared.DisplaysColourSelection.DisplaysColour_Desktop, PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared.ColorChannel.BrightnessCC, fSetVal);
				m_iDispAspect.SetAllChannel(PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared.DisplaysColourSelection.DisplaysColour_FullScreen3D, PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared.ColorChannel.BrightnessCC, fSetVal);
				m_iDispAspect.PreviewDesktop = true;
				m_iDispAspect.Preview3D = true;
			}
			else if (m_iDispVer == 2)
			{
				m_iDispAspect2.SetAllChannel(PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared.DisplaysColourSelection.DisplaysColour_Desktop, PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared.ColorChannel.BrightnessCC, fSetVal);
				m_iDispAspect2.SetAllChannel(PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared.DisplaysColourSelection.DisplaysColour_FullScreen3D, PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared.ColorChannel.BrightnessCC, fSetVal);
				m_iDispAspect2.PreviewDesktop = true;
				m_iDispAspect2.Preview3D = true;
			}
			else
				return 0;

			return 1;
		}

		/// <summary>
		/// Maps the red gamma C as (C-0.5)/3*100, e.g. C of 1.0 gives about 16.67, and C of 0.5
		/// gives 0.
		/// </summary>
		public float getGamma()
		{
			if (m_iDispVer == 1)
				return (m_DispFeat.GammaRedControl.C-0.5f)/3*100;
			else if (m_iDispVer == 2)
				return (m_DispFeat2.GammaRedControl.C-0.5f)/3*100;
				
			return 0;
		}

		public int setGamma(float fVal)
		{
			// Inverse of getGamma: 16.67 gives 16.67/100*3+0.5, about 1.0. It is written through
			// the GamutCC channel for both selections.
			float fSetVal = (fVal/100*3)+0.5f;
			if (m_iDispVer == 1)
			{
				m_iDispAspect.SetAllChannel(PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared.DisplaysColourSelection.DisplaysColour_Desktop, PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared.ColorChannel.GamutCC, fSetVal);
				m_iDispAspect.SetAllChannel(PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared.DisplaysColourSelection.DisplaysColour_FullScreen3D, PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared.ColorChannel.GamutCC, fSetVal);
				m_iDispAspect.PreviewDesktop = true;
				m_iDispAspect.Preview3D = true;
			}
			else if (m_iDispVer == 2)
			{
				m_iDispAspect2.SetAllChannel(PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared.DisplaysColourSelection.DisplaysColour_Desktop, PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared.ColorChannel.GamutCC, fSetVal);
				m_iDispAspect2.SetAllChannel(PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared.DisplaysColourSelection.DisplaysColour_FullScreen3D, PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared.ColorChannel.GamutCC, fSetVal);
				m_iDispAspect2.PreviewDesktop = true;
				m_iDispAspect2.Preview3D = true;
			}
			else
				return 0;

			return 1;
		}

		/// <summary>
		/// Halves the red contrast C and truncates toward zero through the int cast, e.g. C of 101
		/// gives 50. That means setContrast(getContrast()) can differ from the original C.
		/// </summary>
		public float getContrast()
		{
			if (m_iDispVer == 1)
			{
				return (int)((m_DispFeat.ContrastRedControl.C)/2);
			}
			else if (m_iDispVer == 2)
			{
				return (int)((m_DispFeat2.ContrastRedControl.C)/2);
			}

			return 0;
		}

		public int setContrast(float fVal)
		{
			// Doubles the value, so 50 maps to a contrast of 100 on all channels of both
			// selections.
			float fSetVal = fVal*2;
			if (m_iDispVer == 1)
			{
				m_iDispAspect.SetAllChannel(PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared.DisplaysColourSelection.DisplaysColour_Desktop, PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared.ColorChannel.ContrastCC, fSetVal);
				m_iDispAspect.SetAllChannel(PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared.DisplaysColourSelection.DisplaysColour_FullScreen3D, PRIRETIA.ACE.CLI.Aspect.DisplaysColour.Graphics.Shared.ColorChannel.ContrastCC, fSetVal);
				m_iDispAspect.PreviewDesktop = true;
				m_iDispAspect.Preview3D = true;
			}
			else if (m_iDispVer == 2)
			{
				m_iDispAspect2.SetAllChannel(PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared.DisplaysColourSelection.DisplaysColour_Desktop, PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared.ColorChannel.ContrastCC, fSetVal);
				m_iDispAspect2.SetAllChannel(PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared.DisplaysColourSelection.DisplaysColour_FullScreen3D, PRIRETIA.ACE.CLI.Aspect.DisplaysColour2.Graphics.Shared.ColorChannel.ContrastCC, fSetVal);
				m_iDispAspect2.PreviewDesktop = true;
				m_iDispAspect2.Preview3D = true;
			}
			else
				return 0;

			return 1;
		}

		/// <summary>
		/// Looks up both aspect versions on the primary display and prefers version 2. It
		/// subscribes to change notices only for the version it picks, after leaving the one it
		/// picked before.
		/// </summary>
		protected void Refresh()
		{
			PRIRETIA.ACE.CLI.Caste.Graphics.Shared.IGraphicsCaste iGAC = m_SGraphicCaste.iCaste as PRIRETIA.ACE.CLI.Caste.Graphics.Shared.IGraphicsCaste;
			// Unsubscribes using the previous choice while both snapshot fields still hold it.
			// They are cleared just after, so this order matters.
			if (m_SDispAspect2 != null)
				m_iDispAspect2.AspectValueChanges -= notifyAspectValueChanges;
			else if (m_SDispAspect != null)
				m_iDispAspect.AspectValueChanges -= notifyAspectValueChanges;
			m_SDispAspect = null;
			m_SDispAspect2 = null;

			// Both versions are looked up on every refresh, and the checks below give version 2
			// priority when both exist.
			m_SDispAspect = iGAC.GetSAspect(iGAC.GetPrimary(), "DisplaysColour") as SDisplaysColour;
			m_SDispAspect2 = iGAC.GetSAspect(iGAC.GetPrimary(), "DisplaysColour2") as SDisplaysColour2;

			if (m_SDispAspect2 != null)
			{
				m_iDispAspect2 = m_SDispAspect2.iAspect as IAspect_DisplaysColour2;
				// Preview is turned on for the chosen aspect right after subscribing.
				m_iDispAspect2.AspectValueChanges += notifyAspectValueChanges;
				m_iDispAspect2.Preview = true;

				m_DispFeat2 = m_SDispAspect2.Desktop;
				m_DispFeat3D2 = m_SDispAspect2.FullScreen3D;
				m_iDispVer = 2;
			}
			else if (m_SDispAspect != null)
			{
				m_iDispAspect = m_SDispAspect.iAspect as IAspect_DisplaysColour;
				m_iDispAspect.AspectValueChanges += notifyAspectValueChanges;
				m_iDispAspect.Preview = true;

				m_DispFeat = m_SDispAspect.Desktop;
				m_DispFeat3D = m_SDispAspect.FullScreen3D;
				m_iDispVer = 1;
			}
			else
			{
				// With neither aspect present, every getter returns 0 and every setter, Apply and
				// Cancel does nothing.
				m_iDispVer = 0;
			}
		}

		/// <summary>
		/// Unsubscribes from the same aspect Refresh chose and stops the timer. It is also called
		/// from the finalizer.
		/// </summary>
		public void Disconnect()
		{
			m_Timer.Dispose();
			// Removes the delegate stored at construction, and the field is then cleared.
			m_SGraphicCaste.iCaste.CasteValueChanges -= notifyCasteValueChanges;
			notifyCasteValueChanges = null;

			// Uses the same version 2 then version 1 preference as Refresh, so it unsubscribes the
			// aspect that Refresh subscribed.
			if (m_SDispAspect2 != null)
				m_iDispAspect2.AspectValueChanges -= notifyAspectValueChanges;
			else if (m_SDispAspect != null)
				m_iDispAspect.AspectValueChanges -= notifyAspectValueChanges;
			notifyAspectValueChanges = null;
		}

		public virtual void NotifyeeCasteValueChanges(SCaste newSCaste)
		{			
			if (newSCaste == null)
				return;

			// Only a newer caste snapshot is taken. Refresh then picks the aspect again against
			// it, which can change m_iDispVer.
			if (newSCaste.isNewerThan(m_SGraphicCaste))
			{
				m_SGraphicCaste = newSCaste as PRIRETIA.ACE.CLI.Caste.Graphics.Shared.SGraphicsCaste;
				Refresh();
			}
		}

		public virtual void NotifyeeAspectValueChanges(SAspect newSAspect)
		{
			if (newSAspect == null)
				return;

			// Routes by which snapshot is held, mirroring Refresh's preference; with neither held
			// the notice is ignored.
			if (m_SDispAspect2 != null)
				AspectValue2Changes(newSAspect);
			else if (m_SDispAspect != null)
				AspectValueChanges(newSAspect);
		}

		private void AspectValueChanges(PRIRETIA.ACE.CLI.Foundation.SAspect newSAspect)
		{
			SDisplaysColour aspect = newSAspect as SDisplaysColour;
			// Older or equal snapshots are ignored. A newer one replaces the cache and its desktop
			// and 3D blocks are re-read.
			if (aspect.isNewerThan(m_SDispAspect))
			{
				m_SDispAspect = aspect;

				m_DispFeat = m_SDispAspect.Desktop;
				m_DispFeat3D = m_SDispAspect.FullScreen3D;
			}
		}

		private void AspectValue2Changes(PRIRETIA.ACE.CLI.Foundation.SAspect newSAspect)
		{
			SDisplaysColour2 aspect = newSAspect as SDisplaysColour2;
			// Version 2 counterpart: only a newer snapshot replaces m_SDispAspect2, and its
			// feature blocks are re-read together with it.
			if (aspect.isNewerThan(m_SDispAspect2))
			{
				m_SDispAspect2 = aspect;

				m_DispFeat2 = m_SDispAspect2.Desktop;
				m_DispFeat3D2 = m_SDispAspect2.FullScreen3D;
			}
		}
	}
}
