/*
 * Checks three licensing paths with no dongle attached. A lookup by product code must throw, and
 * the subsystem must report no connected dongles. The missing-licence dialog must list each
 * required licence as a row of its tree table. AES with a key from the caller must encrypt a
 * buffer in place and decrypt it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Controls.Controls;
using Xunit;

namespace CodeMeterAndVisualTools.Tests
{
    public class CodeMeterTests
    {
        [Fact]
        public void LicenceCheckFindsNoDongleAndRefuses()
        {
            // The licence check of a protected plug-in asks for a dongle holding the product code.
            Assert.ThrowsAny<Exception>(() =>
            {
                // The assertion expects the lookup itself to throw, so the empty using body never
                // runs.
                using (CodeMeterDongle.FindByProductCode(new List<uint> { 1001 }, 5000304, false, false)) { }
            });
            // The test only passes on a machine with no dongle plugged in; with one attached, the
            // list is not empty.
            using (var subsystem = new CodeMeterSubSystem(true))
                Assert.Empty(subsystem.GetConnectedDongles());
        }

        [Fact]
        public void MissingLicenseDialogListsTheRequiredLicences()
        {
            var required = new[]
            {
                new RequiredLicenseInfo(1001, 5000304, "Motion", "Motion control", "Maker", "", "", false),
                new RequiredLicenseInfo(1002, 5000304, "Visu", "Web visualisation", "Maker", "", "", true),
            };
            using (var dlg = new MissingLicenseDialog())
            {
                dlg.Initialize(required, MissingLicenseDialogUsage.Runtime);
                var view = dlg.Controls.OfType<TreeTableView>().Single();
                // Rows keep the order of the required array, and column 0 holds the name. The next
                // assertion reads the description from column 2.
                Assert.Equal(new[] { "Motion", "Visu" }, view.Nodes.Select(n => (string)view.GetModelNode(n).GetValue(0)));
                Assert.Equal("Web visualisation", view.GetModelNode(view.Nodes[1]).GetValue(2));
                // At runtime the continue button saves the project and exits.
                Assert.Contains(dlg.Controls.OfType<Button>(), b => b.Text == "Save project and restart");
                // Right after Initialize with Runtime usage, and before any button is clicked,
                // Result is already Exit.
                Assert.Equal(MissingLicenseDialogResult.Exit, dlg.Result);
            }
        }

        [Fact]
        public void AesWithAGivenKeyRoundTripsWithoutAContainer()
        {
            byte[] key = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            byte[] iv = new byte[16];
            byte[] plain = Enumerable.Range(0, 32).Select(i => (byte)(i * 7)).ToArray();
            byte[] data = (byte[])plain.Clone();
            // Encryption works in place on data, so plain is cloned first to keep a copy to
            // compare against. 32 bytes fill exactly two 16-byte AES blocks.
            Assert.True(CodeMeterDongle.EncryptAES(data, key, iv));
            Assert.NotEqual(plain, data);
            Assert.True(CodeMeterDongle.DecryptAES(data, key, iv));
            Assert.Equal(plain, data);
        }
    }
}
