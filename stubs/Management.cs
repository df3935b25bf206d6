// Stand-in for System.Management, Windows' WMI (Mono's own assembly throws NotImplementedException).
// It answers the two classes that DllLicenseMan asks for from this machine: Win32_USBHub, one object
// per USB device listed under /sys/bus/usb/devices with its product text as Name, and
// Win32_OperatingSystem, one object whose InstallDate is the root folder's creation time.
// Any other class has no objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObject
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return _properties[propertyName]; }
            set { _properties[propertyName] = value; }
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> _objects = new List<ManagementObject>();

        internal ManagementObjectCollection(string className)
        {
            if (className.Equals("Win32_USBHub", StringComparison.OrdinalIgnoreCase))
            {
                const string usbDevices = "/sys/bus/usb/devices";
                if (!Directory.Exists(usbDevices)) return;
                foreach (string device in Directory.GetDirectories(usbDevices))
                {
                    string product = System.IO.Path.Combine(device, "product");
                    if (!File.Exists(product)) continue;
                    ManagementObject hub = new ManagementObject();
                    hub["Name"] = File.ReadAllText(product).Trim();
                    _objects.Add(hub);
                }
            }
            else if (className.Equals("Win32_OperatingSystem", StringComparison.OrdinalIgnoreCase))
            {
                string root = System.IO.Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory);
                ManagementObject os = new ManagementObject();
                os["InstallDate"] = Directory.GetCreationTimeUtc(root).ToString("yyyyMMddHHmmss.ffffff") + "+000";
                _objects.Add(os);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _objects.GetEnumerator();
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string _className;

        /// <summary>Takes a query of the form "SELECT * FROM class".</summary>
        public ManagementObjectSearcher(string queryString)
        {
            string[] words = queryString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int from = Array.FindIndex(words, w => w.Equals("FROM", StringComparison.OrdinalIgnoreCase));
            _className = from >= 0 && from + 1 < words.Length ? words[from + 1] : "";
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(_className);
        }
    }

    public class ManagementClass
    {
        private readonly string _path;

        public ManagementClass(string path)
        {
            _path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(_path);
        }
    }
}
