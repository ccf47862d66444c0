using System;
using System.IO;
using System.Linq;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace VisualEditor.Tests
{
   [Collection(AlarmTableWizardTests.LanguageModelHooks)]
   public class AlarmTableWizardTests : IAlarmTableWizardModelListener
   {
      /// <summary>The tests that hand the host's language model a scanner and parser of their own run one after the other.</summary>
      public const string LanguageModelHooks = "Language model hooks";

      static AlarmTableWizardTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(AlarmTableWizardTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         // As the host at its start, the plug-ins folder is loaded (the object manager part, 596, serves).
         ComponentManager.Singleton.TryCreateInstance(Guid.NewGuid());
      }

      private VisualElementDescription[] _elements;
      private AlarmTableWizardTreeTableModel _table;
      public void SetVisualElements(VisualElementDescription[] visualElements) => _elements = visualElements;
      public void SelectVisualElement(VisualElementDescription visualElement) { }
      public void SetTableModel(AlarmTableWizardTreeTableModel tableModel) => _table = tableModel;
      public void SetOkEnabled(bool bEnabled) { }

      /// <summary>The alarm table wizard offers a button or a rectangle for each action and names the actions'
      /// variables where the caller gives none, numbering a name the visualization's own interface already declares
      /// (read through the host's interface service, 666's); a given name stays. All actions are chosen: OK hands the
      /// element and the names on.</summary>
      [Fact]
      public void TheWizardNamesTheActionsVariablesForTheAlarmTable()
      {
         var declared = new Mock<IVariable> { DefaultValue = DefaultValue.Mock };
         declared.SetupGet(v => v.OrgName).Returns("bAckSel");
         declared.Setup(v => v.HasFlag(VarFlag.Input)).Returns(true);
         var signature = new Mock<ISignature>();
         signature.As<ISignature2>();
         signature.SetupGet(s => s.All).Returns(new[] { declared.Object });
         TestLanguageModelManager.Scanners = stText => new Mock<IScanner>().Object;
         TestLanguageModelManager.Parsers = scanner =>
         {
            var parser = new Mock<IParser>();
            parser.As<IParser3>().Setup(p => p.ParseInterface()).Returns(signature.Object);
            return parser.Object;
         };
         var visu = new Mock<IVisualObject>();
         visu.SetupGet(v => v.Interface.Text).Returns("VAR_INPUT\n\tbAckSel : BOOL;\nEND_VAR");
         visu.SetupGet(v => v.MetaObject.Name).Returns("Alarms");

         var controller = new AlarmTableWizardController(this, visu.Object);
         controller.Initialize(null, null, "bShowHistory", null);
         Assert.Equal(new[] { "VisuFbElemButton", "VisuFbElemSimple" }, _elements.Select(e => e.IECTypeName));
         Assert.Equal(4, _table.Nodes.Length);

         controller.Ok(out string stElement, out string stAckSelected, out string stAckAllVisible, out string stHistory, out string stFreeze);
         Assert.Equal(new[] { "VisuFbElemButton", "bAckSel_1", "bAckVisible", "bShowHistory", "bFreezeScrlPos" },
            new[] { stElement, stAckSelected, stAckAllVisible, stHistory, stFreeze });
      }
   }
}
