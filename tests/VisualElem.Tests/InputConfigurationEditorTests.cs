using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>The input configuration dialog of an element's input event, as the property view's input
   /// configuration editor (the wrapper the host creates by its type guid) opens it.</summary>
   public class InputConfigurationEditorTests
   {
      private static readonly Guid InputConfigurationWrapperTypeGuid = new Guid("{6DB5B030-A186-47F5-966C-AF8CDE1ADDFD}");

      static InputConfigurationEditorTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(InputConfigurationEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private sealed class Row : IPropertyViewNodeDescription
      {
         public Row(object value) { Value = value; }
         public object Value { get; }
         public Rectangle Bounds => new Rectangle(0, 0, 100, 16);
         public Font Font => SystemFonts.DefaultFont;
         public Color BackColor => Color.White;
         public Color ForeColor => Color.Black;
         public HorizontalAlignment Alignment => HorizontalAlignment.Left;
      }

      private static string Label(TreeTableViewNode node) => ((IconLabelTreeTableViewCellData)node.CellValues[0]).Label.ToString();

      /// <summary>The dialog lists the host's input action kinds and the event's configured action; the user adds a
      /// change-language action, types its language into the configurator shown for it, removes the action that was
      /// configured and confirms: the editor hands back the event's data with the new action only, while the data it was
      /// given keeps its action.</summary>
      [Fact]
      public void TheActionsConfiguredInTheDialogAreHandedBackOnOk()
      {
         var editor = (IPropertyViewEditor3)ComponentManager.Singleton.CreateInstance(InputConfigurationWrapperTypeGuid);
         Type dataType = typeof(IVisualElem).Assembly.GetType("PELTELOR.ElreVia.VisualElem.InputEditorData", true);
         object data = Activator.CreateInstance(dataType, true);
         var configured = new ChangeLanguageInputAction();
         dataType.GetField("configurationEvent").SetValue(data, "OnMouseClick");
         dataType.GetField("selectedActions").SetValue(data, new IInputAction[] { configured });
         string languageName = new ChangeLanguageInputActionFactory().Name;

         string[] available = null;
         string[] shownConfigured = null;
         var timer = new Timer { Interval = 50 };
         timer.Tick += (sender, e) =>
         {
            Form dialog = Application.OpenForms.OfType<InputConfigurationEditor>().FirstOrDefault();
            if (dialog == null || !dialog.Visible)
               return;
            timer.Stop();
            var availableView = (TreeTableView)dialog.Controls["_ttvAvailableActions"];
            var selectedView = (TreeTableView)dialog.Controls["_ttvSelectedActions"];
            available = availableView.Nodes.Select(Label).ToArray();
            shownConfigured = selectedView.Nodes.Select(Label).ToArray();

            foreach (TreeTableViewNode node in availableView.Nodes)
               node.Selected = Label(node) == languageName;
            ((Button)dialog.Controls["_btnAdd"]).PerformClick();
            ((ChangeLanguageInputActionControl)dialog.Controls["_pnConfiguration"].Controls[0]).Language = "'en-US'";
            foreach (TreeTableViewNode node in selectedView.Nodes)
               node.Selected = node == selectedView.Nodes[0];
            ((Button)dialog.Controls["_btnRemove"]).PerformClick();
            ((IButtonControl)dialog.AcceptButton).PerformClick();
         };
         timer.Start();

         var row = new Row(data);
         bool bComplete = false;
         Control control = editor.BeginEdit(row, 0, '\0', ref bComplete);
         object result = editor.AcceptEdit(row, control);

         Assert.Contains(languageName, available);
         Assert.Equal(new[] { languageName }, shownConfigured);
         var handedBack = (IInputAction[])dataType.GetField("selectedActions").GetValue(result);
         Assert.Equal("'en-US'", Assert.IsType<ChangeLanguageInputAction>(Assert.Single(handedBack)).Language);
         Assert.Same(configured, Assert.Single((IInputAction[])dataType.GetField("selectedActions").GetValue(data)));
      }
   }
}
