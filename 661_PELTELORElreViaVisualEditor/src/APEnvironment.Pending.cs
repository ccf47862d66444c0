using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.UndoManager;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.XYChart;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuGenerated.VisualElement;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.VisualEditor
{

  internal static partial class APEnvironment
  {

    public static PELTELOR.ElreVia.VisualObject.IVisualInterfaceService CreateVisualInterfaceService()
    {
      return s_bag.Value.VisualInterfaceServiceProvider.Create();
    }

    public static PELTELOR.ElreVia.Core.LanguageModel.IBuildProperty CreateBuildProperty()
    {
      return s_bag.Value.BuildPropertyProvider.Create();
    }

    /// <summary>
    /// Takes only the first factory the provider yields, and ignores any others registered.
    /// </summary>
    public static PELTELOR.ElreVia.VisualPaintCommands.IVisualPaintCommandFactoryEx2 CreateFirstVisualPaintCommandFactory()
    {
      return s_bag.Value.VisualPaintCommandFactoriesProvider.CreateFirst();
    }

    public static PELTELOR.ElreVia.ImagePool.IImagePoolSearcher2 CreateImagePoolSearcher()
    {
      return s_bag.Value.ImagePoolSearcherProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.IVisualInformationService2 CreateVisualizationInformationService()
    {
      return s_bag.Value.VisualizationInformationServiceProvider.Create();
    }

    public static PELTELOR.ElreVia.TrendRecordingObjects.ITrendRecordingObject2 CreateTrendRecordingObject()
    {
      return s_bag.Value.TrendRecordingObjectProvider.Create();
    }

    public static PELTELOR.ElreVia.TrendRecordingObjects.ITrendRecordingManagerObject CreateTrendRecordingMgrObject()
    {
      return s_bag.Value.TrendRecordingMgrObjectProvider.Create();
    }

    public static PELTELOR.ElreVia.ImagePool.IImagePoolInputAssistantHelper CreateInputAssistantImagePoolTreeTableViewEditor()
    {
      return s_bag.Value.InputAssistantImagePoolTreeTableViewEditorProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualStyles.IStyleUtilities2 CreateStyleUtilities()
    {
      return s_bag.Value.StyleUtilitiesProvider.Create();
    }

    public static PELTELOR.ElreVia.LanguageModelUtilities.IMonitoringUtilities CreateMonitoringUtilities()
    {
      return s_bag.Value.MonitoringUtilitiesProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.IVisuUserMgmtUtilities CreateUtilitiesVisuUserMgmt()
    {
      return s_bag.Value.UtilitiesVisuUserMgmtProvider.Create();
    }

    public static PELTELOR.ELREVIA.WebBrowserIntegration.IWebBrowserIntegration2 WebBrowserIntegration
    {
      get { return s_bag.Value.WebBrowserIntegrationProvider.Value; }
    }

    public static PELTELOR.ElreVia.VisualElem.XYChart.IXYChartConfigDialog CreateXYChartSettingsDialog()
    {
      return s_bag.Value.XYChartSettingsDialogProvider.Create();
    }

    /// <summary>
    /// Reads only the provider's TypeGuid and never calls Create, so it is usable without building
    /// a build property.
    /// </summary>
    public static Guid BuildPropertyTypeGuid
    {
      get { return s_bag.Value.BuildPropertyProvider.TypeGuid; }
    }
  }
}