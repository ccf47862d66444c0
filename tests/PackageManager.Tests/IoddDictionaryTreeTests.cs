/*
 * Drives the IODD dictionary tree view with three IODDs installed into a repository: two sensors
 * of one vendor and family, and one valve of another vendor. The test writes the repository's
 * dictionary and loads the leaflets through a second repository on the same folder. It then checks
 * node order, the check states each toggle spreads up to family, vendor and root, the selected
 * IODDs and the change events. Last, a null list must clear everything under the root. All of it
 * runs inside WindowThread.Run.
 */
namespace PackageManager.Tests
{
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Iodd.Repository;
    using Lanrovel.PackageManager.Utilities.Gui;
    using Xunit;

    public class IoddDictionaryTreeTests
    {
        // A small IODD made for this test; the vendor, device and their texts are filled in per device.
        private const string Iodd = @"<?xml version=""1.0"" encoding=""utf-8""?>
<IODevice xmlns=""http://www.io-link.com/IODD/2010/10"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">
  <DocumentInfo version=""V1.0.2"" releaseDate=""2019-02-18"" copyright=""test""/>
  <ProfileHeader><ProfileIdentification>IO Device Profile</ProfileIdentification><ProfileRevision>1.1</ProfileRevision></ProfileHeader>
  <ProfileBody>
    <DeviceIdentity vendorId=""{0}"" vendorName=""{1}"" deviceId=""{2}"">
      <VendorText textId=""TI_VendorText""/><VendorUrl textId=""TI_VendorUrl""/><DeviceName textId=""TI_DeviceName""/><DeviceFamily textId=""TI_DeviceFamily""/>
    </DeviceIdentity>
    <DeviceFunction>
      <ProcessDataCollection>
        <ProcessData id=""P_Data"">
          <ProcessDataIn id=""P_In"" bitLength=""1""><Datatype xsi:type=""BooleanT""/><Name textId=""TI_In""/></ProcessDataIn>
        </ProcessData>
      </ProcessDataCollection>
    </DeviceFunction>
  </ProfileBody>
  <CommNetworkProfile xsi:type=""IOLinkCommNetworkProfileT"" iolinkRevision=""V1.1""/>
  <ExternalTextCollection>
    <PrimaryLanguage xml:lang=""en"">
      <Text id=""TI_VendorText"" value=""Vendor text""/><Text id=""TI_VendorUrl"" value=""url""/>
      <Text id=""TI_DeviceName"" value=""{3}""/><Text id=""TI_DeviceFamily"" value=""{4}""/><Text id=""TI_In"" value=""Switch""/>
    </PrimaryLanguage>
  </ExternalTextCollection>
</IODevice>";

        /// <summary>Presses the space key on a node, as the user toggles its check box.</summary>
        private class IoddTree : TreeViewIoddDictionary
        {
            public void Toggle(TreeNode node)
            {
                // The node is selected first because the key press carries no node and acts on
                // SelectedNode.
                SelectedNode = node;
                OnKeyPress(new KeyPressEventArgs(' '));
            }
        }

        private static void Install(IoddRepository repository, string source, string vendorId, string vendorName, string deviceId, string deviceName, string family)
        {
            // Each IODD gets its own vendorId_deviceId folder under the source, while the file
            // name is the same for all of them.
            var file = Path.Combine(Directory.CreateDirectory(Path.Combine(source, vendorId + "_" + deviceId)).FullName, "Device-IODD1.1.xml");
            // The placeholders take, in order, vendor id, vendor name, device id, device name and
            // family.
            File.WriteAllText(file, string.Format(Iodd, vendorId, vendorName, deviceId, deviceName, family));
            Assert.Equal(IoddRepository.InstallationResult.NewlyInstalled, repository.Install(file));
        }

        [Fact]
        public void TreeShowsRepositoryByVendorAndFamilyAndChecksUpwards()
        {
            WindowThread.Run(() =>
            {
                var root = Directory.CreateDirectory(Path.Combine(PackageEnvironment.Root.FullName, "iodd"));
                var repositoryDirectory = root.CreateSubdirectory("Repository");
                var repository = new IoddRepository(repositoryDirectory);
                // IODDs go in against the expected order, 4712 before 4711 and vendor 888 before
                // 777. The order the tree shows therefore comes from its own sorting, not from
                // install order.
                Install(repository, root.FullName, "888", "Test Vendor", "4712", "Sensor B", "Sensors");
                Install(repository, root.FullName, "888", "Test Vendor", "4711", "Sensor A", "Sensors");
                Install(repository, root.FullName, "777", "Alpha Vendor", "1", "Valve", "Valves");
                // The dictionary is written before the tree is filled. The second repository on
                // the same folder then supplies the leaflets, so the tree reads what was saved.
                repository.UpdateDictionaryFile();

                using (var tree = new IoddTree())
                {
                    int changes = 0;
                    tree.SelectedIoddsChanged += (sender, e) => changes++;
                    tree.SetIodds(new IoddRepository(repositoryDirectory).LeafletList);

                    var rootNode = Assert.Single(tree.Nodes.Cast<TreeNode>());
                    Assert.Equal("IO-Link Device Description File", rootNode.Text);
                    // Vendors and sensors appear in ascending order, which here is the same by
                    // name and by id, so Nodes[1] is Test Vendor.
                    Assert.Equal(new[] { "Alpha Vendor", "Test Vendor" }, rootNode.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    var sensors = Assert.Single(rootNode.Nodes[1].Nodes.Cast<TreeNode>());
                    Assert.Equal("Sensors", sensors.Text);
                    // Each device node shows its device name with the IODD's DocumentInfo version
                    // in parentheses.
                    Assert.Equal(new[] { "Sensor A (V1.0.2)", "Sensor B (V1.0.2)" }, sensors.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.True(TreeViewIoddDictionary.IsIoddNode(sensors.Nodes[0]));
                    Assert.False(TreeViewIoddDictionary.IsIoddNode(sensors));
                    Assert.Empty(tree.SelectedIodds);

                    // One sensor checked: its family, vendor and the root show the intermediate state.
                    tree.Toggle(sensors.Nodes[0]);
                    Assert.Equal(4711u, Assert.Single(tree.SelectedIodds).DeviceId);
                    // The indices read 2 for checked, 1 for mixed and 0 for unchecked, from the
                    // device node up to the root.
                    Assert.Equal(new[] { 2, 1, 1, 1 }, new[] { sensors.Nodes[0], sensors, rootNode.Nodes[1], rootNode }.Select(n => n.StateImageIndex));

                    // Checking the family checks both sensors; the vendor is checked, the root still mixed.
                    tree.Toggle(sensors);
                    Assert.Equal(new uint[] { 4711, 4712 }, tree.SelectedIodds.Select(l => l.DeviceId));
                    // The root stays at 1 because Alpha Vendor's valve is still unchecked.
                    Assert.Equal(new[] { 2, 2, 1 }, new[] { sensors, rootNode.Nodes[1], rootNode }.Select(n => n.StateImageIndex));
                    // Two toggles so far give two events, so checking a family of two sensors
                    // raises the event once, not once per sensor.
                    Assert.Equal(2, changes);

                    // Unchecking the family clears both sensors and the states above; a null list leaves only the root.
                    tree.Toggle(sensors);
                    Assert.Empty(tree.SelectedIodds);
                    // With nothing checked, the root falls back to 0.
                    Assert.Equal(0, rootNode.StateImageIndex);
                    tree.SetIodds(null);
                    Assert.Empty(Assert.Single(tree.Nodes.Cast<TreeNode>()).Nodes);
                }
            });
        }
    }
}
