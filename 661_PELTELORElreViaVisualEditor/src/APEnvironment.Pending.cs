/*
 * Adds a factory for monitoring utilities to the editor's static environment. It reads the
 * dependency bag through s_bag.Value and returns whatever the bag's MonitoringUtilitiesProvider
 * yields from Create. That provider is declared in the DependencyBag part of the same namespace,
 * where it is marked for injection, so this method works only after the bag has been filled.
 */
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
    /// <summary>
    /// Callers get a new result from the provider on each call; nothing is cached here.
    /// </summary>
    public static PELTELOR.ElreVia.LanguageModelUtilities.IMonitoringUtilities CreateMonitoringUtilities()
    {
      // The provider property starts out null and has a private setter, so it must already have
      // been injected into the bag, or this line throws a NullReferenceException.
      return s_bag.Value.MonitoringUtilitiesProvider.Create();
    }
  }
}
