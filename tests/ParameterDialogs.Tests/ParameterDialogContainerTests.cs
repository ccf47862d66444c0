/*
 * Drives ParameterDialogContainer the way a host would: the container is initialized with page
 * descriptions for a mocked device, shown, and its hosted controls are found by walking the
 * control tree. Parameter access and write protection come from Moq mocks registered with
 * SystemManager in the constructor. The parameter manager answers each subscription immediately
 * with a value of 1500. Key presses and the search filter are not public, so the tests trigger
 * them through reflection. The settings-search tests write a temporary mapping file, hand it to
 * the container through a mocked mapper strategy, and read the search box background as the match
 * result.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.FunctionExtensions;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.GuiToolbox.EditControls.Search;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ParameterDialogs.Tests
{
    /// <summary>A page as the device add-ins write them: one parameter field fed by the page's monitor.</summary>
    public class SpeedPage : ParameterDialogBase
    {
        /// <summary>
        /// The id has no leading zeros, while the manager mock answers only "0x2910:001". The page
        /// therefore finds its parameter, and shows 1500, only if the control brings the id to that
        /// three-digit form.
        /// </summary>
        internal readonly ParameterControl speedControl = new ParameterControl { ParameterId = "0x2910:1", AllowEdit = true };

        public SpeedPage()
        {
            // Binds the field to the page's own monitor component, through which the subscription
            // and its first value arrive.
            this.speedControl.ParameterMonitor = this.parameterMonitorComponent;
            this.Controls.Add(this.speedControl);
        }
    }

    /// <summary>A page the device hides: its description reports it as unavailable, so no tree shows it.</summary>
    public class BrakePage : ParameterDialogBase
    {
    }

    /// <summary>
    /// Reports itself unavailable, so the page it describes stays out of every tree and search
    /// result.
    /// </summary>
    public class UnavailableDescription : ParameterDialogDescription
    {
        public UnavailableDescription(string id, string displayName, Type parameterDialogType)
            : base(id, displayName, parameterDialogType)
        {
        }

        public override bool IsAvailable => false;
    }

    public class ParameterDialogContainerTests
    {
        private readonly IDevice device = new Mock<IDevice>().Object;
        private readonly Mock<IParameter> speed = new Mock<IParameter>();
        private readonly Mock<IParameterManager> parameterManager = new Mock<IParameterManager>();
        private readonly Mock<IWriteAccessProtectionManager> writeAccess = new Mock<IWriteAccessProtectionManager>();

        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts with fresh mocks
        /// registered into SystemManager again.
        /// </summary>
        public ParameterDialogContainerTests()
        {
            SystemManager.Initialize();
            this.speed.Setup(p => p.DisplayName).Returns("Speed");
            // Matches only the padded id string; any other id gets Moq's default null.
            this.parameterManager.Setup(m => m.GetParameter(this.device, It.Is<ParameterId>(id => id.IdString == "0x2910:001"))).Returns(this.speed.Object);
            // The manager answers a subscription with the current value, as the real one does on its first cycle.
            this.parameterManager.Setup(m => m.Subscribe(It.IsAny<IParameterSubscriber>(), It.IsAny<System.Collections.Generic.IEnumerable<IParameter>>()))
                .Callback<IParameterSubscriber, System.Collections.Generic.IEnumerable<IParameter>>((subscriber, parameters) => subscriber.Notify(this.Result(1500)));
            // Unprotected by default, so page inputs start editable; the protection test changes
            // this answer later.
            this.writeAccess.Setup(w => w.GetWriteAccessProtectionState(this.device)).Returns(WriteProtectionState.Unprotected);
            // These registrations are how the container and its controls reach the mocks when they
            // look the services up.
            SystemManager.RegisterInstance(this.parameterManager.Object);
            SystemManager.RegisterInstance(this.writeAccess.Object);
        }

        [Fact]
        public void ShownPageDisplaysTheDeviceValueAndWritesAnEditedValue()
        {
            using (var container = this.ShowContainer())
            {
                var page = HostedPage(container);
                TextBox valueBox = page.speedControl.Controls.OfType<TextBox>().Single();
                // The text comes from the ValueText of the result sent by the subscription
                // callback.
                Assert.Equal("1500", valueBox.Text);
                Assert.False(valueBox.ReadOnly);

                var typed = new Mock<IParameterValue>().Object;
                var parse = new Mock<IParseResult>();
                parse.Setup(r => r.Successful).Returns(true);
                parse.Setup(r => r.Value).Returns(typed);
                // Setups added after the container is shown still govern later calls on the same
                // mock.
                this.parameterManager.Setup(m => m.Parse(this.speed.Object, "1200")).Returns(parse.Object);
                this.parameterManager.Setup(m => m.Write(typed)).Returns(this.Result(1200));

                valueBox.Text = "1200";
                // Enter makes the control parse the text and write the parsed value.
                PressEnter(valueBox);

                this.parameterManager.Verify(m => m.Write(typed), Times.Once);
                // The box now shows the ValueText of the write result, not merely the typed text.
                Assert.Equal("1200", valueBox.Text);
            }
        }

        [Fact]
        public void WriteProtectionLocksThePageInputsWhenTheStateChanges()
        {
            using (var container = this.ShowContainer())
            {
                TextBox valueBox = HostedPage(container).speedControl.Controls.OfType<TextBox>().Single();
                Assert.False(valueBox.ReadOnly);

                // Changing the mock's answer alone changes nothing on screen; the raised event
                // makes the page read the state again.
                this.writeAccess.Setup(w => w.GetWriteAccessProtectionState(this.device)).Returns(WriteProtectionState.WriteProtectedNotOwning);
                this.writeAccess.Raise(w => w.WriteAccessProtectionStateChanged += null, new DeviceEventArgs(this.device));
                Assert.True(valueBox.ReadOnly);

                valueBox.Text = "1";
                PressEnter(valueBox);
                // A locked input is not even parsed, so Write cannot be reached either.
                this.parameterManager.Verify(m => m.Parse(It.IsAny<IParameter>(), It.IsAny<string>()), Times.Never);
            }
        }

        [Fact]
        public void TextThatDoesNotParseIsNotWritten()
        {
            using (var container = this.ShowContainer())
            {
                TextBox valueBox = HostedPage(container).speedControl.Controls.OfType<TextBox>().Single();
                var parse = new Mock<IParseResult>();
                parse.Setup(r => r.Successful).Returns(false);
                this.parameterManager.Setup(m => m.Parse(this.speed.Object, "fast")).Returns(parse.Object);

                valueBox.Text = "fast";
                PressEnter(valueBox);

                // A failed parse stops the path before Write.
                this.parameterManager.Verify(m => m.Write(It.IsAny<IParameterValue>()), Times.Never);
                // The rejected text stays in the box rather than being reset to the device value.
                Assert.Equal("fast", valueBox.Text);
            }
        }

        [Fact]
        public void ExistsDialogFindsNestedPagesOnly()
        {
            var child = new ParameterDialogDescription("motor.brake", "Brake", typeof(SpeedPage), null);
            var root = new ParameterDialogDescription("motor", "Motor", typeof(SpeedPage), new IParameterDialogDescription[] { child });
            using (var container = new ParameterDialogContainer())
            {
                container.Initialize(this.device, null, new[] { root });
                // ExistsDialog searches below the root, finding the child's id.
                Assert.True(container.ExistsDialog("motor.brake"));
                Assert.False(container.ExistsDialog("motor.fan"));
                // The full name here is the root's display name.
                Assert.Equal("Motor", container.GetFullName());
            }
        }

        /// <summary>The settings search meets a parameter that only a hidden page shows: it finds nothing, and the next
        /// keystroke's search still runs.</summary>
        [Fact]
        public void SearchingAParameterOfAHiddenPageFindsNothingAndTheNextSearchRuns()
        {
            // The mapping file ties the brake time parameter only to BrakePage, whose description
            // is unavailable.
            string mapFile = this.UseMappingFile("<Control Name='ParameterDialogs.Tests.BrakePage'><Parameters>"
                + "<Parameter ParameterId='0x2911:001' Index='2911' Subindex='1' Name='Brake time' FullName='0x2911:001 Brake time'/>"
                + "</Parameters></Control>");

            var brake = new UnavailableDescription("speed.brake", "Brake", typeof(BrakePage));
            using (var container = new ParameterDialogContainer())
            {
                container.Initialize(this.device, null, new[] { new ParameterDialogDescription("speed", "Speed", typeof(SpeedPage), new IParameterDialogDescription[] { brake }) });
                // Two searches in a row: the second must still produce a result after the first
                // found nothing.
                foreach (string typed in new[] { "brake", "brake t" })
                {
                    // White background means no match.
                    Assert.Equal(System.Drawing.Color.White.ToArgb(), Search(container, typed).ToArgb());
                }
            }

            System.IO.File.Delete(mapFile);
        }

        /// <summary>A page's mapping entry that also holds a comment after its parameters: the search still finds the page.</summary>
        [Fact]
        public void SearchFindsAPageWhoseMappingEntryEndsWithAComment()
        {
            // A comment node follows Parameters inside the Control element; reading the entry must
            // skip it.
            string mapFile = this.UseMappingFile("<Control Name='ParameterDialogs.Tests.SpeedPage'><Parameters>"
                + "<Parameter ParameterId='0x2910:001' Index='2910' Subindex='1' Name='Speed limit' FullName='0x2910:001 Speed limit'/>"
                + "</Parameters><!-- written by hand --></Control>");

            using (var container = new ParameterDialogContainer())
            {
                container.Initialize(this.device, null, new[] { new ParameterDialogDescription("speed", "Speed", typeof(SpeedPage), null) });
                // This green background means the search matched the page.
                Assert.Equal(System.Drawing.ColorTranslator.FromHtml("#DFFFC9").ToArgb(), Search(container, "limit").ToArgb());
            }

            System.IO.File.Delete(mapFile);
        }

        /// <summary>Writes the settings search mapping file with the given controls and hands it to the container through the device's mapper.</summary>
        private string UseMappingFile(string controls)
        {
            // GetTempFileName creates an empty file, which the next line overwrites with the
            // mapping.
            string mapFile = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(mapFile, "<Controls>" + controls + "</Controls>");
            var mapper = new Mock<IParameterMapperExtension>();
            mapper.Setup(m => m.SupportSettingsSearch).Returns(true);
            // The mapper answers GetDestinationFolder with the mapping file's path itself.
            mapper.Setup(m => m.GetDestinationFolder(this.device)).Returns(mapFile);
            var factory = new Mock<IFunctionStrategyFactory>();
            factory.Setup(f => f.GetFunctionStrategy<IParameterMapperExtension>(this.device)).Returns(mapper.Object);
            // Registering the factory makes the device's mapper lookup return this mock.
            SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(factory.Object);
            return mapFile;
        }

        /// <summary>Types the text into the search box as the user does and returns the box's background, which turns green on a match.</summary>
        private static System.Drawing.Color Search(ParameterDialogContainer container, string typed)
        {
            // Finds the single SearchDialogTextBox hosted in any ToolStrip of the container.
            var searchBox = AllControls(container).OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripControlHost>())
                .Select(h => h.Control).OfType<SearchDialogTextBox>().Single();
            // As the search box raises SearchTextChanged once typing pauses.
            searchBox.SearchText = typed;
            // Filter is private, so it is invoked with the box as sender and empty arguments, as
            // the box's own event would call it.
            typeof(ParameterDialogContainer).GetMethod("Filter", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(container, new object[] { searchBox, EventArgs.Empty });
            return searchBox.SearchTextBackColor;
        }

        private ParameterDialogContainer ShowContainer()
        {
            var container = new ParameterDialogContainer();
            // As the device add-in does: initialize with the page descriptions, then the host shows it.
            container.Initialize(this.device, null, new[] { new ParameterDialogDescription("speed", "Speed", typeof(SpeedPage), null) });
            // Showing hosts the page and starts its monitor; the caller owns the container and
            // disposes it.
            container.OnShowAddInControl();
            return container;
        }

        private static SpeedPage HostedPage(Control container)
        {
            // Single also asserts that exactly one SpeedPage is hosted.
            return AllControls(container).OfType<SpeedPage>().Single();
        }

        /// <summary>
        /// Yields lazily and depth first, each control before its children.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> AllControls(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (var grandChild in AllControls(child))
                {
                    yield return grandChild;
                }
            }
        }

        private static void PressEnter(TextBox valueBox)
        {
            // OnKeyDown is virtual, so invoking it through Control's MethodInfo runs the TextBox
            // override and raises KeyDown handlers, as a real Enter press would.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(valueBox, new object[] { new KeyEventArgs(Keys.Enter) });
        }

        private IParameterResult Result(int value)
        {
            var parameterValue = new Mock<IParameterValue>();
            parameterValue.Setup(v => v.Value).Returns(value);
            // Invariant formatting makes the text match the asserted "1500" and "1200" in any
            // culture.
            parameterValue.Setup(v => v.ValueText).Returns(value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            var result = new Mock<IParameterResult>();
            // The result names the speed parameter, so controls bound to it accept the value.
            result.Setup(r => r.Parameter).Returns(this.speed.Object);
            result.Setup(r => r.ParameterValue).Returns(parameterValue.Object);
            return result.Object;
        }
    }
}
