// Stand-in for WMI (System.Management): Mono's own assembly throws on every query.
// Answers "select ... from <class>" with the instances of that class in a data file:
// the file named by WMI_DATA, else wmi.dat beside this assembly. One instance a line:
//   <class> <property>=<value>|<property>=<value>...
// Only the members the parts call. Methods: Win32_Service.ChangeStartMode writes the new
// mode back to the data file; Win32_OperatingSystem.Reboot succeeds and changes nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace System.Management
{
    public class ConnectionOptions
    {
        public bool EnablePrivileges { get; set; }
    }

    public class ManagementScope
    {
        public ManagementScope() : this(@"\\.\root\cimv2") { }

        public ManagementScope(string path) : this(path, new ConnectionOptions()) { }

        /// <summary>
        /// The path is dropped and no Path property is kept, unlike the library's ManagementScope,
        /// which stores it and connects to that namespace.
        /// </summary>
        public ManagementScope(string path, ConnectionOptions options)
        {
            Options = options;
        }

        public ConnectionOptions Options { get; private set; }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string query)
        {
            QueryString = query;
        }

        public string QueryString { get; private set; }
    }

    public class ManagementObjectSearcher
    {
        private readonly ObjectQuery query;

        /// <summary>
        /// The scope is ignored here: the library's searcher runs the query in that scope's
        /// namespace, while this one always reads the data file.
        /// </summary>
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.query = query;
        }

        /// <summary>
        /// The instances of the class named after "from"; the select list is not applied.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            string[] words = query.QueryString.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            int from = Array.FindIndex(words, w => w.Equals("from", StringComparison.OrdinalIgnoreCase));
            if (from < 0 || from + 1 >= words.Length)
                throw new InvalidOperationException("Invalid query");
            var found = new List<ManagementObject>();
            string[] lines = File.ReadAllLines(DataFile);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                int space = line.IndexOf(' ');
                if (line.StartsWith("#") || space < 0)
                    continue;
                if (line.Substring(0, space).Equals(words[from + 1], StringComparison.OrdinalIgnoreCase))
                    found.Add(new ManagementObject(line.Substring(0, space), i, line.Substring(space + 1)));
            }
            return new ManagementObjectCollection(found);
        }

        internal static string DataFile
        {
            get
            {
                string file = Environment.GetEnvironmentVariable("WMI_DATA");
                return string.IsNullOrEmpty(file)
                    ? System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "wmi.dat")
                    : file;
            }
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        private readonly string className;
        private readonly int line = -1;
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public ManagementObject() { }

        internal ManagementObject(string className, int line, string text)
        {
            this.className = className;
            this.line = line;
            foreach (string pair in text.Split('|'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                    properties[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
            }
        }

        public object this[string propertyName]
        {
            get
            {
                string value;
                // A property the instance lacks gives null in this stub, unlike the library, which
                // throws a ManagementException.
                return properties.TryGetValue(propertyName, out value) ? value : null;
            }
        }

        public object InvokeMethod(string methodName, object[] args)
        {
            if (className.Equals("Win32_OperatingSystem", StringComparison.OrdinalIgnoreCase)
                && methodName.Equals("Reboot", StringComparison.OrdinalIgnoreCase))
                return 0u;
            if (className.Equals("Win32_Service", StringComparison.OrdinalIgnoreCase)
                && methodName.Equals("ChangeStartMode", StringComparison.OrdinalIgnoreCase))
                return ChangeStartMode(args[0] as string);
            // An unknown method throws InvalidOperationException here, where the library throws a
            // ManagementException.
            throw new InvalidOperationException("Method not found: " + className + "." + methodName);
        }

        /// <summary>
        /// 0 when the mode is Boot, System, Automatic, Manual or Disabled, else 21 (invalid parameter).
        /// </summary>
        private uint ChangeStartMode(string mode)
        {
            if (mode == "Automatic")
                mode = "Auto";
            if (Array.IndexOf(new[] { "Boot", "System", "Auto", "Manual", "Disabled" }, mode) < 0)
                return 21u;
            properties["StartMode"] = mode;
            string file = ManagementObjectSearcher.DataFile;
            string[] lines = File.ReadAllLines(file);
            var pairs = new List<string>();
            foreach (var p in properties)
                pairs.Add(p.Key + "=" + p.Value);
            lines[line] = className + " " + string.Join("|", pairs);
            File.WriteAllLines(file, lines);
            return 0u;
        }
    }
}
