/*
 * Loads the configured readers into a shared registry, connects the current reader, starts a tag
 * inventory on it and lists each tag it reports in a grid. Load fills Common.Readers and
 * Common.Reader from the demo configuration, looks up HID devices through WMI, then calls
 * ConnectToReader and StartReading in that order. ConnectToReader subscribes
 * IReader_OnTagDataReceived, which posts each tag to the grid's thread with BeginInvoke.
 * displayMethod then folds repeated EPCs into one row with a running count. Closing the form stops
 * reading before disconnecting, and the Start and Stop buttons are toggled to follow the reading
 * state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace MiniSensApplication
{
    public partial class LilSens : Form
    {
        /// <summary>
        /// Its signature matches displayMethod, so BeginInvoke can pass the reader name and tag
        /// data straight through as arguments.
        /// </summary>
        private delegate void displayHandle(string readerName, ReaderAPI.EntityClass.RxdTagData tagData);

        /// <summary>
        /// Filled in Load with every key of Common.Readers, in the order the keys enumerate.
        /// </summary>
        List<string> lstReaders = new List<string>();

        /// <summary>
        /// Stays null until initTagDataTable runs, and is replaced on each StartReading, so every
        /// start begins with empty counts.
        /// </summary>
        DataTable mDt = null;

        public LilSens()
        {
            InitializeComponent();

            // InitializeComponent sets Text to the form name, so this line must come after it to
            // replace that title with one carrying the assembly version.
            this.Text = $"  LilSens: {Assembly.GetExecutingAssembly().GetName().Version}";
        }

        private void LilSens_Load(object sender, EventArgs e)
        {
            string readerName = Common.DemoConfig.CurrentReaderName;

            List<string> cnames = Common.DemoConfig.GetReadNames();
            btnConnect.Enabled = true;

            // One CommonReader is created per configured name and registered under its own
            // ReaderName; if no name equals readerName, Common.Reader keeps whatever value it had
            // before Load.
            foreach (string rn in cnames)
            {
                ReaderAPI.CommonReader reader = new ReaderAPI.CommonReader(rn);

                Common.Readers.Add(reader.ReaderName, reader);
                if (readerName == rn)
                    Common.Reader = reader;
            }

            string[] portNames = System.IO.Ports.SerialPort.GetPortNames();
            foreach (string portName in portNames)
            {
            }

            // Поиск устройств HID
            string query = "SELECT * FROM Win32_PnPEntity WHERE PNPClass = 'HIDClass'";
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection devices = searcher.Get();

            // Counts only devices that pass the name filter, because the continue skips the
            // increment; the count starts at 1 and is appended to the device name.
            int i = 1;
            foreach (ManagementObject device in devices)
            {

                // Попытка получить имя устройства
                string name = device["Name"] as string;

                // Name is read with "as string", so a device with no Name property gives null here
                // and is skipped.
                if (name == null || !name.ToUpper().Contains("HID"))
                {
                    continue;
                }

                string deviceId = device["DeviceID"] as string;

                string manufacturer = device["Manufacturer"] as string;

                // Both parts come back empty when DeviceID has no VID or PID segment, and an empty
                // part fails the equality check below.
                string vid = GetDeviceIdPart(deviceId, "VID");

                string pid = GetDeviceIdPart(deviceId, "PID");


                if (vid.Equals("03EB") && pid.Equals("2421"))
                {
                    Console.WriteLine(ResourceManagerProvider.ResourceManager.GetString("String4") + name);
                    Console.WriteLine("VID: " + vid);
                    Console.WriteLine("PID: " + pid);
                    // The hex text is converted to decimal for the log, so "00FF" prints as "255".
                    Console.WriteLine("VID" + ResourceManagerProvider.ResourceManager.GetString("String4") + Convert.ToString(Convert.ToInt64(vid, 16), 10));
                    Console.WriteLine("PID" + ResourceManagerProvider.ResourceManager.GetString("String4") + Convert.ToString(Convert.ToInt64(pid, 16), 10));
                    Console.WriteLine();


                    if (!string.IsNullOrEmpty(vid) && !string.IsNullOrEmpty(pid))
                    {
                        USBDTO usbDevice = new USBDTO
                        {
                            name = name + i.ToString(),
                            usbvidandpid = vid + "," + pid
                        };
                    }
                }
                i++;
            }

            foreach (ReaderAPI.ProtocolVersion item in Enum.GetValues(typeof(ReaderAPI.ProtocolVersion)))
            {
                Console.WriteLine("foreach Enum.GetValues(Protocol");
            }

            foreach (string rn in Common.Readers.Keys)
            {
                Console.WriteLine("foreach Common.Readers.Keys");
                lstReaders.Add(rn);

            }           

            // StartReading runs even if the connection failed; it changes the status and buttons
            // only when TagInventory reports success.
            ConnectToReader();
            StartReading();
        }

        /// <summary>
        /// Backslashes and ampersands both act as separators. The first segment that starts with
        /// partName, ignoring case, yields the text after its first underscore:
        /// "HID\VID_1234&amp;PID_ABCD\7&amp;1" gives "ABCD" for "PID". Returns empty when no
        /// segment matches or the match has no underscore.
        /// </summary>
        private string GetDeviceIdPart(string deviceId, string partName)
        {
            string[] parts = deviceId.Replace("\\", "&").Split('&');
            foreach (var part in parts)
            {
                if (part.StartsWith(partName, StringComparison.OrdinalIgnoreCase))
                {
                    var keyValue = part.Split('_');
                    if (keyValue.Length >= 2)
                    {
                        return keyValue[1];
                    }
                }
            }
            return string.Empty;
        }

        private void ConnectToReader()
        {
            string outMessage = "";
            bool connected = false;

            // Only Common.Reader is connected, the reader that StartReading and StopReading use.
            ReaderAPI.CommonReader reader = Common.Reader;

            if (!reader.IsConnected)
            {

                if (reader.Connect(ref outMessage))
                {
                    connected = true;
                    // The handler is attached only after a fresh successful connect and not in the
                    // already-connected branch, so repeated clicks do not subscribe it twice.
                    reader.OnTagDataReceived += IReader_OnTagDataReceived;
                    Console.WriteLine("Connected to reader succesfully");

                    lblStatus.Text = "Connected to reader " + reader.ReaderName + " successfully.";
                }
                else
                {
                    Console.WriteLine("Failed to connect to reader: " + outMessage);
                    lblStatus.Text = "No Reader Connection.";
                }
            }
            else
            {
                connected = true;
                Console.WriteLine("Reader already connected");
                lblStatus.Text = "Connected to reader " + reader.ReaderName + " successfully.";
            }

            // Stop is disabled whichever branch ran, and Start follows the connection result.
            btnStop.Enabled = false;
            btnStart.Enabled = connected;
        }

        private void DisconnectFromReader()
        {
            string outMessage = "";

            // In single-reader mode Common.Reader is disconnected without an IsConnected check;
            // otherwise only connected readers are. The handler is removed in both cases, while
            // the Start and Stop buttons are left as they were.
            if (Common.IsSingleReader)
            {
                Common.Reader.Disconnect(ref outMessage);
                Common.Reader.OnTagDataReceived -= IReader_OnTagDataReceived;
            }
            else
            {
                foreach (ReaderAPI.CommonReader reader in Common.Readers.Values)
                {
                if (reader.IsConnected)
                {
                    reader.Disconnect(ref outMessage);
                    reader.OnTagDataReceived -= IReader_OnTagDataReceived;
                }
                }
            }

            lblStatus.Text = "Reader Disconnected.";
            btnConnect.Enabled = true;
        }

        private void StartReading()
        {
            // Rebinding a new table here clears the grid before the inventory starts.
            initTagDataTable();
            string outMessage = "";
            // Scan settings are looked up by the reader's name. On failure, outMessage is not
            // shown and the status and buttons stay unchanged.
            if (Common.Reader.TagInventory(getScanTagParam(Common.Reader.ReaderName), ref outMessage))
            {
                lblStatus.Text = "Reading Tags on " + Common.Reader.ReaderName + ".";
                btnStart.Enabled = false;
                btnStop.Enabled = true;
            }
        }

        private ReaderAPI.EntityClass.ScanTagParameter getScanTagParam(string rn)
        {
            ReaderAPI.EntityClass.ScanTagParameter scanTagParam = new ReaderAPI.EntityClass.ScanTagParameter();
            ScanParameterNode tpn = Common.DemoConfig.GetScanParameterNode(rn);

            // Antenna is parsed as hex, so "0F" gives 15. IsLoop is true only for "true" in any
            // letter case.
            scanTagParam.Antenna = uint.Parse(tpn.Antenna, System.Globalization.NumberStyles.HexNumber);
            scanTagParam.IsLoop = tpn.IsLoop.ToLower() == "true";

            if (!string.IsNullOrEmpty(tpn.SelectParam))
            {
                // SelectParam has four comma-separated fields: byte 0 from field 0, field 1 as a
                // 16-bit big-endian value in bytes 1 and 2, field 2 times 8 in byte 3, then the
                // bytes of hex field 3. "1,32,4,ABCD" gives 01 00 20 20 AB CD. Field 2 values
                // above 31 wrap when cast back to a byte.
                string[] sp = tpn.SelectParam.Split(',');
                byte[] targetParam = ReaderAPI.Util.ConvertHexStringToByteArray(sp[3]);

                scanTagParam.SelectTagParameter = new byte[4 + targetParam.Length];
                scanTagParam.SelectTagParameter[0] = byte.Parse(sp[0]);
                scanTagParam.SelectTagParameter[1] = (byte)(ushort.Parse(sp[1]) >> 8);
                scanTagParam.SelectTagParameter[2] = (byte)(ushort.Parse(sp[1]) & 0xFF);
                scanTagParam.SelectTagParameter[3] = (byte)(byte.Parse(sp[2]) * 8);
                Array.Copy(targetParam, 0, scanTagParam.SelectTagParameter, 4, targetParam.Length);
            }

            if (!string.IsNullOrEmpty(tpn.TidParam))
            {
                // Byte 0 stays zero and only byte 1 carries the configured value.
                scanTagParam.TidParameter = new byte[2];
                scanTagParam.TidParameter[1] = byte.Parse(tpn.TidParam);
            }

            if (!string.IsNullOrEmpty(tpn.UserDataParam))
            {
                // The first field is split big-endian into two bytes and the second is stored as
                // one byte, so "300,8" gives 01 2C 08.
                string[] sp = tpn.UserDataParam.Split(',');
                scanTagParam.UserDataParameter = new byte[3];
                scanTagParam.UserDataParameter[0] = (byte)(ushort.Parse(sp[0]) >> 8);
                scanTagParam.UserDataParameter[1] = (byte)(ushort.Parse(sp[0]) & 0xFF);
                scanTagParam.UserDataParameter[2] = byte.Parse(sp[1]);
            }

            if (!string.IsNullOrEmpty(tpn.ReserveDataParam))
            {
                // Uses the same three-byte layout as UserDataParam.
                string[] sp = tpn.ReserveDataParam.Split(',');
                scanTagParam.ReserveParameter = new byte[3];
                scanTagParam.ReserveParameter[0] = (byte)(ushort.Parse(sp[0]) >> 8);
                scanTagParam.ReserveParameter[1] = (byte)(ushort.Parse(sp[0]) & 0xFF);
                scanTagParam.ReserveParameter[2] = byte.Parse(sp[1]);
            }

            return scanTagParam;
        }

        private void tBtnStop_Click(object sender, EventArgs e)
        {
            StopReading();
        }

        private void StopReading()
        {
            string outMessage = "";
            bool stopped = false;
            // In multi-reader mode, reading counts as stopped if any connected reader stops. Only
            // the last outMessage survives the loop.
            if (Common.IsSingleReader)
            {
                if (Common.Reader.Stop(ref outMessage))
                    stopped = true;
            }
            else
            {
                foreach (ReaderAPI.CommonReader reader in Common.Readers.Values)
                {
                    if (reader.IsConnected)
                    {
                        if (reader.Stop(ref outMessage))
                            stopped = true;
                    }
                }
            }

            if (stopped)
            {
                // The status names Common.Reader even when several readers were stopped.
                lblStatus.Text = "Connected to " + Common.Reader.ReaderName;

                btnStop.Enabled = false;
                btnStart.Enabled = true;
            }
        }

        private void IReader_OnTagDataReceived(String readerName, ReaderAPI.EntityClass.RxdTagData tagData)
        {
            // Null tag data is dropped before any work is posted to the UI thread.
            if (tagData != null)
                display(readerName, tagData);
        }

        private void initTagDataTable()
        {
            mDt = new DataTable();
            mDt.Columns.Add("EPC");
            mDt.Columns.Add("TotalCount");
            mDt.Columns.Add("Reader");
            mDt.Columns.Add("Time");

            // Turning off auto-generation keeps the designer's four columns as the only ones. Each
            // of them is bound by name to the matching column of the untyped table.
            dgvTagReads.AutoGenerateColumns = false;
            dgvTagReads.Columns["EPC"].DataPropertyName = "EPC";
            dgvTagReads.Columns["TotalCount"].DataPropertyName = "TotalCount";
            dgvTagReads.Columns["Reader"].DataPropertyName = "Reader";
            dgvTagReads.Columns["Time"].DataPropertyName = "Time";

            dgvTagReads.DataSource = mDt;
            dgvTagReads.TopLeftHeaderCell.Value = "NO.";
        }

        private void display(string readerName, ReaderAPI.EntityClass.RxdTagData tagData)
        {
            // BeginInvoke queues displayMethod on the grid's thread and returns at once, so the
            // reader callback never waits for the grid to update.
            this.dgvTagReads.BeginInvoke(new displayHandle(displayMethod), readerName, tagData);
        }

        private void displayMethod(string readerName, ReaderAPI.EntityClass.RxdTagData tagData)
        {
            try
            {

                bool isNewTag = true;

                byte ant = tagData.Antenna;
                string epc = ReaderAPI.Util.ConvertByteArrayToHexWordString(tagData.EPC);
                string tid = ReaderAPI.Util.ConvertByteArrayToHexWordString(tagData.TID);
                string userData = ReaderAPI.Util.ConvertByteArrayToHexWordString(tagData.UserData);
                string rssi = tagData.RSSI.ToString("00.0");
                string time = DateTime.Now.ToString("HH:mm:ss.fff");

                // With the include filter, EPCs that lack Common.epcFilter are dropped; with the
                // exclude filter, EPCs that contain it are dropped. Any other filter type lets
                // every tag through. Dropped reads also skip the beep.
                if ((Common.filterType == Filter_Type.FILTER_INCLUDE && !epc.Contains(Common.epcFilter)) || (Common.filterType == Filter_Type.FILTER_EXCLUDE && epc.Contains(Common.epcFilter)))
                    return;

                lock (Common.LockRxdTagData)
                {
                    if (mDt.Rows.Count > 0)
                    {
                        // A linear scan finds the first row with the same EPC. Its count is parsed
                        // back from text, because the columns hold strings, so "3" becomes 4; its
                        // time is refreshed and the loop stops.
                        foreach (DataRow row in mDt.Rows)
                        {
                            if (row["EPC"].ToString() == epc)
                                isNewTag = false;

                            if (isNewTag == false)
                            {
                                row["TotalCount"] = int.Parse(row["TotalCount"].ToString()) + 1;
                                row["Time"] = time;
                                break;
                            }
                        }
                    }

                    // The reader name is stored only when an EPC is first seen, so later reads
                    // from other readers change just the count and time.
                    if (isNewTag)
                    {

                        DataRow newRow = mDt.NewRow();
                        newRow[0] = epc;
                        newRow[1] = "1";
                        newRow[2] = readerName;
                        newRow[3] = time;

                        try
                        {
                            mDt.Rows.Add(newRow);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Error adding row to DataTable: " + ex.Message);
                        }

                        if (mDt.Rows.Count == 1)
                        {
                            dgvTagReads.ClearSelection();
                        }

                        if (dgvTagReads.Rows.Count > 0)
                        {
                            // Scrolling runs only when a row is added, which keeps the newest tag
                            // in view without jumping on repeat reads.
                            dgvTagReads.FirstDisplayedScrollingRowIndex = dgvTagReads.Rows[dgvTagReads.Rows.Count - 1].Index;
                        }
                    }
                }

                // The beep sounds for every accepted read, repeats included.
                if (Common.IsBeep)
                    Common.MyBeep();
            }
            catch (Exception ex)
            {
                // Any failure while formatting or updating the table is logged here, and that read
                // is lost.
                Console.WriteLine("Error in displayMethod: " + ex.Message);
            }
        }

        private void LilSens_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Reading is stopped before disconnecting, while the readers are still connected.
            StopReading();
            DisconnectFromReader();
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            ConnectToReader();
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            StartReading();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            StopReading();
        }
    }
}
