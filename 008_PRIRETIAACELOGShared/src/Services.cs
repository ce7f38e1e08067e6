using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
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
	/// The logging and runtime services of a process
	/// </summary>
	public static class Services
	{
		/// <summary>
		/// Log an exception as an SLog record naming the method that caught it, on the .NET trace
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Exception(System.Exception ex)
		{
			// Frame 4 - 2 of the record's stack is the caller of this method
			Trace.Write(new SLog(MessageType.Exception, ex.ToString(), -2).ToString());
		}
	}
}
