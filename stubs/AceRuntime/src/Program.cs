// Stand-in for the ACE runtime server: a process that publishes one machine's graphics caste as
// "Runtime" over .NET Remoting at the address of its settings RuntimeHost and RuntimePort.
// Usage: mono AceRuntime.exe [machine.xml]
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;

namespace AceRuntime
{
    public class Program
    {
        public static void Main(string[] args)
        {
            string szFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "machine.xml");
            Runtime runtime = Runtime.Load(szFile);

            TcpChannel channel = Listen();
            RemotingServices.Marshal(runtime, "Runtime");

            Console.WriteLine("ACE runtime stand-in: Runtime at {0} from {1}", channel.GetUrlsForUri("Runtime")[0], szFile);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listens at the address of the settings RuntimeHost and RuntimePort.
        /// </summary>
        public static TcpChannel Listen()
        {
            IDictionary props = new Hashtable();
            props["name"] = "AceRuntime";
            props["port"] = int.Parse(ConfigurationManager.AppSettings["RuntimePort"]);
            props["bindTo"] = ConfigurationManager.AppSettings["RuntimeHost"];
            props["machineName"] = ConfigurationManager.AppSettings["RuntimeHost"];
            // Clients hand in their callback objects, which only the full filter level lets in
            BinaryServerFormatterSinkProvider server = new BinaryServerFormatterSinkProvider();
            server.TypeFilterLevel = TypeFilterLevel.Full;
            TcpChannel channel = new TcpChannel(props, new BinaryClientFormatterSinkProvider(), server);
            ChannelServices.RegisterChannel(channel, false);
            return channel;
        }
    }
}
