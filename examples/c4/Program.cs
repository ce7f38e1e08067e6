// Example: the host's part for C4 - hands a small ICOM (a value table) to the bridge,
// then sets and reads values through the bridge's client side as a COM client would.
using System;
using System.Collections.Generic;
using C4;

class Program
{
    class Host : ICOM
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        public string GetValue(string id) { string v; return values.TryGetValue(id, out v) ? v : "(unset)"; }
        public string SetValue(string id, string value) { values[id] = value; return "set " + id; }
        public string[] GetConfig() { return new List<string>(values.Keys).ToArray(); }
    }

    static void Main(string[] args)
    {
        CCCCom bridge = new CCCCom();
        IC4Runtime runtime = bridge;
        IC4User client = bridge;
        runtime.SetCCCReference(new Host());
        runtime.Connected = true;
        bridge.RuntimeEvent += delegate(string e) { Console.WriteLine("event: " + e); };

        // Arguments are id=value pairs to set; then each id is read back
        foreach (string arg in args.Length > 0 ? args : new[] { "Contrast=75", "Gamma=1.2" })
        {
            string[] pair = arg.Split('=');
            Console.WriteLine(client.SetValue(pair[0], pair[1]));
            runtime.FireEvent(pair[0] + " changed");
        }
        Console.WriteLine("connected: " + client.IsConnected() + ", config: " + string.Join(",", client.GetConfig()));
        foreach (string id in client.GetConfig())
        {
            Console.WriteLine(id + " = " + client.GetValue(id));
        }
    }
}
