using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using System.Windows.Forms;
using AceRuntime;
using PRIRETIA.ACE.LOG.Foundation;
using PRIRETIA.MACE;

namespace PRIRETIA.Tests
{
    /// <summary>
    /// Hosts the runtime stand-in in this process, published as "Runtime" where the test
    /// configuration points, serving machine.xml as the edit given makes it.
    /// </summary>
    public static class Stand
    {
        public static TcpChannel Channel;
        public static Runtime Current;

        public static Runtime Serve(Func<string, string> edit = null)
        {
            if (Channel == null)
            {
                Channel = Program.Listen();
                Services.DefaultDomainInitialize(false, "", ShellType.SHELL_ConfigAdmin2K);
            }
            string xml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "machine.xml"));
            string file = Path.GetTempFileName();
            File.WriteAllText(file, edit == null ? xml : edit(xml));
            if (Current != null)
                RemotingServices.Disconnect(Current);
            Current = Runtime.Load(file);
            File.Delete(file);
            RemotingServices.Marshal(Current, "Runtime");
            return Current;
        }

        /// <summary>
        /// How many change handlers the aspect holds.
        /// </summary>
        public static int Subscribers(Aspect aspect)
        {
            object list = typeof(Aspect).GetField("m_Changes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(aspect);
            return ((System.Collections.ICollection)list.GetType().GetField("m_List", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list)).Count;
        }
    }

    /// <summary>
    /// MACE's window as the media-centre shell drives it: a message built and handed to WndProc.
    /// </summary>
    public class Mace : MACEWnd, IDisposable
    {
        public Mace(ref bool bRuntime) : base(ref bRuntime) { }

        public static Mace Start()
        {
            bool bRuntime = false;
            Mace mace = new Mace(ref bRuntime);
            Xunit.Assert.True(bRuntime);
            return mace;
        }

        public int Send(int msg, int wParam = 0, int lParam = 0)
        {
            Message m = Message.Create(IntPtr.Zero, msg, new IntPtr(wParam), new IntPtr(lParam));
            WndProc(ref m);
            return m.Result.ToInt32();
        }

        public object Layer(string name)
        {
            return typeof(MACEWnd).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
        }

        /// <summary>
        /// MACE's own Dispose unsubscribes the layers and stops the colour layer's timer; their
        /// finalizers are left nothing to do.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
            foreach (string name in new string[] { "m_Display", "m_Colour", "m_Resolution" })
                GC.SuppressFinalize(Layer(name));
        }
    }
}
