using System;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using PRIRETIA.ACE.LOG.Foundation;

namespace PRIRETIA.ACE.LOG.Shared
{
	/// <summary>
	/// Defines the interface to a log queue
	/// </summary>
	public interface ILog
	{
		void SendLogMessage(SLog message);
		void Client_Register(IServices s);
		void Client_Unregister(string myName);
	}

	/// <summary>
	/// Defines the interface to a services registration
	/// </summary>
	public interface IServices
	{
		/// <summary>
		/// Attribute:Get/Set always send Errors 
		/// </summary>
		bool Errors { get; set;}
		/// <summary>
		/// Attribute:Get/Set always send Exceptions
		/// </summary>
		bool Exceptions { get; set;}
		/// <summary>
		/// Attribute:Get/Set log locally
		/// </summary>
		bool Locally { get; set;}
		/// <summary>
		/// Get the friendly client name that is registered with the service
		/// </summary>
		/// <returns>Friendly name of the registered client</returns>
		string ServiceName();

		/// <summary>
		/// Get all loaded assemblies that are containing objects that are creating log messages
		/// </summary>
		string[] GetAssemblies();
		
		/// <summary>
		/// Get an array of string containing all object names that the assemblies 
		/// are containing that may generate log messages
		/// </summary>
		string[] GetPublishedObjects();
	}

	/// <summary>
	/// Defines a structure that contains all sections
	/// of a log like stack frame, timestamp and message
	/// </summary>
	[Serializable()]
	public sealed class SLog
	{
		static int counter = 0;
		public readonly uint myCounter;
		public DateTime logTime = DateTime.Now;
		public String domainName = AppDomain.CurrentDomain.FriendlyName;
		public String threadName = Thread.CurrentThread.Name;
		public Int32 processID = Process.GetCurrentProcess().Id;
		public String assemblyName = "TBD";
		public String className = "TBD";
		public String methodName = "TBD";
		public String message = "TBD";
		public PRIRETIA.ACE.LOG.Foundation.MessageType messageType;

		#region Public Methods

		public SLog(MessageType inMessageType, string logInfo, int extraDepth)
		{
			// The counter is static and shared by every record in the AppDomain, so the first
			// record gets 1; the increment is atomic, so two threads logging at once get
			// different numbers.
			myCounter = (uint)Interlocked.Increment(ref counter);

			try
			{
				if(extraDepth < -2 || extraDepth > 3)
				{
					extraDepth = 0; // Clip wrong values...
				}

				// A null message becomes "--No message--" and an empty one "--Empty message--", so
				// the rendered line never ends blank after the timestamp. Set before the stack is
				// read, so a shallow stack keeps them.
				message			= (logInfo == null) ? "--No message--" : (logInfo.Length == 0) ? "--Empty message--" : logInfo;
				messageType		= inMessageType;

				StackTrace	myStackTrace = new StackTrace();
				// Frame 4 plus extraDepth is taken as the caller that logged; outside -2..3 the
				// depth falls back to 0. If the frame index runs past the stack, the catch below
				// leaves the "TBD" defaults in place.
				StackFrame	current = myStackTrace.GetFrame(4 + extraDepth);
				MethodBase	mb = current.GetMethod();

				methodName		= mb.Name;
				assemblyName	= mb.ReflectedType.Assembly.FullName;
				className		= mb.ReflectedType.FullName;
			}
			catch(System.Exception ex)
			{
				// Any failure while reading the stack is swallowed so that building a log record
				// never throws; methodName, className and assemblyName keep whatever was set before
				// the failure.
				ex.ToString();  // nothing to do...
			}
		}

		/// <summary>
		/// Produce a readable string from what this class contains...
		/// </summary>
		public sealed override string ToString()
		{
			StringBuilder _temp = new StringBuilder(512);
			StringBuilder _message = new StringBuilder(message);

			// Line breaks are replaced with '-' so that each record's message stays on a single
			// output line.
			_message.Replace('\r', '-');
			_message.Replace('\n', '-');

			_temp.AppendFormat(
					"{0,10:0000000000}: " + // Counter...
					"{1,4:0000}-{2,2:00}-{3,2:00} {4,2:00}:{5,2:00}:{6,2:00}:{7,3:000}    " + // Timestamp nicely formatted...
					"{8}\r\n" // Actual log message
				, myCounter
				, logTime.Year, logTime.Month, logTime.Day
				, logTime.Hour, logTime.Minute, logTime.Second, logTime.Millisecond
				, _message);

			// Make a header if we deem appropriate...
			StringBuilder _header = new StringBuilder(128);

			// Plain messages get an empty boundary line, Progress gets 120 dashes and every other
			// type gets 120 asterisks.
			if(MessageType.Message != messageType)
			{
				char c = '*';

				if(MessageType.Progress == messageType)
				{
					c = '-';
				}

				for(int n = 0; n < 120; ++n)
				{
					_header.Append(string.Format("{0}", c));
				}
			}

			// make the signature of the stack...
			StringBuilder _sig = new StringBuilder(128);
			_sig.AppendFormat("{0}::{1}", className, methodName);

			_temp.AppendFormat(
					" {0,-11}"                        // Log type
					+ "Called by: {1,-96}" // Called
					+ " processID:{2,5:00000}"        // ProcessID
					+ " threadID:({3,-16})"            // ThreadId
					+ " domainName:({4,-27})"        // DomainName
					+ " assemblyName:({5})\r\n" // Assembly name
					+ "{6}\r\n" // Boundary
				, messageType
				, _sig // class, method
				, processID // Process ID
				, threadName
				, domainName
				, assemblyName
				, _header);

			return (_temp.ToString());
		}

		#endregion
	}
}
