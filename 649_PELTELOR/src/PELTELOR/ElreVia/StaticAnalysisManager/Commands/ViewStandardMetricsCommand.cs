/*
 * Opens the standard metrics view, clears it, and fills it with results from the base
 * CalculateMetrics. It needs a UI frame: without one, as in batch use, it throws
 * BatchInteractiveException. It accepts no arguments.
 */
using System;
using System.Resources;

using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.StaticAnalysisManager.Commands
{
	[TypeGuid("{4A787366-A156-403A-803C-B2826128B709}")]
	[AssociatedOnlineHelpTopic("ELREVIA_Static_Analysis.chm::/_san_cmd_view_standard_metrics.htm")]
    public class ViewStandardMetricsCommand : AbstractMetricsCommand, IStandardCommand
    {
        private static readonly string[] BATCH_COMMAND = new string[] { "staticanalysis", "standardmetrics" };
		
		
		public string[] CreateBatchArguments()
		{
            return new string[0];
		}
		
		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}
		
		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}
		
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StandardMetricsViewFactoryDescription");
			}
		}
		
		public string Name
		{
			get
			{
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StandardMetricsViewFactoryName");
			}
		}
		
		/// <summary>
		/// Validation order is null arguments, then argument count, then frame presence, so bad
		/// arguments are reported before the missing frame.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
        {
            if(null == arguments)
                throw new ArgumentNullException("arguments");

            if(arguments.Length > 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
                            
            if(null == APEnvironment.Engine.Frame)
            {
                throw new BatchInteractiveException(BatchCommand);
            }

            // The "as" cast yields null for any other view type, and in that case the method
            // returns without calculating anything.
            StandardMetricsView metricsView = APEnvironment.Engine.Frame.OpenView(StandardMetricsViewFactory.TypeGuid, null) as StandardMetricsView;
            if (null != metricsView)
            {
                APEnvironment.Engine.Frame.ActiveView = metricsView;
                // Clearing happens before calculating, so when CalculateMetrics returns false the
                // view stays empty instead of showing old results.
                metricsView.Clear();
            }
            else
            {
                return;
            }

            Dictionary<ISignature, Dictionary<Guid, IMetricResult>> htMetricsResult;
            IScope scope;
            if (CalculateMetrics(out htMetricsResult, out scope))
            {
                metricsView.Refill(htMetricsResult, scope);
            }
        }
		public Icon SmallIcon
		{
			get
            {
				// The icon is loaded by embedded resource name, relative to this object's runtime
				// type.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.StaticAnalysisManager.Resources.MetricsSmall.ico");
            }
        }
		
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}
	}

}
