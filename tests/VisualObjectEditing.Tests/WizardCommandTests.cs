using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The visual editor's wizard commands (661) as the host runs them: the command created by its
   /// type guid, executed on the editor in front with the wizard's element selected; the wizard's dialog is answered as a
   /// user would (OK on the model its controller made).</summary>
   [Collection(VisualizationProjectFixture.Collection)]
   public class WizardCommandTests
   {
      private static readonly Guid TrendWizardCommandGuid = new Guid("{543524B5-7950-4C6F-9589-E5913AE3D403}");
      private static readonly Guid AlarmBannerWizardCommandGuid = new Guid("{C4AD8F39-D56B-401C-A801-6AF1B2293254}");
      private static readonly Guid TraceWizardCommandGuid = new Guid("{F2CD205F-EB42-4261-A439-1EA69934332A}");
      private static readonly Guid XYChartWizardCommandGuid = new Guid("{1EAE6B5D-DF41-48C2-A1F7-AC1528947C01}");
      private static readonly Guid AlarmTableWizardCommandGuid = new Guid("{31468817-3CF4-4002-8383-A935452D6A05}");
      private readonly VisualizationProjectFixture _project;

      public WizardCommandTests(VisualizationProjectFixture project)
      {
         _project = project;
      }

      /// <summary>The editor opened on a new visualization, its view in front (as the frame holds a visual editor opened
      /// on its own), with an installed element of the given type added
      /// through it and selected.</summary>
      private (PELTELOR.ElreVia.VisualEditor.VisualEditor view, IVisualElem selected) EditorWithSelected(string stTypeName)
      {
         var (_, view, _) = VisualEditorJobTests.OpenEditor(_project.ProjectHandle, "Wizard" + Guid.NewGuid().ToString("N"));
         var element = ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository>().AllInstalledElements
            .Cast<IVisualElementIdentification>().Single(e => e.TypeName == stTypeName);
         Assert.True(view.AddVisualElement(new PELTELOR.ElreVia.VisualEditor.VisualElementCreatorByName(element.TypeName, element.Name), null, false, true));
         IVisualElem selected = view.CurrentVisualElemList.Cast<IVisualElem>().Single();
         foreach (IVisualElem elem in view.CurrentVisualElemList)
            elem.Selected = elem == selected;
         JobTestEngine.TestFrame.ActiveView = view;
         // The edit stored as the editor's save ends (the object manager takes the object back): the save itself
         // computes the static element members with the offline painter, which the test profile cannot serve.
         ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager>().SetObject(view.CurrentVisualMetaObject, true, null);
         return (view, selected);
      }

      /// <summary>Runs the command as the host does; the wizard's dialog of the given type, once shown, is closed with OK
      /// (its controller's model as the dialog shows it).</summary>
      private static void ExecuteAnsweringOk<TDialog>(Guid commandGuid, Action<TDialog> chooseInDialog = null) where TDialog : Form
      {
         var command = Assert.IsAssignableFrom<IStandardCommand>(ComponentManager.Singleton.CreateInstance(commandGuid));
         bool bAnswered = false;
         DateTime deadline = DateTime.Now.AddSeconds(20);
         var timer = new System.Windows.Forms.Timer { Interval = 50 };
         timer.Tick += (sender, e) =>
         {
            TDialog dialog = Application.OpenForms.OfType<TDialog>().FirstOrDefault();
            if (dialog != null && dialog.Visible)
            {
               timer.Stop();
               chooseInDialog?.Invoke(dialog);
               Button ok = dialog.Controls.Find("_btnOk", true).OfType<Button>().Single();
               bAnswered = ok.Enabled;
               if (bAnswered)
                  ok.PerformClick();
               else
                  dialog.DialogResult = DialogResult.Cancel;
            }
            else if (DateTime.Now > deadline)
               timer.Stop();
         };
         timer.Start();
         try
         {
            command.ExecuteBatch(new string[0]);
         }
         finally
         {
            timer.Stop();
            JobTestEngine.TestFrame.ActiveView = null;
         }
         Assert.True(bAnswered);
      }

      private static Rectangle RectOf(IVisualElem elem)
      {
         Rectangle rect = Rectangle.Empty;
         elem.GetRect(ref rect, false, false);
         return rect;
      }

      /// <summary>The alarm table wizard places a toggling button for each of the table's four actions in one row below
      /// the table and writes the variables the wizard named into the table's acknowledgement configuration (the buttons'
      /// toggle inputs are not checked: the test profile's elements offer no complex inputs).</summary>
      [Fact]
      public void TheAlarmTableWizardPlacesTheTablesButtons()
      {
         var (view, table) = EditorWithSelected(VisualizationProjectFixture.AlarmTableTypeName);

         ExecuteAnsweringOk<AlarmTableWizardView>(AlarmTableWizardCommandGuid);

         var elements = view.CurrentVisualElemList.Cast<IVisualElem>().ToArray();
         var table8 = (IVisualElem8)elements.Single(e => e.TypeName == VisualizationProjectFixture.AlarmTableTypeName);
         var buttons = elements.Where(e => e.TypeName == VisualizationProjectFixture.ButtonTypeName).Cast<GenericVisualElem>().ToArray();
         Assert.Equal(4, buttons.Length);
         Assert.Equal(new[] { "bAckSel", "bAckVisible", "bHistory", "bFreezeScrlPos" },
            new[] { "pAcknowledgeSelectedVariable", "pAcknowledgeAllVisibleVariable", "pHistoryVariable", "pFreezeScrollPosVariable" }
               .Select(stMember => table8.GetVisualElemMember("m_AcknowledgementConfiguration." + stMember)?.Value as string));
         Rectangle[] rects = buttons.Select(RectOf).ToArray();
         Assert.All(rects, rect => Assert.Equal(new Size(90, 30), rect.Size));
         Assert.Equal(rects.Select((rect, i) => rects[0].X + 110 * i), rects.Select(rect => rect.X));
         Assert.All(rects, rect => Assert.Equal(rects[0].Y, rect.Y));
         Assert.True(rects[0].Y >= RectOf(table8).Bottom);
      }

      /// <summary>The alarm banner wizard places its two switching buttons (previous, next), 15 wide, one after the other
      /// right of the banner, their inputs deactivated while not several alarms are active, and writes the variables
      /// the wizard named into the banner's switch configuration.</summary>
      [Fact]
      public void TheAlarmBannerWizardPlacesTheBannersSwitchButtons()
      {
         var (view, _) = EditorWithSelected(VisualizationProjectFixture.AlarmBannerTypeName);

         ExecuteAnsweringOk<PELTELOR.ElreVia.VisualEditor.Wizards.AlarmBanner.AlarmBannerWizardView>(AlarmBannerWizardCommandGuid);

         var elements = view.CurrentVisualElemList.Cast<IVisualElem>().ToArray();
         var banner = (IVisualElem8)elements.Single(e => e.TypeName == VisualizationProjectFixture.AlarmBannerTypeName);
         string[] names = new[] { "pVarSwitchPrev", "pVarSwitchNext", "pVarMultipleAlarmsActive" }
            .Select(stMember => banner.GetVisualElemMember("m_SwitchConfiguration." + stMember + "..pVariable")?.Value as string).ToArray();
         Assert.All(names, stName => Assert.False(string.IsNullOrEmpty(stName)));
         Assert.Equal(3, names.Distinct().Count());
         var buttons = elements.Where(e => e.TypeName == VisualizationProjectFixture.ButtonTypeName).Cast<GenericVisualElem>().ToArray();
         Assert.Equal(2, buttons.Length);
         Rectangle[] rects = buttons.Select(RectOf).ToArray();
         Assert.Equal(new[] { RectOf(banner).Right, RectOf(banner).Right + 15 }, rects.Select(rect => rect.X));
         Assert.All(rects, rect => Assert.Equal(15, rect.Width));
         Assert.All(buttons, button => Assert.Equal("NOT " + names[2], button.GetVisualElemMember("m_pStateVariables..State.bInputDeactivated")?.Value));
      }

      /// <summary>The trace wizard, all its control variables chosen: the trace's control variables are named, a row of
      /// toggling buttons (reset, start, stop) below the trace, under it the store button and, in the next row, the restore
      /// button, each followed by a text element for its file name variable.</summary>
      [Fact]
      public void TheTraceWizardPlacesTheTracesControlElements()
      {
         var (view, _) = EditorWithSelected(VisualizationProjectFixture.RuntimeTraceTypeName);

         ExecuteAnsweringOk<PELTELOR.ElreVia.VisualEditor.Wizards.Trace.TraceWizardView>(TraceWizardCommandGuid);

         var elements = view.CurrentVisualElemList.Cast<IVisualElem>().ToArray();
         var trace = (IVisualElem8)elements.Single(e => e.TypeName == VisualizationProjectFixture.RuntimeTraceTypeName);
         string[] names = new[] { "pVarResetTrigger..pVariable", "pVarStartTrace..pVariable", "pVarStopTrace..pVariable",
            "saveConfiguration.pVarSaveTrace..pVariable", "saveConfiguration.pVarSaveTraceFilename",
            "loadConfiguration.pVarLoadTrace..pVariable", "loadConfiguration.pVarLoadTraceFilename" }
            .Select(stMember => trace.GetVisualElemMember("ControlVariables." + stMember)?.Value as string).ToArray();
         Assert.All(names, stName => Assert.False(string.IsNullOrEmpty(stName)));
         Assert.Equal(7, names.Distinct().Count());
         Rectangle[] buttons = elements.Where(e => e.TypeName == VisualizationProjectFixture.ButtonTypeName).Select(RectOf).ToArray();
         Assert.Equal(5, buttons.Length);
         Assert.Equal(new[] { buttons[0].Y, buttons[0].Y, buttons[0].Y + 40, buttons[0].Y + 80 }, buttons.Skip(1).Select(rect => rect.Y));
         Assert.True(buttons[0].Y >= RectOf(trace).Bottom);
         var fileNames = elements.Where(e => e.TypeName == VisualizationProjectFixture.SimpleTypeName).Cast<GenericVisualElem>().ToArray();
         Assert.Equal(2, fileNames.Length);
         Assert.All(fileNames, fileName => Assert.Equal(new Size(200, 30), RectOf(fileName).Size));
         Assert.Equal(new[] { buttons[3].Y, buttons[4].Y }, fileNames.Select(fileName => RectOf(fileName).Y));
      }

      /// <summary>The XY chart wizard (no dialog) places the chart's zoom group and pan group: group boxes holding the
      /// enable check box, the zoomed/panned lamp and the undo/home buttons, named after the chart, and names the
      /// chart's zoom and pan variables. The command's closing save stops at the offline painter (the test profile paints
      /// no offline) after the object is stored.</summary>
      [Fact]
      public void TheXYChartWizardPlacesTheChartsZoomAndPanGroups()
      {
         var (view, chart) = EditorWithSelected(VisualizationProjectFixture.XYChartTypeName);
         chart.InstanceName = "Chart1";
         var command = Assert.IsAssignableFrom<IStandardCommand>(ComponentManager.Singleton.CreateInstance(XYChartWizardCommandGuid));

         Exception closingSave = Record.Exception(() => command.ExecuteBatch(new string[0]));
         JobTestEngine.TestFrame.ActiveView = null;
         Assert.True(closingSave == null || closingSave is PELTELOR.ElreVia.VisualEditor.OfflinePaintingNotSupportedException, closingSave?.ToString());

         var elements = view.CurrentVisualElemList.Cast<IVisualElem>().ToArray();
         var zoom = (IVisualElem5)elements.Single(e => e.InstanceName == "Chart1_Zoom1");
         var pan = (IVisualElem5)elements.Single(e => e.InstanceName == "Chart1_Pan1");
         Assert.Equal(new[] { "Chart1_Zoom2", "Chart1_Zoom3", "Chart1_Zoom4", "Chart1_Zoom5" }, zoom.NestedElements.Select(e => e.InstanceName));
         Assert.Equal(new[] { "Chart1_Pan2", "Chart1_Pan3", "Chart1_Pan4" }, pan.NestedElements.Select(e => e.InstanceName));
         Assert.Equal(new[] { VisualizationProjectFixture.CheckboxTypeName, VisualizationProjectFixture.LampTypeName, VisualizationProjectFixture.ButtonTypeName, VisualizationProjectFixture.ButtonTypeName },
            zoom.NestedElements.Select(e => e.TypeName));
         var chart8 = (IVisualElem8)elements.Single(e => e.InstanceName == "Chart1");
         string[] names = new[] { "m_ControlVariablesZoom.m_pZoomEnable", "m_ControlVariablesZoom.m_pIsZoomed", "m_ControlVariablesPan.m_pPanEnable", "m_ControlVariablesPan.m_pIsPanned" }
            .Select(stMember => chart8.GetVisualElemMember("m_ControlVariables." + stMember + "..pVariable")?.Value as string).ToArray();
         Assert.All(names, stName => Assert.False(string.IsNullOrEmpty(stName)));
         Assert.Equal(4, names.Distinct().Count());
      }

      /// <summary>The trend wizard with the date range selector, the legend and the zoom group chosen at their default
      /// places (the time selector not chosen): the date range selector below the trend, in
      /// microseconds (the unit of the wizard's zoom times), and the legend, each attached to the trend by its instance
      /// name; the trend names its attached elements; the zoom group's boxes named after the trend, the trend's zoom and
      /// pan variables named after its id. The command's closing save stops at the offline painter (the test
      /// profile paints no offline) after the object is stored.</summary>
      [Fact]
      public void TheTrendWizardPlacesTheTrendsSelectorLegendAndZoomGroup()
      {
         var (view, trend) = EditorWithSelected(VisualizationProjectFixture.TrendTypeName);
         trend.InstanceName = "Trend1";

         Exception closingSave = Record.Exception(() => ExecuteAnsweringOk<PELTELOR.ElreVia.VisualEditor.Wizards.Trend.TrendWizardView>(TrendWizardCommandGuid, dialog =>
         {
            var table = (PELTELOR.ElreVia.VisualEditor.Wizards.Trend.TrendWizardTreeTableModel)dialog.Controls.Find("_tblVariables", true)
               .OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single().Model;
            foreach (var node in table.EditableNodes.Where(node => node.TrendControlElement == PELTELOR.ElreVia.VisualEditor.Wizards.Trend.TrendControlElement.TimeSelector))
               node.SetValue(PELTELOR.ElreVia.VisualEditor.Wizards.Trend.TrendWizardTreeTableNode.COLIDX_SELECTED, false);
         }));
         Assert.True(closingSave == null || closingSave is PELTELOR.ElreVia.VisualEditor.OfflinePaintingNotSupportedException, closingSave?.ToString());

         var elements = view.CurrentVisualElemList.Cast<IVisualElem>().ToArray();
         var dateRange = (IVisualElem8)elements.Single(e => e.TypeName == VisualizationProjectFixture.DateRangeSelectorTypeName);
         var legend = (IVisualElem8)elements.Single(e => e.TypeName == VisualizationProjectFixture.LegendTypeName);
         Assert.Equal("Trend1", dateRange.GetVisualElemMember("m_sDateRangeSelectorClientInstanceName")?.Value);
         Assert.Equal("MICROSECONDS", dateRange.GetVisualElemMember("m_eEnumResolution")?.Value?.ToString());
         Assert.Equal("Trend1", legend.GetVisualElemMember("m_sLegendDisplayerClientInstanceName")?.Value);
         var trend8 = (IVisualElem8)elements.Single(e => e.TypeName == VisualizationProjectFixture.TrendTypeName);
         Assert.Equal(new[] { "Trend1DateRangeSelector", "Trend1Legend" }, new[] { dateRange.InstanceName, legend.InstanceName });
         Assert.Equal(new[] { dateRange.InstanceName, legend.InstanceName },
            new[] { "m_sDateRangeSelectorInstanceName", "m_sLegendDisplayerInstanceName" }
               .Select(stMember => trend8.GetVisualElemMember("m_AttachedElementInstances." + stMember)?.Value as string));
         Rectangle trendRect = RectOf(trend8), dateRect = RectOf(dateRange);
         Assert.Equal(trendRect.Bottom + 1, dateRect.Y);
         Assert.Equal(45, dateRect.Height);
         var zoom = (IVisualElem5)elements.Single(e => e.InstanceName == "Trend1_Zoom1");
         Assert.Equal(new[] { "Trend1_Zoom2", "Trend1_Zoom3", "Trend1_Zoom4", "Trend1_Zoom5" }, zoom.NestedElements.Select(e => e.InstanceName));
         Assert.Single(elements, e => e.InstanceName == "Trend1_Pan1");
         Assert.Single(elements, e => e.InstanceName == "Trend1_Aux1");
         int nTrendId = ((IVisualElem6)trend8).Id;
         Assert.Equal("bZmEnable" + nTrendId, trend8.GetVisualElemMember("m_ControlVariables.m_ControlVariablesZoom.m_pZoomEnable..pVariable")?.Value);
         Assert.Equal("bEnableOnY" + nTrendId, trend8.GetVisualElemMember("m_ControlVariables.m_pZmPanYEnable..pVariable")?.Value);
      }
   }

   public sealed partial class VisualizationProjectFixture
   {
      public const string AlarmTableTypeName = "VisuFbElemAlarmTable";
      public const string ButtonTypeName = "VisuFbElemButton";
      public const string TrendTypeName = "VisuFbElemTrend";
      public const string AlarmBannerTypeName = "VisuFbElemAlarmBanner";
      public const string RuntimeTraceTypeName = "VisuFbElemRuntimeTrace";
      public const string SimpleTypeName = "VisuFbElemSimple";
      public const string XYChartTypeName = "VisuFbElemXYChart";
      public const string GroupBoxTypeName = "VisuFbGroupBox";
      public const string CheckboxTypeName = "VisuFbCheckbox";
      public const string LampTypeName = "VisuFbElemLamp";
      public const string DateRangeSelectorTypeName = "VisuFbElemDateRangeSelector";
      public const string TimeSelectorTypeName = "VisuFbElemTimeSelector";
      public const string LegendTypeName = "VisuFbElemLegendDisplayer";

      /// <summary>The elements the wizards place or act on, installed beside the test's rectangle and frame.</summary>
      private static IEnumerable<VisualElementIdentification> WizardElements()
      {
         foreach (string stTypeName in new[] { AlarmTableTypeName, ButtonTypeName, TrendTypeName, AlarmBannerTypeName, RuntimeTraceTypeName, SimpleTypeName,
            XYChartTypeName, GroupBoxTypeName, CheckboxTypeName, LampTypeName })
            yield return new VisualElementIdentification(ElementSignature(stTypeName, "RectangleType"), "TestLib", new string[0]);
         // The trend's attached elements, found by the interface each implements (as the identification holds the
         // interfaces its element's signature names: a signature of the test's language model names none).
         foreach (var (stTypeName, stInterface) in new[] { (DateRangeSelectorTypeName, "IDateRangeSelector"),
            (TimeSelectorTypeName, "ITimeSelector"), (LegendTypeName, "ILegendDisplayer") })
         {
            var element = new VisualElementIdentification(ElementSignature(stTypeName, "RectangleType"), "TestLib", new string[0]);
            var interfaces = (System.Collections.Hashtable)typeof(VisualElementIdentification)
               .GetField("_htInterfaces", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(element);
            interfaces.Add(stInterface.ToLowerInvariant(), null);
            yield return element;
         }
      }
   }

   /// <summary>The host's language model as the library loader (574) asks it on the first idle of a loaded project (a
   /// wizard's dialog runs the message loop): no library contexts queued; no builds.</summary>
   public partial class JobTestLanguageModelManager : ILanguageModelBuild
   {
      void ILanguageModelBuild.ProcessQueuedLibraryPreCompileContexts(bool bWait) { }
      bool ILanguageModelBuild.Compile(Guid guidApplication) => throw new NotSupportedException();
      bool ILanguageModelBuild.GenerateCode(Guid guidApplication, bool bOnlineChange, bool bKeepCompileInfo) => throw new NotSupportedException();
      void ILanguageModelBuild.ClearAll() => throw new NotSupportedException();
      IDownloadInfo ILanguageModelBuild.GetDownloadInfo(Guid guidApplication, bool bOnlineChange, bool bCreateBootProject) => throw new NotSupportedException();
      void ILanguageModelBuild.CheckAllApplicationObjects(Guid guidApplication) => throw new NotSupportedException();
      PELTELOR.ElreVia.Core.Messages.IMessage[] ILanguageModelBuild.CheckLibraryCompatibility(IPreCompileContext newContext, IPreCompileContext oldContext, bool bShowMessages) => throw new NotSupportedException();
   }
}
