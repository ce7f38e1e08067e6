/*
 * Links a runtime caller and a user caller through one COM object. The runtime side hands over an
 * ICOM implementation, sets the connection flag and pushes event strings. The user side reads that
 * same flag and passes value and config calls on to the stored ICOM. SetCCCReference must run
 * before those calls, because they use that reference.
 */
namespace C4
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// COM clients get RuntimeEvent through IC4Event because the event name matches that
	/// interface's method. ClassInterfaceType.None exposes only the implemented interfaces.
	/// </summary>
	[ComSourceInterfaces(typeof (IC4Event))]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("CC7C96DF-1942-4d46-9FCD-810EF1C56C2D")]
	public class CCCCom : MarshalByRefObject, IC4User, IC4Runtime
	{
		public delegate void RuntimeEventDelegate(string sEvent);

		private ICOM iCOM;
		private bool fConnected;

		public event RuntimeEventDelegate RuntimeEvent;

		public CCCCom() { }

		/// <summary>
		/// Returning null gives the remoting lease no expiry, so the object is not disconnected for
		/// being idle.
		/// </summary>
		public override Object InitializeLifetimeService()
		{
			return null;
		}

		bool IC4Runtime.Connected {
			get { return fConnected; }
			set { fConnected = value; }
		}

		bool IC4Runtime.SetCCCReference(ICOM iRuntime)
		{
			iCOM = iRuntime;
			return true;
		}

		void IC4Runtime.FireEvent(string sEvent)
		{
			// Exceptions from handlers are caught and written to the console, so the runtime
			// caller never sees them.
			try {
				if (RuntimeEvent != null) {
					RuntimeEvent(sEvent);
				}
			} catch {
				Console.WriteLine("Exception trying to fire RT Event[" + sEvent + "]");
			}
		}

		void IC4Runtime.ShutDown()
		{
		}

		bool IC4User.IsConnected()
		{
			return fConnected;
		}

		string IC4User.GetValue(string sValueID)
		{
			return iCOM.GetValue(sValueID);
		}

		string IC4User.SetValue(string sValueID, string sValue)
		{
			return iCOM.SetValue(sValueID, sValue);
		}

		string[] IC4User.GetConfig()
		{
			return iCOM.GetConfig();
		}
	}

	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("F224FA6E-C65F-4c4c-9A56-CE4A6014E587")]
	public interface IC4Event
	{
		[DispId(1)] void RuntimeEvent(string sEvent);
	}

	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[Guid("D3984C13-C3CB-48E2-8BE5-5168340B4F35")]
	public interface IC4Runtime
	{
		[DispId(1)] bool Connected { get; set; }
		[DispId(2)] bool SetCCCReference(ICOM iRuntime);
		[DispId(3)] void ShutDown();
		[DispId(4)] void FireEvent(string sEvent);
	}

	[Guid("61B50EA8-AD48-4fac-A0F0-3765CDB1F57D")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IC4User
	{
		[DispId(1)] bool IsConnected();
		[DispId(2)] string GetValue(string sValueID);
		[DispId(3)] string SetValue(string sValueID, string sValue);
		[DispId(4)] string[] GetConfig();
	}

	public interface ICOM
	{
		string GetValue(string sValueID);
		string SetValue(string sValueID, string sValue);
		string[] GetConfig();
	}
}
