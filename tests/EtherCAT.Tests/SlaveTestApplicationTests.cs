/*
 * Drives the slave test application's WinForms form from xUnit, reaching its private controls and
 * master object by reflection and pressing its buttons with PerformClick. Connect opens a fresh
 * form for each test and presses Connect. It then pumps the message loop until the topology tree
 * shows one master with three slaves. A test then switches tabs, selects the servo drive or fills
 * text boxes, presses a job button and mostly waits on a condition with WaitFor before asserting.
 * Every test closes its form in finally, and two also restore the process-wide settings they
 * changed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EcWrapperDotNet;
using Xunit;
using TestForm = EcSlaveTestApplication.EcSlaveTestApplication;

namespace EtherCAT.Tests
{
    /// <summary>
    /// The jobs of the slave test application, run through its own form and buttons against the
    /// EcWrapper stand-in (a simulated bus of three slaves at station addresses 1001 to 1003).
    /// </summary>
    public class SlaveTestApplicationTests
    {
        /// <summary>
        /// Reads a private instance field of the form by name. A renamed field makes GetField
        /// return null and the call throw NullReferenceException, and a wrong T throws
        /// InvalidCastException.
        /// </summary>
        private static T Get<T>(TestForm oForm, string szField)
        {
            return (T)typeof(TestForm).GetField(szField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(oForm);
        }

        /// <summary>Buttons react to clicks only on the page that is shown.</summary>
        private static void ShowPage(TestForm oForm, string szPage)
        {
            Get<TabControl>(oForm, "tc_navigation").SelectedTab = Get<TabPage>(oForm, szPage);
            // DoEvents lets the tab change be processed, so the page is really shown before a
            // caller presses one of its buttons.
            Application.DoEvents();
        }

        private static void WaitFor(Func<bool> fnDone)
        {
            // Polls every 20 ms while pumping messages, for at most 10 seconds. On timeout it
            // returns without error, so the assert that follows is what reports the failure.
            DateTime tEnd = DateTime.Now.AddSeconds(10);
            while (!fnDone() && DateTime.Now < tEnd)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // One more pass handles messages posted just as the condition became true.
            Application.DoEvents();
        }

        /// <summary>Opens the window and presses Connect, which also scans the bus.</summary>
        private static TestForm Connect()
        {
            // An empty argument array starts the application with no command-line options.
            TestForm oForm = new TestForm(new string[0]);
            // PerformClick does nothing on a button that cannot be selected, and a control on a
            // hidden form cannot be, so the window is shown first.
            oForm.Show();
            Get<Button>(oForm, "btn_InitializeMaster").PerformClick();
            TreeView tvTopology = Get<TreeView>(oForm, "tv_Topology");
            // One root with three children means the scan after Connect has finished and the tree
            // is filled.
            WaitFor(() => tvTopology.Nodes.Count == 1 && tvTopology.Nodes[0].Nodes.Count == 3);
            return oForm;
        }

        [Fact]
        public void ConnectScansTheBusAndListsTheSlaves()
        {
            TestForm oForm = Connect();
            try
            {
                TreeNode oMaster = Get<TreeView>(oForm, "tv_Topology").Nodes[0];
                Assert.Equal("Master", oMaster.Text);
                // The slave names are expected in tree order, which is the order the scan listed
                // them.
                Assert.Equal(new[] { "Coupler", "Digital IO 8/8", "Servo drive" },
                    new[] { oMaster.Nodes[0].Text, oMaster.Nodes[1].Text, oMaster.Nodes[2].Text });
                Assert.Equal("3", Get<TextBox>(oForm, "tb_bt_ConnectedSlaves").Text);
                Assert.Equal("SUCCESS", Get<TextBox>(oForm, "tb_bt_ScanResult").Text);
            }
            finally { oForm.Close(); }
        }

        [Fact]
        public void StateButtonsChangeMasterAndSlaveState()
        {
            TestForm oForm = Connect();
            try
            {
                TextBox tbCurMasterState = Get<TextBox>(oForm, "tb_CurMasterState");
                Get<Button>(oForm, "btn_MS_Preop").PerformClick();
                WaitFor(() => tbCurMasterState.Text.Contains("PREOP"));
                // Contains only waits until the state shows up. Enum.Parse then requires the whole
                // text to be exactly one member name of DN_EC_T_STATE.
                Assert.Equal(DN_EC_T_STATE.PREOP, (DN_EC_T_STATE)Enum.Parse(typeof(DN_EC_T_STATE), tbCurMasterState.Text));

                // Selecting the servo drive in the tree opens it on the slave page.
                TreeView tvTopology = Get<TreeView>(oForm, "tv_Topology");
                ShowPage(oForm, "tp_Slave");
                // Selecting the third slave fills the slave page. Its address text becomes 1003,
                // and its state follows the master's PREOP set above.
                tvTopology.SelectedNode = tvTopology.Nodes[0].Nodes[2];
                Assert.Equal("1003", Get<TextBox>(oForm, "tb_slave_slavefaddr").Text);
                Assert.Equal("PREOP", Get<TextBox>(oForm, "tb_SS_CurState").Text);

                Get<Button>(oForm, "btn_SS_SafeOp").PerformClick();
                TextBox tbSlaveState = Get<TextBox>(oForm, "tb_SS_CurState");
                WaitFor(() => tbSlaveState.Text == "SAFEOP");
                Assert.Equal("SAFEOP", tbSlaveState.Text);
                Assert.Equal("No error", Get<TextBox>(oForm, "tb_SS_Status").Text);
            }
            finally { oForm.Close(); }
        }

        [Fact]
        public void RegisterWriteIsReadBack()
        {
            TestForm oForm = Connect();
            try
            {
                ShowPage(oForm, "tp_Slave");
                // Here the slave is chosen by typing its address instead of selecting it in the
                // tree.
                Get<TextBox>(oForm, "tb_slave_slavefaddr").Text = "1002";
                NumericUpDown nudOffset = Get<NumericUpDown>(oForm, "nud_RegOffset");
                NumericUpDown nudSize = Get<NumericUpDown>(oForm, "nud_Reg_Size");
                TextBox tbReadData = Get<TextBox>(oForm, "tb_Reg_ReadData");

                // Configured station alias (0x0012), then station address and alias together.
                nudOffset.Value = 0x12;
                nudSize.Value = 2;
                Get<TextBox>(oForm, "tb_Reg_WriteData").Text = "34 12";
                Get<Button>(oForm, "btn_reg_write").PerformClick();
                // After the write the read box is expected to show the same two bytes, each
                // written as two hex digits and a space.
                WaitFor(() => tbReadData.Text == "34 12 ");

                nudOffset.Value = 0x10;
                nudSize.Value = 4;
                Get<Button>(oForm, "btn_reg_read").PerformClick();
                // Four bytes at two hex digits plus a space each give 12 characters, so the length
                // tells when the read is done.
                WaitFor(() => tbReadData.Text.Length == 12);
                // Offset 0x10 gives the station address 1002 (0x03EA, low byte first, EA 03).
                // Offset 0x12 gives the alias 0x1234 written above (34 12).
                Assert.Equal("EA 03 34 12 ", tbReadData.Text);

                // A write the box cannot parse is refused with a message and never sent.
                Get<TextBox>(oForm, "tb_Reg_WriteData").Text = "XY";
                Get<Button>(oForm, "btn_reg_write").PerformClick();
                // No wait is used: the parse error is put into the read box during the click
                // itself.
                Assert.StartsWith("ERROR: Invalid data format", tbReadData.Text);
            }
            finally { oForm.Close(); }
        }

        /// <summary>Selects the servo drive (station address 1003) in the tree and shows the page.</summary>
        private static void ShowServoDrive(TestForm oForm, string szPage)
        {
            ShowPage(oForm, szPage);
            TreeView tvTopology = Get<TreeView>(oForm, "tv_Topology");
            // Node index 2 is the servo drive, as ConnectScansTheBusAndListsTheSlaves checks.
            tvTopology.SelectedNode = tvTopology.Nodes[0].Nodes[2];
        }

        [Fact]
        public void CoEUploadsDeviceNameAndIdentity()
        {
            TestForm oForm = Connect();
            try
            {
                ShowServoDrive(oForm, "tp_coe");
                TextBox tbName = Get<TextBox>(oForm, "tb_dn_DeviceName");
                Get<Button>(oForm, "btn_UploadDeviceName").PerformClick();
                // The name box starts empty, so any text means the upload has answered.
                WaitFor(() => tbName.Text != "");
                Assert.Equal("Servo drive", tbName.Text);

                // The identity object gives what the slave information on the slave page shows.
                TextBox tbSerial = Get<TextBox>(oForm, "tb_di_Serial");
                Get<Button>(oForm, "btn_UploadDeviceIdent").PerformClick();
                WaitFor(() => tbSerial.Text != "");
                // The four identity values from the upload must match, text for text, the slave
                // information boxes filled when the node was selected.
                Assert.Equal(
                    new[] { Get<TextBox>(oForm, "tb_si_vendorid").Text, Get<TextBox>(oForm, "tb_si_productcode").Text,
                            Get<TextBox>(oForm, "tb_si_revision").Text, Get<TextBox>(oForm, "tb_si_serial").Text },
                    new[] { Get<TextBox>(oForm, "tb_di_VendorId").Text, Get<TextBox>(oForm, "tb_di_ProductCode").Text,
                            Get<TextBox>(oForm, "tb_di_Revision").Text, tbSerial.Text });
                Assert.Equal("0x303", tbSerial.Text);
            }
            finally { oForm.Close(); }
        }

        [Fact]
        public void SdoDownloadIsReadBack()
        {
            TestForm oForm = Connect();
            try
            {
                ShowServoDrive(oForm, "tp_coe");
                TextBox tbReadData = Get<TextBox>(oForm, "tb_CoE_ReadData");
                // Index 0x2000 is written with four bytes, given lowest byte first, and then read
                // back from the same index.
                Get<NumericUpDown>(oForm, "nud_CoE_Index").Value = 0x2000;
                Get<TextBox>(oForm, "tb_CoE_WriteData").Text = "78 56 34 12";
                Get<Button>(oForm, "btn_coe_sdodownload").PerformClick();
                WaitFor(() => tbReadData.Text != "");

                Get<Button>(oForm, "btn_coe_sdoupload").PerformClick();
                WaitFor(() => tbReadData.Text != "");
                Assert.Equal("78 56 34 12 ", tbReadData.Text);
            }
            finally { oForm.Close(); }
        }

        [Fact]
        public void SdoUploadOfAMissingIndexShowsItsErrorText()
        {
            TestForm oForm = Connect();
            try
            {
                ShowServoDrive(oForm, "tp_coe");
                TextBox tbReadData = Get<TextBox>(oForm, "tb_CoE_ReadData");
                // Index 0x3000 is one the servo drive is expected not to have, so the upload
                // aborts.
                Get<NumericUpDown>(oForm, "nud_CoE_Index").Value = 0x3000;
                Get<Button>(oForm, "btn_coe_sdoupload").PerformClick();
                WaitFor(() => tbReadData.Text != "");
                // The expected text comes from the master's own GetErrorText for the index abort
                // code, so the test does not hard-code the message. The NotEqual check keeps an
                // empty text from passing trivially.
                string szExpected = Get<CEcMasterDotNet>(oForm, "m_oEcMasterDotNet").GetErrorText(ECError.EC_SDO_ABORTCODE_INDEX);
                Assert.NotEqual("", szExpected);
                Assert.Equal(szExpected, tbReadData.Text);
            }
            finally { oForm.Close(); }
        }

        [Fact]
        public void FoEDownloadedFileIsUploadedBack()
        {
            string szDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(szDir);
            // The bytes include 0x00, 0xFF and 0x0A, values a transfer that treated the file as
            // text could change.
            byte[] arrbyFile = { 0x46, 0x6F, 0x45, 0x00, 0xFF, 0x0A, 0x31 };
            File.WriteAllBytes(Path.Combine(szDir, "sent.bin"), arrbyFile);
            TestForm oForm = Connect();
            try
            {
                ShowServoDrive(oForm, "tp_foe");
                TextBox tbResult = Get<TextBox>(oForm, "tb_FoeResult");
                Get<TextBox>(oForm, "tb_FoeSlaveFile").Text = "firmware.bin";
                // Download sends this local file to the slave under the name firmware.bin. The
                // upload below fetches that same slave file into received.bin.
                Get<TextBox>(oForm, "tb_FoeMasterFile").Text = Path.Combine(szDir, "sent.bin");
                Get<Button>(oForm, "btn_foe_filedownload").PerformClick();
                WaitFor(() => tbResult.Text != "");
                Assert.Equal("File download success ", tbResult.Text);

                Get<TextBox>(oForm, "tb_FoeMasterFile").Text = Path.Combine(szDir, "received.bin");
                Get<Button>(oForm, "btn_foe_fileupload").PerformClick();
                WaitFor(() => tbResult.Text != "");
                Assert.Equal("File upload success ", tbResult.Text);
                // The uploaded copy must match the sent bytes exactly.
                Assert.Equal(arrbyFile, File.ReadAllBytes(Path.Combine(szDir, "received.bin")));
            }
            finally
            {
                oForm.Close();
                // Removes the temporary folder and both files even when an assert failed.
                Directory.Delete(szDir, true);
            }
        }

        [Fact]
        public void MasterGivesItsRedProcessImagesAndDiagnosisImageSize()
        {
            TestForm oForm = Connect();
            // EnableExceptionHandling is a static setting shared with every other test, so its old
            // value is saved and restored in finally.
            bool bExceptions = CEcWrapperDotNet.EnableExceptionHandling;
            CEcWrapperDotNet.EnableExceptionHandling = true;
            try
            {
                CEcMasterDotNet oMaster = Get<CEcMasterDotNet>(oForm, "m_oEcMasterDotNet");
                object oIn = oMaster.GetMasterRedProcessImageInputPtr();
                object oOut = oMaster.GetMasterRedProcessImageOutputPtr();
                // The pointers come back as object. IsType checks that the input one is an IntPtr,
                // and it must be non-zero and differ from the output pointer.
                Assert.NotEqual(IntPtr.Zero, Assert.IsType<IntPtr>(oIn));
                Assert.NotEqual(oIn, oOut);
                // Convert.ToUInt32 accepts whatever numeric type the size is returned as.
                Assert.Equal(0x400u, Convert.ToUInt32(oMaster.GetDiagnosisImageSize()));
            }
            finally
            {
                CEcWrapperDotNet.EnableExceptionHandling = bExceptions;
                oForm.Close();
            }
        }

        [Fact]
        public void ProfileChannelInfoReachesTheCaller()
        {
            TestForm oForm = Connect();
            try
            {
                DN_EC_T_PROFILE_CHANNEL_INFO oInfo = new DN_EC_T_PROFILE_CHANNEL_INFO();
                // The info object is passed without ref and read afterwards, so the call must fill
                // that very object. 1003 addresses the servo drive.
                Assert.Equal(ECError.EC_E_NOERROR,
                    Get<CEcMasterDotNet>(oForm, "m_oEcMasterDotNet").CoeProfileGetChannelInfo(true, 1003, 0, oInfo));
                Assert.Equal(0x0192, oInfo.wProfileNo);
                Assert.Equal("Servo drive", oInfo.szDisplayName);
            }
            finally { oForm.Close(); }
        }

        [Fact]
        public void RealValueTextIsReadBackOnACommaDecimalLocale()
        {
            CultureInfo oCulture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE the decimal separator is a comma, so 1.5 only comes back if formatting
            // and parsing agree on the culture. The thread's culture is restored in finally.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                string szText = CEcWrapperDotNet.ConvValueToString(DN_EC_T_DEFTYPE.REAL64, 1.5);
                Assert.Equal(1.5, CEcWrapperDotNet.ConvValueFromString(DN_EC_T_DEFTYPE.REAL64, szText));
            }
            finally { Thread.CurrentThread.CurrentCulture = oCulture; }
        }
    }
}
