/*
 * Drives the LilSens form end to end with xUnit. Each test resets the static Common settings, may
 * write a one-reader config T.xml and a tag field file T.tags, opens the form, and reads its
 * status label and grid through the form's Controls collection. Tags arrive on the reader's
 * background thread, so tests pump the message loop with WaitFor, or with a fixed sleep and
 * DoEvents, before checking rows. Console output is captured so tests can check the inventory
 * line, the HID log and beeps.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MiniSensApplication;
using Xunit;

// Common is static and the form needs the one display: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LilSens.Tests
{
    /// <summary>
    /// Each test opens the form as Program does and drives it through its controls. A test's own
    /// reader "T" has its config and its field file T.tags in the test's output folder.
    /// </summary>
    public class LilSensTests : IDisposable
    {
        /// <summary>
        /// This is the same BaseDirectory where CommonReader looks for &lt;ReaderName&gt;.tags, so
        /// T.tags written here becomes reader T's field.
        /// </summary>
        private readonly string folder = AppDomain.CurrentDomain.BaseDirectory;
        private readonly StringWriter console = new StringWriter();
        /// <summary>
        /// Captured before the constructor redirects Console, so that Dispose can put it back.
        /// </summary>
        private readonly TextWriter originalConsole = Console.Out;
        private Form form;

        public LilSensTests()
        {
            // Common is static and outlives each test, so readers registered and settings changed
            // by earlier tests are undone here.
            Common.Readers.Clear();
            Common.DemoConfig = new DemoConfig(Path.Combine(folder, "DemoConfig.xml"));
            Common.filterType = Filter_Type.FILTER_INCLUDE;
            Common.epcFilter = "";
            Common.IsBeep = false;
            Console.SetOut(console);
        }

        public void Dispose()
        {
            form?.Close();
            Console.SetOut(originalConsole);
            File.Delete(Path.Combine(folder, "T.tags"));
        }

        /// <summary>
        /// With readerAttributes null, the shipped DemoConfig.xml stays in use. With tags null, no
        /// T.tags is written, so Connect fails. readersBefore puts other Reader elements ahead of
        /// T.
        /// </summary>
        private void Open(string readerAttributes = null, string tags = null, string readersBefore = "")
        {
            if (readerAttributes != null)
            {
                string config = Path.Combine(folder, "T.xml");
                // For example, Open("Antenna=\"1\" IsLoop=\"false\"") gives a Reader element
                // Name="T" Antenna="1" IsLoop="false" under Readers, with T as CurrentReaderName.
                File.WriteAllText(config, "<DemoConfig><CurrentReaderName>T</CurrentReaderName><Readers>" + readersBefore + "<Reader Name=\"T\" " + readerAttributes + " /></Readers></DemoConfig>");
                Common.DemoConfig = new DemoConfig(config);
            }
            if (tags != null)
                File.WriteAllText(Path.Combine(folder, "T.tags"), tags);

            form = new MiniSensApplication.LilSens();
            form.Show();
        }

        private string Status => form.Controls["lblStatus"].Text;

        /// <summary>
        /// Every grid column is read back as a string, including TotalCount.
        /// </summary>
        private DataRow[] Rows => ((DataTable)((DataGridView)form.Controls["dgvTagReads"]).DataSource).Rows.Cast<DataRow>().ToArray();

        private void Click(string button)
        {
            ((Button)form.Controls[button]).PerformClick();
        }

        /// <summary>
        /// Polls for up to five seconds and never throws on timeout, leaving the assertion after it
        /// to fail. The last DoEvents handles anything queued after the final check.
        /// </summary>
        private void WaitFor(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Application.DoEvents();
        }

        [Fact]
        public void Load_RegistersTheConfiguredReader_ConnectsAndReads()
        {
            Open();

            Assert.Equal("  LilSens: " + typeof(MiniSensApplication.LilSens).Assembly.GetName().Version, form.Text);
            // Reader1 is the current reader named by the shipped DemoConfig.xml.
            Assert.Same(Common.Readers["Reader1"], Common.Reader);
            Assert.Equal("Reading Tags on Reader1.", Status);
            WaitFor(() => Rows.Length == 3);
            Assert.Equal(3, Rows.Length);
        }

        [Fact]
        public void Load_LogsTheHidUnitAlone()
        {
            string devices = Path.Combine(Path.GetTempPath(), "lilsens-hid");
            Directory.CreateDirectory(devices);
            // Each uevent is written as HID_ID=bus:0000VVVV:0000PPPP, from which the HID query
            // keeps the last four characters of each id. Keyboard reuses the Atmel ids under
            // another name.
            string[][] uevents = { new[] { "a", "Atmel HID", "000003EB:00002421" }, new[] { "b", "Other HID", "00001234:00005678" }, new[] { "c", "Keyboard", "000003EB:00002421" } };
            foreach (string[] device in uevents)
            {
                Directory.CreateDirectory(Path.Combine(devices, device[0]));
                File.WriteAllText(Path.Combine(devices, device[0], "uevent"), "HID_ID=0003:" + device[2] + "\nHID_NAME=" + device[1] + "\n");
            }
            // Device "0" has no HID_NAME, so its Name is null. Folders are listed in sorted order.
            Directory.CreateDirectory(Path.Combine(devices, "0"));
            File.WriteAllText(Path.Combine(devices, "0", "uevent"), "HID_ID=0003:00001234:00005679\n");
            // Points the HID query at this folder. The finally block clears it so later tests see
            // the default folder.
            Environment.SetEnvironmentVariable("HID_DEVICES", devices);
            try
            {
                Open();
            }
            finally
            {
                Environment.SetEnvironmentVariable("HID_DEVICES", null);
            }

            Assert.StartsWith(": Atmel HID\nVID: 03EB\nPID: 2421\nVID: 1003\nPID: 9249\n\n", console.ToString().Replace("\r", ""));
            // Only the named unit is logged, even though the Keyboard device carries the same VID
            // and PID.
            Assert.DoesNotContain("Keyboard", console.ToString());
            Assert.Equal("Reading Tags on Reader1.", Status);
        }

        [Fact]
        public void Load_ConnectsTheCurrentReader_WhenAnotherIsListedFirst()
        {
            // Reader1 is listed first, so this checks that the form connects to CurrentReaderName
            // T and not to the first listed reader.
            Open("Antenna=\"1\" IsLoop=\"false\"", "E2001111,1,-50\n", "<Reader Name=\"Reader1\" Antenna=\"1\" IsLoop=\"false\" />");

            Assert.Equal("Reading Tags on T.", Status);
            WaitFor(() => Rows.Length == 1);
            Assert.Equal("T", (string)Rows.Single()["Reader"]);
        }

        [Fact]
        public void Load_WithoutField_ReportsNoConnection_UntilConnectFindsIt()
        {
            Open("Antenna=\"1\" IsLoop=\"false\"");

            Assert.Equal("No Reader Connection.", Status);
            Assert.False(form.Controls["btnStart"].Enabled);

            // The field file is created only after the failed load, so the Connect click is what
            // finds it.
            File.WriteAllText(Path.Combine(folder, "T.tags"), "E200,1,-50\n");
            Click("btnConnect");

            Assert.Equal("Connected to reader T successfully.", Status);
            Assert.True(form.Controls["btnStart"].Enabled);
        }

        [Fact]
        public void Start_TurnsTheConfigIntoTheScanParameter()
        {
            // Antenna 3 is the mask for antennas 1 and 2. The console line shows how each text
            // parameter was turned into bytes.
            Open("Antenna=\"3\" IsLoop=\"false\" SelectParam=\"1,32,2,E200\" TidParam=\"6\" UserDataParam=\"258,4\" ReserveDataParam=\"\"", "");

            Assert.Contains("T: inventory on antenna mask 3, loop False, select 01-00-20-10-E2-00, tid 00-06, user data 01-02-04\n", console.ToString().Replace("\r", ""));
            Assert.Equal("Reading Tags on T.", Status);
            Assert.False(form.Controls["btnStart"].Enabled);
            Assert.True(form.Controls["btnStop"].Enabled);
        }

        [Fact]
        public void TagReads_OneRowPerEpc_CountingItsReads()
        {
            // The mask 1 skips E2003333 on antenna 2, and E2001111 is read twice. The grid shows
            // EPCs as hex words, so E2001111 appears as "E200 1111".
            Open("Antenna=\"1\" IsLoop=\"false\"", "E2001111,1,-50\nE2002222,1,-51\nE2001111,1,-52\nE2003333,2,-53\n");

            // The second E2001111 read is the last read the mask lets through, so a count of 2
            // means the whole file has been read.
            WaitFor(() => Rows.Any(r => (string)r["TotalCount"] == "2"));

            Assert.Equal(new[] { "E200 1111:2:T", "E200 2222:1:T" }, Rows.Select(r => r["EPC"] + ":" + r["TotalCount"] + ":" + r["Reader"]));
            Assert.All(Rows, r => Assert.NotEmpty((string)r["Time"]));
        }

        [Theory]
        [InlineData(Filter_Type.FILTER_INCLUDE, "E200 1111")]
        [InlineData(Filter_Type.FILTER_EXCLUDE, "E280 2222")]
        public void Filter_KeepsOrDropsTheEpcsThatContainItsText(Filter_Type filterType, string kept)
        {
            Common.filterType = filterType;
            Common.epcFilter = "E200";
            Open("Antenna=\"1\" IsLoop=\"false\"", "E2001111,1,-50\nE2802222,1,-51\n");

            // The check here is that a row is absent, so there is no condition to wait for. 500 ms
            // covers the reader's 100 ms pause after each tag.
            Thread.Sleep(500);
            Application.DoEvents();

            Assert.Equal(new[] { kept }, Rows.Select(r => (string)r["EPC"]));
        }

        [Fact]
        public void Beep_SoundsForEachRead()
        {
            Common.IsBeep = true;
            Open("Antenna=\"1\" IsLoop=\"false\"", "E2001111,1,-50\nE2001111,1,-51\n");

            // The same EPC is read twice, so two beeps show that a beep sounds for each read and
            // not only for each new row.
            WaitFor(() => console.ToString().Count(c => c == '\a') == 2);

            Assert.Equal(2, console.ToString().Count(c => c == '\a'));
        }

        [Fact]
        public void Stop_EndsTheReads_AndStartBeginsAFreshGrid()
        {
            // IsLoop true makes the reader reread the file until stopped, so the count keeps
            // rising.
            Open("Antenna=\"1\" IsLoop=\"true\"", "E2001111,1,-50\n");
            WaitFor(() => Rows.Any(r => (string)r["TotalCount"] == "3"));

            // Stop joins the inventory thread, so once it returns no further reads can raise the
            // count, as checked after the 400 ms wait.
            Click("btnStop");
            Application.DoEvents();
            string count = (string)Rows.Single()["TotalCount"];

            Assert.Equal("Connected to T", Status);
            Assert.True(form.Controls["btnStart"].Enabled);
            Assert.False(form.Controls["btnStop"].Enabled);
            Thread.Sleep(400);
            Application.DoEvents();
            Assert.Equal(count, (string)Rows.Single()["TotalCount"]);

            Click("btnStart");
            // Start empties the grid at once, before any read of the new inventory comes in.
            Assert.Empty(Rows);
            WaitFor(() => Rows.Length == 1);
            Assert.Equal("1", (string)Rows.Single()["TotalCount"]);
        }

        [Fact]
        public void Closing_StopsAndDisconnectsTheReader()
        {
            Open("Antenna=\"1\" IsLoop=\"true\"", "E2001111,1,-50\n");

            form.Close();

            Assert.False(Common.Reader.IsConnected);
        }
    }
}
