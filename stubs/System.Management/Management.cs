// Stand-in for WMI (System.Management): it reaches no other machine and knows only
// Win32_LogicalDisk, read from this machine's mount table.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.Management
{
    public class ManagementScope
    {
        private readonly string path;

        public ManagementScope(string path)
        {
            this.path = path;
        }

        public void Connect()
        {
            string host = path.Substring(2).Split('\\')[0];
            if (host != "." && !host.Equals("localhost", StringComparison.OrdinalIgnoreCase)
                && !host.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                throw new COMException("The RPC server " + host + " is unavailable.");
        }
    }

    public class ObjectQuery
    {
    }

    public class WqlObjectQuery : ObjectQuery
    {
        /// <summary>
        /// The query text is dropped here; the real WqlObjectQuery keeps it in QueryString.
        /// </summary>
        public WqlObjectQuery(string query)
        {
        }
    }

    public class EventQuery
    {
        public EventQuery(string query)
        {
            QueryString = query;
        }

        public string QueryString { get; }
    }

    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementBaseObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        public object this[string name]
        {
            get { return properties[name]; }
        }
    }

    public class ManagementObjectSearcher
    {
        /// <summary>
        /// Scope and query are ignored: real WMI runs the given query on the scope's machine, while
        /// this stub always lists every line of the local mount table.
        /// </summary>
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
        }

        public List<ManagementBaseObject> Get()
        {
            var disks = new List<ManagementBaseObject>();
            string mtab = Environment.GetEnvironmentVariable("LIBMOUNT_MTAB") ?? "/proc/self/mounts";
            foreach (string line in File.ReadAllLines(mtab))
            {
                string[] fields = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                string caption = Regex.Replace(fields[1], @"\\([0-7]{3})",
                    m => ((char)Convert.ToInt32(m.Groups[1].Value, 8)).ToString());
                bool removable = caption.StartsWith("/media/");
                disks.Add(new ManagementBaseObject(new Dictionary<string, object>
                {
                    { "Caption", caption },
                    { "DriveType", removable ? 2u : 3u },
                    { "Access", fields[3].Split(',').Contains("ro") ? (ushort)1 : (ushort)3 }
                }));
            }
            return disks;
        }
    }

    public class EventArrivedEventArgs : EventArgs
    {
        internal EventArrivedEventArgs(ManagementBaseObject newEvent)
        {
            NewEvent = newEvent;
        }

        public ManagementBaseObject NewEvent { get; }
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class ManagementEventWatcher
    {
        private readonly EventQuery query;

        public ManagementEventWatcher(EventQuery query)
        {
            this.query = query;
        }

        public event EventArrivedEventHandler EventArrived;

        public void Start()
        {
            int within = int.Parse(Regex.Match(query.QueryString, @"WITHIN\s+(\d+)").Groups[1].Value);
            bool creation = query.QueryString.Contains("__InstanceCreationEvent");
            var searcher = new ManagementObjectSearcher(null, null);
            List<ManagementBaseObject> before = searcher.Get();
            var thread = new Thread(() =>
            {
                while (true)
                {
                    // WITHIN seconds, parsed above, set the polling interval; with no WITHIN
                    // clause int.Parse throws, whereas real WMI can deliver such events without
                    // polling.
                    Thread.Sleep(within * 1000);
                    List<ManagementBaseObject> now = searcher.Get();
                    foreach (ManagementBaseObject disk in creation ? Missing(now, before) : Missing(before, now))
                        EventArrived?.Invoke(this, new EventArrivedEventArgs(new ManagementBaseObject(
                            new Dictionary<string, object> { { "TargetInstance", disk } })));
                    before = now;
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private static List<ManagementBaseObject> Missing(List<ManagementBaseObject> disks, List<ManagementBaseObject> from)
        {
            return disks.Where(d => !from.Any(f => f["Caption"].Equals(d["Caption"]))).ToList();
        }
    }
}
