/*
 * Drives the plug-in's parameter set option control through its table model. Option builds a
 * mocked drive whose only connector has module type 0. That connector's host parameter set returns
 * the configuration mock at ParIdSelParConfiguration. The plug-in builds its control for the
 * mocked editor, and the model is taken from the single TreeTableView inside it. Each test then
 * checks the string the model writes back into the configuration's Value and how many errors
 * reached TestHost.Errors.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Plugin.SelectedParameterSets;
using Moq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace ParameterPlugin.Tests
{
   /// <summary>
   /// The parameter set option of a drive's connector editor: the sets are stored as
   /// number#@#name pairs in the drive's configuration parameter.
   /// </summary>
   public class ParameterSetOptionTests
   {
      static ParameterSetOptionTests() => TestHost.Start();

      /// <summary>
      /// xUnit creates a new class instance for each test, so every test starts with a fresh
      /// configuration mock.
      /// </summary>
      private readonly Mock<IParameter> configuration = new Mock<IParameter>();

      /// <summary>The plug-in's option control for a drive whose configuration holds the value.</summary>
      private SelectableParSetTableModel Option(string value)
      {
         // SetupProperty stores assignments, so what the model writes can be read back from Value.
         configuration.SetupProperty(p => p.Value, value);
         var parameterSet = new Mock<IParameterSet>();
         parameterSet.Setup(s => s.GetParameter(SelectedParSetsHelper.ParIdSelParConfiguration)).Returns(configuration.Object);
         var connector = Mock.Of<IConnector>(c => c.ModuleType == 0 && c.HostParameterSet == parameterSet.Object);
         var connectors = new Mock<IConnectorCollection>();
         // A new enumerator on each call, so the connectors can be walked more than once.
         connectors.Setup(c => c.GetEnumerator()).Returns(() => new[] { connector }.GetEnumerator());
         var drive = new Mock<IDeviceObject> { DefaultValue = DefaultValue.Mock };
         drive.SetupGet(d => d.Connectors).Returns(connectors.Object);
         var editor = new Mock<IConnectorEditor>();
         // Any call of GetAssociatedDeviceObject on the editor's frame gives the drive.
         editor.Setup(e => e.ConnectorEditorFrame.GetAssociatedDeviceObject(It.IsAny<bool>())).Returns(drive.Object);

         Control control = ComponentManager.Singleton.GetSystemInstance<ILanrovelParameter>().CreateParSetOptionControl(editor.Object);
         return (SelectableParSetTableModel)control.Controls.OfType<TreeTableView>().Single().Model;
      }

      [Fact]
      public void ANewSetTakesTheNextNumberAndIsStored()
      {
         // Two sets, numbered 0 and 3.
         SelectableParSetTableModel model = Option("0#@#Initial#@#3#@#Fast");

         Assert.True(model.AddNewParSet());

         // The new set gets 4, one above the highest number 3 rather than the free 1, and the
         // default name; the two old sets plus the new one make three roots.
         Assert.Equal("0#@#Initial#@#3#@#Fast#@#4#@#New parameter set", configuration.Object.Value);
         Assert.Equal(3, model.GetRootCount());
      }

      /// <summary>A number above 255 or one in use, and a name in use or with the separator, are refused.</summary>
      [Theory]
      [InlineData(1, "256")]
      [InlineData(1, "3")]
      [InlineData(2, "Fast")]
      [InlineData(2, "A#@#B")]
      public void AnInvalidCellIsRefusedAndNothingIsStored(int column, string value)
      {
         SelectableParSetTableModel model = Option("0#@#Initial#@#3#@#Fast");
         // Errors is shared by all tests of the run and never cleared, so the test compares
         // against the count before the edit.
         int errors = TestHost.Errors.Count;

         // Column 1 holds the set number and column 2 its name.
         model.GetRoot(0).SetValue(column, value);

         Assert.Equal(errors + 1, TestHost.Errors.Count);
         Assert.Equal("0#@#Initial#@#3#@#Fast", configuration.Object.Value);
      }

      [Fact]
      public void AValidNameIsStored()
      {
         SelectableParSetTableModel model = Option("0#@#Initial#@#3#@#Fast");

         // Root 1 is the set 3#@#Fast; only its name changes.
         model.GetRoot(1).SetValue(2, "Slow");

         Assert.Equal("0#@#Initial#@#3#@#Slow", configuration.Object.Value);
      }
   }
}
