/*
 * Calculates metrics through the base class, loads them into a MetricsModel hosted by a
 * TreeTableView that is never shown, and writes the model as semicolon-separated text to a file.
 * Interactively, CreateBatchArguments asks for the file name and returns it with "true", which
 * ExecuteBatch parses as the min/max flag. When the dialog is cancelled, the argument array is
 * empty and ExecuteBatch does nothing. Write errors are reported through the message service
 * instead of being thrown.
 */
using System;
using System.Resources;
using System.IO;
using System.Text;
using System.Windows.Forms;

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
    [TypeGuid("{eeeeeeee-7d19-4230-b8cd-8c1bb00b6f50}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_san_calculate_and_export_standard_metrics.html")]
    public class CalculateAndExportStandardMetricsCommand : AbstractMetricsCommand, IStandardCommand
    {
        private static readonly string[] BATCH_COMMAND = new string[] { "staticanalysis", "exportstandardmetrics" };

        /// <summary>
        /// Dialog state such as the last folder is restored under a fixed type guid. Cancel, or any
        /// result other than OK, yields null.
        /// </summary>
        internal static string SelectExportFilename(IWin32Window owner)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = "csv";
            dlg.Filter = Strings.CSVFileFilter;
            dlg.Title = Strings.ExportMetricSaveDialog_Title;
            Guid guidTypeHandle = new Guid("{F50BA84A-36F2-4F51-BF2B-8F08B2D417C8}");
            FileDialogHelper.RestoreState(dlg, guidTypeHandle);
            if (DialogResult.OK == dlg.ShowDialog(owner))
            {
                return dlg.FileName;
            }
            return null;
        }

        /// <summary>
        /// The whole export is built in memory first. Flush pushes the writer's buffered text into
        /// the file stream before the using block disposes it. Any exception from opening or
        /// writing is shown as an error message under the static analysis key.
        /// </summary>
        internal static void Export(MetricsModel model, string stFilename, bool bWithMinMax)
        {
            try
            {
				using (AuthFileStream file = AuthFile.OpenWrite(stFilename))
                {
					StringBuilder sb = new StringBuilder();
                    model.Export(sb, ";", bWithMinMax);
                    StreamWriter writer = new StreamWriter(file);
                    writer.Write(sb);
                    writer.Flush();
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, Common.STATIC_ANALYSIS_MESSAGE_KEY);
            }
        }

		/// <summary>
		/// No owner window is passed, so the dialog has no parent form.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			string sExportFilename = SelectExportFilename(null);
			if (null ==  sExportFilename)
			{
				return new string[0];
			}
			// The UI path always requests the min/max columns.
			return new [] { sExportFilename, "true" };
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
				return Name;
			}
		}

		public string Name
		{
			get
			{
                return Strings.CalculateAndExportStandardMetricsName;
			}
		}

		/// <summary>
		/// Arguments must follow the CreateBatchArguments layout: an empty array does nothing, and
		/// two entries mean a file name plus a bool text that bool.TryParse accepts, such as "true"
		/// or "False". Unparsable text throws BatchWrongArgumentTypeException referring to index 1.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
        {
            if(null == arguments)
                throw new ArgumentNullException("arguments");
            if(arguments.Length > 2)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            if(arguments.Length == 0)
                return;
            bool bWithMinMax;
            if (false == bool.TryParse(arguments[1], out bWithMinMax))
            {
                throw new BatchWrongArgumentTypeException(arguments, 1, "bool");
            }

            Dictionary<ISignature, Dictionary<Guid, IMetricResult>> htMetricsResult;
            IScope scope;
            if (CalculateMetrics(out htMetricsResult, out scope))
            {
                // The view must be created first because the model takes it as its host. The model
                // is assigned back to the view before Refill with Guid.Empty fills the rows that
                // Export then writes.
                TreeTableView ttv = new TreeTableView();
                MetricsModel model = new MetricsModel(ttv, htMetricsResult, scope);
                ttv.Model = model;
                model.Refill(Guid.Empty);
                Export(model, arguments[0], bWithMinMax);
            }
        }
		/// <summary>
		/// Returns no icon, so LargeIcon is null as well.
		/// </summary>
		public Icon SmallIcon
		{
			get
            {
                return null;             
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
