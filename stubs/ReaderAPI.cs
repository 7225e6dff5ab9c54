// Stand-in for the RFID reader vendor's SDK (namespace ReaderAPI) and the reader device, which
// these machines lack. A reader's field is the text file <ReaderName>.tags in the program's
// folder, one tag a line: "EPC hex,antenna number,RSSI". Connect needs that file; an inventory
// reads it on a background thread and raises OnTagDataReceived for each tag on a wanted antenna.
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace ReaderAPI
{
    public enum ProtocolVersion
    {
        ISO18000_6B,
        ISO18000_6C,
        GB_T29768
    }

    public static class Util
    {
        /// <summary>
        /// "E200" gives { 0xE2, 0x00 }.
        /// </summary>
        public static byte[] ConvertHexStringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }

        /// <summary>
        /// Upper-case hex in 2-byte words separated by a space, "E200 3412"; null gives "".
        /// </summary>
        public static string ConvertByteArrayToHexWordString(byte[] bytes)
        {
            if (bytes == null)
                return "";
            return string.Concat(bytes.Select((b, i) => (i > 0 && i % 2 == 0 ? " " : "") + b.ToString("X2")));
        }
    }

    public static class EntityClass
    {
        public class ScanTagParameter
        {
            /// <summary>
            /// A bit mask: antenna n is bit n-1.
            /// </summary>
            public uint Antenna;
            public bool IsLoop;
            public byte[] SelectTagParameter;
            public byte[] TidParameter;
            public byte[] UserDataParameter;
            public byte[] ReserveParameter;
        }

        public class RxdTagData
        {
            public byte Antenna;
            public byte[] EPC;
            public byte[] TID;
            public byte[] UserData;
            public double RSSI;
        }
    }

    public class CommonReader
    {
        private Thread inventory;
        private readonly ManualResetEvent stopping = new ManualResetEvent(false);

        public CommonReader(string readerName)
        {
            ReaderName = readerName;
        }

        public string ReaderName { get; }

        public bool IsConnected { get; private set; }

        public event Action<string, EntityClass.RxdTagData> OnTagDataReceived;

        private string FieldFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ReaderName + ".tags");

        public bool Connect(ref string message)
        {
            IsConnected = File.Exists(FieldFile);
            if (!IsConnected)
                message = "No reader field: " + FieldFile + " does not exist.";
            return IsConnected;
        }

        public bool Disconnect(ref string message)
        {
            if (!Stop(ref message))
                return false;
            IsConnected = false;
            return true;
        }

        /// <summary>
        /// Ends the inventory thread, if one runs, and waits for it.
        /// </summary>
        public bool Stop(ref string message)
        {
            if (!IsConnected)
            {
                message = "Reader " + ReaderName + " is not connected.";
                return false;
            }
            stopping.Set();
            inventory?.Join();
            inventory = null;
            return true;
        }

        public bool TagInventory(EntityClass.ScanTagParameter parameter, ref string message)
        {
            if (!Stop(ref message))
                return false;

            string line = ReaderName + ": inventory on antenna mask " + parameter.Antenna + ", loop " + parameter.IsLoop;
            if (parameter.SelectTagParameter != null)
                line += ", select " + BitConverter.ToString(parameter.SelectTagParameter);
            if (parameter.TidParameter != null)
                line += ", tid " + BitConverter.ToString(parameter.TidParameter);
            if (parameter.UserDataParameter != null)
                line += ", user data " + BitConverter.ToString(parameter.UserDataParameter);
            if (parameter.ReserveParameter != null)
                line += ", reserve " + BitConverter.ToString(parameter.ReserveParameter);
            Console.WriteLine(line);

            stopping.Reset();
            inventory = new Thread(() => Read(parameter)) { IsBackground = true };
            inventory.Start();
            return true;
        }

        private void Read(EntityClass.ScanTagParameter parameter)
        {
            do
            {
                foreach (string tag in File.ReadAllLines(FieldFile).Where(l => l.Trim() != ""))
                {
                    string[] fields = tag.Split(',');
                    byte antenna = byte.Parse(fields[1]);
                    if ((parameter.Antenna & (1u << (antenna - 1))) == 0)
                        continue;

                    OnTagDataReceived?.Invoke(ReaderName, new EntityClass.RxdTagData
                    {
                        Antenna = antenna,
                        EPC = Util.ConvertHexStringToByteArray(fields[0].Trim()),
                        RSSI = double.Parse(fields[2], System.Globalization.CultureInfo.InvariantCulture)
                    });
                    if (stopping.WaitOne(100))
                        return;
                }
            } while (parameter.IsLoop && !stopping.WaitOne(100));
        }
    }
}
