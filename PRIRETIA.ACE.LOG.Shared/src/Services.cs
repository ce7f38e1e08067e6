using System;
using System.Collections;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using PRIRETIA.ACE.LOG.Shared;

namespace PRIRETIA.ACE.LOG.Foundation
{
	/// <summary>
	/// The kinds of log record an SLog carries
	/// </summary>
	public enum MessageType
	{
		Message,
		Progress,
		Exception
	}

	/// <summary>
	/// The kind of shell a process hosting the services belongs to
	/// </summary>
	public enum ShellType
	{
		SHELL_ConfigAdmin2K
	}

	/// <summary>
	/// The logging and runtime services of a process
	/// </summary>
	public static class Services
	{
		/// <summary>
		/// The channel DefaultDomainInitialize registers; the runtime calls back through it
		/// </summary>
		private static IChannel m_Channel = null;

		/// <summary>
		/// Log an exception as an SLog record naming the method that caught it, on the .NET trace
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Exception(System.Exception ex)
		{
			// Frame 4 - 2 of the record's stack is the caller of this method
			Trace.Write(new SLog(MessageType.Exception, ex.ToString(), -2).ToString());
		}

		/// <summary>
		/// Prepare this process for the runtime: a TCP channel on the runtime's host (setting
		/// RuntimeHost) that takes the runtime's callbacks, with a free port of its own
		/// </summary>
		public static void DefaultDomainInitialize(bool bService, string szName, ShellType shell)
		{
			if (m_Channel != null)
				return;

			string szHost = ConfigurationManager.AppSettings["RuntimeHost"];
			IDictionary props = new Hashtable();
			props["name"] = "ACEServices";
			props["port"] = 0;
			props["bindTo"] = szHost;
			props["machineName"] = szHost;

			// Callbacks carry delegates and remote objects, which only the full filter level lets in
			BinaryServerFormatterSinkProvider server = new BinaryServerFormatterSinkProvider();
			server.TypeFilterLevel = TypeFilterLevel.Full;
			m_Channel = new TcpChannel(props, new BinaryClientFormatterSinkProvider(), server);
			ChannelServices.RegisterChannel(m_Channel, false);
		}

		/// <summary>
		/// The object the runtime publishes under the name, at the address of the settings
		/// RuntimeHost and RuntimePort; null when nothing answers there
		/// </summary>
		public static object ConnectToObject(string name)
		{
			string szUrl = "tcp://" + ConfigurationManager.AppSettings["RuntimeHost"] + ":"
				+ ConfigurationManager.AppSettings["RuntimePort"] + "/" + name;
			try
			{
				MarshalByRefObject obj = (MarshalByRefObject)Activator.GetObject(typeof(MarshalByRefObject), szUrl);
				// A proxy is made without asking the server, so one real call proves it answers
				obj.GetLifetimeService();
				return obj;
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Release what DefaultDomainInitialize set up
		/// </summary>
		public static void Destroy()
		{
			if (m_Channel == null)
				return;

			((TcpChannel)m_Channel).StopListening(null);
			ChannelServices.UnregisterChannel(m_Channel);
			m_Channel = null;
		}
	}
}
