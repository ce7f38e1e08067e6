using System;
using System.Reflection;
using System.Windows.Forms;
using PRIRETIA.ACE.LOG.Foundation;
using PRIRETIA.MACE;

namespace MaceMessages
{
    /// <summary>
    /// The media-centre shell's part: sends MACE's window messages and prints each result. A
    /// message with a result can only be sent within the process, so this is MACE's window with
    /// a method that builds the message and hands it to WndProc.
    /// </summary>
    class MessageSender : MACEWnd
    {
        public MessageSender(ref bool bRuntime) : base(ref bRuntime) { }

        public int Send(int msg, int wParam, int lParam)
        {
            Message m = Message.Create(Handle, msg, new IntPtr(wParam), new IntPtr(lParam));
            WndProc(ref m);
            return m.Result.ToInt32();
        }

        /// <summary>
        /// Usage: MaceMessages.exe GROUP.NAME[=WParam[,LParam]] ...
        /// e.g. COLOR.SETCONSATURATION=7500 COLOR.COMMITCOLORSETTINGS COLOR.QUERYCONSATURATION
        /// </summary>
        static int Main(string[] args)
        {
            Services.DefaultDomainInitialize(false, "", ShellType.SHELL_ConfigAdmin2K);
            bool bRuntime = false;
            MessageSender sender = new MessageSender(ref bRuntime);
            if (!bRuntime)
            {
                Console.WriteLine("Could not connect to the ACE Runtime");
                return 1;
            }

            foreach (string arg in args)
            {
                string[] parts = arg.Split('=');
                string[] name = parts[0].Split('.');
                FieldInfo field = typeof(MACEWnd).Assembly.GetType("PRIRETIA.MACE." + name[0]).GetField(name[1]);
                string[] values = parts.Length > 1 ? parts[1].Split(',') : new string[0];
                int wParam = values.Length > 0 ? int.Parse(values[0]) : 0;
                int lParam = values.Length > 1 ? int.Parse(values[1]) : 0;
                Console.WriteLine("{0} -> {1}", arg, sender.Send((int)field.GetValue(null), wParam, lParam));
            }

            sender.Dispose();
            Services.Destroy();
            return 0;
        }
    }
}
