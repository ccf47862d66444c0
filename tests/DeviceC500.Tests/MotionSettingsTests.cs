/*
 * Builds a real description package on disk that carries a motion menu configuration, and
 * registers a description manager that opens that package. The tests then drive the motion
 * settings code against mocked devices and parameters. The first test opens the add-in's control
 * and walks from the overview node to an axis and then to its parameter page. It checks the grid
 * rows and that editing a cell writes the value. The second test builds a
 * MotionParameterConfiguration directly under a German UI language to check translated node names
 * and help topics. Package must run before Packages, because Packages hands out the file that
 * Package built.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.AddIn.Devicec500.MotionSettings;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.MotionControls;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace DeviceC500.Tests
{
    /// <summary>
    /// The c550's motion settings tab (433's motion settings add-in): its menu comes from the SoftPlcEasyStarterConfig.xml
    /// of the application's description package, an axis node shows its parameters, and a value changed there is written.
    /// </summary>
    public class MotionSettingsTests
    {
        /// <summary>
        /// Menu with one Overview node (RID 1) holding one axis node (RID 2, Index 8192, type
        /// AXIS_REF). The help test inserts its HelpOffset by replacing the exact text of the Index
        /// element, so that text must stay unchanged.
        /// </summary>
        internal const string Configuration =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><Menu>" +
            "<SubMenu><Name RID=\"1\"><![CDATA[Overview]]></Name><NodeType><![CDATA[Navigation.Overview]]></NodeType>" +
            "<SubMenu><Name RID=\"2\"><![CDATA[Axis 1]]></Name><Index Value=\"8192\"/><NodeType><![CDATA[AXIS_REF]]></NodeType></SubMenu>" +
            "</SubMenu></Menu></DorsaVo>";

        [Fact]
        public void MotionSettingsTabShowsTheAxisParametersAndWritesAChangedValue()
        {
            var c550 = DeviceSystem.Device("2550000030");
            // The chain device → application → description is mocked step by step. Packages then
            // returns the package for any description.
            var application = Mock.Of<IApplication>();
            var applicationDescription = Mock.Of<IApplicationDescription>();
            DeviceSystem.ApplicationManager.Setup(m => m.GetApplication(c550)).Returns(application);
            DeviceSystem.DescriptionManager.Setup(m => m.GetDescription(application)).Returns(applicationDescription);
            // Each test writes its package into its own temp folder, so the two tests never build
            // over each other's files.
            string package = Package(Path.Combine(Path.GetTempPath(), "DeviceC500TestsMotion"), Configuration);
            Packages(package);

            // Both parameters sit at 8192, the axis's Index value from the configuration, as
            // subindexes 1 and 2.
            var speed = DeviceSystem.Parameter(c550, 8192, 1);
            Mock.Get(speed).Setup(p => p.DisplayName).Returns("Speed");
            // Only Speed is made ReadWrite; Mode gets no attribute setup, and its value cell is
            // later expected to be read-only.
            Mock.Get(speed).Setup(p => p.Attributes).Returns(ParameterAttributes.ReadWrite);
            var mode = DeviceSystem.Parameter(c550, 8192, 2);
            Mock.Get(mode).Setup(p => p.DisplayName).Returns("Mode");
            var values = new Dictionary<IParameter, object> { { speed, 1200 }, { mode, 3 } };
            // The read is answered only when the requested parameters include Speed. It then
            // returns results for both entries of values, built anew on each call, with ValueText
            // from ToString (1200 → "1200").
            DeviceSystem.ParameterManager.Setup(m => m.Read(It.Is<IEnumerable<IParameter>>(p => p.Contains(speed))))
                .Returns(() => new ReadOnlyCollection<IParameterResult>(values.Select(v => Mock.Of<IParameterResult>(r =>
                    r.Parameter == v.Key && r.ParameterValue.Value == v.Value && r.ParameterValue.ValueText == v.Value.ToString())).ToList()));
            // The created value carries the incoming object unconverted. So written.Value is
            // exactly what the grid passed, here the cell text "1500" rather than a number.
            DeviceSystem.ParameterManager.Setup(m => m.CreateParameterValue(speed, It.IsAny<object>(), null))
                .Returns((IParameter p, object value, object deviceValue) => Mock.Of<IParameterValue>(v => v.Parameter == p && v.Value == value));
            IParameterValue written = null;
            // Write keeps the last value it was given; written stays null if no write happens.
            DeviceSystem.ParameterManager.Setup(m => m.Write(It.IsAny<IParameterValue>()))
                .Callback<IParameterValue>(v => written = v).Returns(Mock.Of<IParameterResult>());

            // Single throws unless exactly one tab with this system name is described for the
            // device.
            var tab = SystemManager.GetService<IAddInManager>().GetAddInControlDescriptions(c550).Single(d => d.SystemName == "Lanrovel.MotionSettings");
            using (var control = (MotionSettingsAddInControl)tab.AddIn.GetControl(tab, c550))
            {
                // The overview opens first: its page links to the axis.
                Assert.Equal("Overview", control.SelectedItem.NodeName);
                // All searches the whole control tree, so the overview page is found however
                // deeply the tab nests it.
                var overview = All(control).OfType<MotionGenericBaseControl>().Single();
                Assert.Equal(new[] { "Axis 1" }, All(overview).OfType<LinkLabel>().Select(l => l.Text));

                // The axis's own page, in front of the overview's, offers its parameter page, which the settings tab shows.
                var axis = control.SelectedItem.SubMenus.Single();
                control.SetSelectedNode(null, axis);
                Assert.Equal(new[] { "Parameters" }, All(control.Panel.Controls[0]).OfType<LinkLabel>().Select(l => l.Text));
                // The axis's one control entry is its parameter page; selecting it puts an
                // AxisParameterControl into the tab.
                control.SetSelectedNode(null, axis.ControlList.Single());
                var page = All(control).OfType<AxisParameterControl>().Single();
                var grid = All(page).OfType<DataGridView>().Single();
                // Row names combine index, subindex and display name: 8192, 1 and "Speed" give
                // "8192:1 Speed".
                Assert.Equal(new[] { "8192:1 Speed", "8192:2 Mode" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));
                Assert.Equal(new[] { "1200", "3" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value));
                // Row 1 is Mode, the parameter without the ReadWrite attribute.
                Assert.True(grid.Rows[1].Cells[1].ReadOnly);

                // Setting the cell value in code is enough to start the write; nothing else is
                // called before written is checked.
                grid.Rows[0].Cells[1].Value = "1500";

                Assert.Same(speed, written.Parameter);
                Assert.Equal("1500", written.Value);
            }
        }

        [Fact]
        public void ConfigurationNamesTheNodesInTheUiLanguageAndGivesTheHelpOfTheAxisParameters()
        {
            var c550 = DeviceSystem.Device("2550000031");
            var application = Mock.Of<IApplication>();
            DeviceSystem.ApplicationManager.Setup(m => m.GetApplication(c550)).Returns(application);
            // The axis gets help offset 500, and the trailing pair adds a de-DE string table in
            // which RID 2 has CDATA text and RID 1 has plain text only.
            string package = Package(Path.Combine(Path.GetTempPath(), "DeviceC500TestsMotionHelp"), Configuration.Replace("<Index Value=\"8192\"/>", "<Index Value=\"8192\"/><HelpOffset Value=\"500\"/>"),
                "de-DE", "<DorsaVo SchemaVersion=\"1.0\" Lang=\"de-DE\"><StringTable><Entry RID=\"2\"><![CDATA[Achse 1]]></Entry><Entry RID=\"1\">Plain</Entry></StringTable></DorsaVo>");
            Packages(package);
            // Registered before the configuration is created, because Initialize registers the
            // configuration with this factory, as verified below.
            var help = new Mock<IHelpProviderFactory>();
            SystemManager.RegisterInstance(help.Object);
            // The previous language is restored in finally, so the German culture does not carry
            // over to later tests, even when an assertion fails.
            var language = CultureSettings.Language;
            CultureSettings.Language = new System.Globalization.CultureInfo("de-DE");
            try
            {
                // Initialize must run before LoadMotionAxisTree; the tree's root holds the
                // Overview node as its only sub-menu.
                var configuration = new MotionParameterConfiguration(c550);
                configuration.Initialize();
                var overview = configuration.LoadMotionAxisTree().SubMenus.Single();

                // A name is translated by its RID in the string table of the UI language; an entry without CDATA text is none.
                Assert.Equal("Overview", overview.NodeName);
                Assert.Equal("Achse 1", overview.SubMenus.Single().NodeName);

                // The configuration helps with the parameters of its axes: the topic is the subindex after the axis's help offset.
                help.Verify(h => h.Register(configuration));
                // Topic 503 is traced as offset 500 plus subindex 3; the technology id is the axis
                // node's NodeType.
                var axisParameter = Mock.Of<IIndexParameter>(p => p.Index == 8192 && p.SubIndex == 3);
                Assert.Equal(503, configuration.GetTopicId(axisParameter));
                Assert.Equal("AXIS_REF", configuration.GetTechApplicationId(axisParameter));
                // Index 8193 matches no axis node, so there is no topic (0) and no technology id
                // (null).
                var otherParameter = Mock.Of<IIndexParameter>(p => p.Index == 8193 && p.SubIndex == 3);
                Assert.Equal(0, configuration.GetTopicId(otherParameter));
                Assert.Null(configuration.GetTechApplicationId(otherParameter));
            }
            finally
            {
                CultureSettings.Language = language;
            }
        }

        /// <summary>The description manager of the packages hands out the package (the i900's tests register their own).</summary>
        private static void Packages(string package)
        {
            // The Returns lambda runs on every call, so each caller gets its own LDP opened
            // read-only on the same file.
            var packages = new Mock<ILxdDescriptionManager>();
            packages.Setup(m => m.GetLdp(It.IsAny<IDescription>())).Returns(() =>
            {
                var ldp = new LDP();
                ldp.Open(package, FileAccess.Read);
                return ldp;
            });
            SystemManager.RegisterInstance(packages.Object);
        }

        /// <summary>An application description package whose main document carries the motion menu configuration.</summary>
        internal static string Package(string folder, string configuration, params string[] stringTable)
        {
            // CreateDirectory does nothing if the folder exists, so a rerun reuses it.
            Directory.CreateDirectory(folder);
            string lxdPath = Path.Combine(folder, "Motion.lxd");
            string configurationPath = Path.Combine(folder, "SoftPlcEasyStarterConfig.xml");
            string packagePath = Path.Combine(folder, "Motion.ldp");
            File.WriteAllText(lxdPath, "<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><Application><Identity><ProductName>Motion</ProductName></Identity></Application></DorsaVo>");
            File.WriteAllText(configurationPath, configuration);
            // File.Delete does not throw for a missing file; it clears a package left by an
            // earlier run before Create starts a new one.
            File.Delete(packagePath);
            var ldp = new LDP();
            ldp.Create(packagePath, "LDP/Application");
            ldp.AddMainDocumentFile(lxdPath);
            // The configuration is added as a data file under the main document's name,
            // Motion.lxd.
            ldp.AddDataFile(configurationPath, "Motion.lxd");
            // The string table is added only when exactly two strings follow (language, then
            // content); any other count adds none.
            if (stringTable.Length == 2)
            {
                // The string table of one language: SoftPlcEasyStarterConfig.<language>.xml.
                string stringTablePath = Path.Combine(folder, "SoftPlcEasyStarterConfig." + stringTable[0] + ".xml");
                File.WriteAllText(stringTablePath, stringTable[1]);
                ldp.AddDataFile(stringTablePath, "Motion.lxd");
                File.Delete(stringTablePath);
            }

            // The package is closed before the loose source files are deleted; the returned path
            // names only the .ldp.
            ldp.Close();
            File.Delete(lxdPath);
            File.Delete(configurationPath);
            return packagePath;
        }

        /// <summary>
        /// Walks depth-first and lazily, yielding each control before its descendants; the root
        /// itself is not yielded.
        /// </summary>
        private static IEnumerable<Control> All(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
