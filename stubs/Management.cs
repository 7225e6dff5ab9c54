// Stand-in for Windows' device query service (WMI, System.Management), which these machines
// lack: it answers the HID device query alone, with the HID devices that Linux lists under
// /sys/bus/hid/devices, or under the folder named by the environment variable HID_DEVICES.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ManagementObject : Dictionary<string, object>
    {
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObjectSearcher
    {
        public ManagementObjectSearcher(string query)
        {
        }

        /// <summary>
        /// One object a device folder: Name from the uevent's HID_NAME, and DeviceID written the
        /// Windows way from HID_ID=bus:0000VVVV:0000PPPP, as HID\VID_VVVV&amp;PID_PPPP\folder.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            ManagementObjectCollection devices = new ManagementObjectCollection();
            string folder = Environment.GetEnvironmentVariable("HID_DEVICES") ?? "/sys/bus/hid/devices";
            if (!Directory.Exists(folder))
                return devices;

            foreach (string device in Directory.GetDirectories(folder).OrderBy(d => d))
            {
                string uevent = Path.Combine(device, "uevent");
                if (!File.Exists(uevent))
                    continue;

                Dictionary<string, string> fields = File.ReadAllLines(uevent).Select(l => l.Split(new[] { '=' }, 2))
                    .Where(f => f.Length == 2).ToDictionary(f => f[0], f => f[1]);
                fields.TryGetValue("HID_NAME", out string name);
                string[] id = fields["HID_ID"].Split(':');

                devices.Add(new ManagementObject
                {
                    ["Name"] = name,
                    ["DeviceID"] = "HID\\VID_" + id[1].Substring(4) + "&PID_" + id[2].Substring(4) + "\\" + Path.GetFileName(device),
                    ["Manufacturer"] = null
                });
            }
            return devices;
        }
    }
}
