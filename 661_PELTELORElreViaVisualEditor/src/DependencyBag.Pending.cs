/*
 * Declares one more dependency of the visual editor's bag: a single-instance provider of
 * monitoring utilities. APEnvironment.CreateMonitoringUtilities calls Create on that provider.
 */
using PELTELOR.ELREVIA.WebBrowserIntegration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.XYChart;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor
{
	partial class DependencyBag
	{
		/// <summary>
		/// The attribute marks the property for injection. Its setter is private, so the property
		/// stays null until the bag is filled that way.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.LanguageModelUtilities.IMonitoringUtilities> MonitoringUtilitiesProvider { get; private set; }
	}
}
