/*
 * Entry points that let an automated test system inspect the variable usage page of the task
 * configuration editor. VariableUsageTestAutomationSupport finds the first open TaskConfigEditor
 * view, can bring its variable usage page to the front, and hands out that window's presentation
 * and processing-logic support objects. The presentation support reports enabled state,
 * visibility, row and column counts and cell text from the window and its VariableUsageModel.
 * Table access problems raise TaskConfigAutotestException with a message that names the bad model
 * or index.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.TaskConfigEditor.Common;

namespace PELTELOR.ElreVia.TaskConfigEditor.VariableUsage.TestAutomation
{
	#region Compoenet TaskConfigAutotestException (done)
	/// <summary>
	/// Raised for test-automation errors so that the test receives a readable cause.
	/// </summary>
	public sealed class TaskConfigAutotestException : ApplicationException
	{
		public TaskConfigAutotestException(string stMessage)
			: base(stMessage)
		{ }
	} // public sealed class TaskConfigAutotestException : ApplicationException
	#endregion Compoenet TaskConfigAutotestException

	#region Compoenet VariableUsagePresentationLayerTestAutomationSupport (done)
	/// <summary>
	/// Wraps one VariableUsageWindow and queries the window or its current table model at call
	/// time, so its results reflect the live state.
	/// </summary>
	public class VariableUsagePresentationLayerTestAutomationSupport : IVariableUsagePresentationLayerTestAutomationSupport
	{
		readonly VariableUsageWindow _variableUsageWindow;

		internal VariableUsagePresentationLayerTestAutomationSupport(VariableUsageWindow variableUsageWindow)
		{
			_variableUsageWindow = variableUsageWindow;
		} // constructor

		public bool IsEnabled(EEditorPosition eEditorPosition)
		{
			var bRet = _variableUsageWindow.IsEnabled(eEditorPosition);
			return bRet;
		} // IsEnabled

		public bool IsVisible(EEditorPosition eEditorPosition)
		{
			var bRet = _variableUsageWindow.IsVisible(eEditorPosition);
			return bRet;
		} // IsVisible

		public int GetRowCount()
		{
			var iRet = 0;
			// The table model must be a VariableUsageModel; otherwise TaskConfigAutotestException
			// is thrown. The same check comes first in GetColumnCount and GetCellValue.
			var variableUsageModel = _variableUsageWindow.TableModel as VariableUsageModel;
			if (null == variableUsageModel)
				throw new TaskConfigAutotestException("Table model is no VariableUsageModel");
			iRet = variableUsageModel.GetRowCount(); 
			return iRet;
		} // GetRowCount

		public int GetColumnCount()
		{
			var iRet = 0;
			var variableUsageModel = _variableUsageWindow.TableModel as VariableUsageModel;
			if (null == variableUsageModel)
				throw new TaskConfigAutotestException("Table model is no VariableUsageModel");
			iRet = variableUsageModel.GetColumnCount(); 
			return iRet;
		} // GetColumnCount

		/// <summary>
		/// Rows are the model's root nodes in their order. A row index equal to or past their count
		/// raises TaskConfigAutotestException, and so does a column that returns null. Any other
		/// value is returned through ToString, so a cell holding 5 gives "5".
		/// </summary>
		public string GetCellValue(int nRow, int nCol)
		{
			var stCellValue = "?";

			var variableUsageModel = _variableUsageWindow.TableModel as VariableUsageModel;
			if (null == variableUsageModel)
				throw new TaskConfigAutotestException("Table model is no VariableUsageModel");
			var arrRootNode = variableUsageModel.GetRootNodes().ToArray();
			var iCountRows = arrRootNode.Count();
			if (nRow >= iCountRows)
				throw new TaskConfigAutotestException($"Invalid row index ({nRow}) specified. VariableUsageModel has only {iCountRows} rows");
			var objVal = arrRootNode[nRow].GetValue(nCol);
			if (null == objVal)
				throw new TaskConfigAutotestException($"Invalid column index ({nCol}) specified. No value returned");
			stCellValue = objVal.ToString();
			return stCellValue;
		} // GetCellValue

	} // public class VariableUsagePresentationLayerTestAutomationSupport : IVariableUsagePresentationLayerTestAutomationSupport
	#endregion Compoenet VariableUsagePresentationLayerTestAutomationSupport

	#region Compoenet: VariableUsageTestAutomationSupport (done)
	/// <summary>
	/// ATTENTION: Changing the GUID (partial!!!) below leads to incompatibility with the test system!!!
	/// The remaining part of the GUID must keep untouched!!!
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuid("ffffffff-3da0-4d98-b773-efcc162620b7")]
	public class VariableUsageTestAutomationSupport : IVariableUsageTestAutomationSupport
	{
		/// <summary>
		/// Returns false when no TaskConfigEditor view is open. Otherwise the first such view is
		/// made active and its VariableUsage position is selected.
		/// </summary>
		public bool EnsureVariableUsagePageVisible()
		{
			var engine = APEnvironment.Engine;
			var taskConfigEditor = engine.Frame.GetViews().OfType<TaskConfigEditor>().FirstOrDefault();
			if (taskConfigEditor == null)
			{
				return false;
			}

			engine.Frame.ActiveView = taskConfigEditor;
			taskConfigEditor.Select((long)TaskConfig.PositionInfo.VariableUsage, 0);
			return true;
		} // EnsureVariableUsagePageVisible

		/// <summary>
		/// Returns null when no TaskConfigEditor view is open.
		/// </summary>
		public IVariableUsagePresentationLayerTestAutomationSupport GetPresentationLayerTestAutomationSupport()
		{
			var engine = APEnvironment.Engine;
			var taskConfigEditor = engine.Frame.GetViews().OfType<TaskConfigEditor>().FirstOrDefault();
			if (taskConfigEditor == null)
			{
				return null;
			}

			var variableUsageWindow = taskConfigEditor.VariableUsageWindow;
			var variableUsagePresentationLayerTestAutomationSupport = variableUsageWindow.PresentationLayerTestAutomationSupport;
			return variableUsagePresentationLayerTestAutomationSupport;
		} // GetPresentationLayerTestAutomationSupport

		public IVariableUsageProcessingLogicTestAutomationSupport GetProcessingLogicTestAutomationSupport()
		{
			var engine = APEnvironment.Engine;
			var taskConfigEditor = engine.Frame.GetViews().OfType<TaskConfigEditor>().FirstOrDefault();
			// A missing VariableUsageWindow also returns null here.
			if (taskConfigEditor?.VariableUsageWindow == null)
			{
				return null;
			}
			var variableUsageTestAutomationSupport = taskConfigEditor.VariableUsageWindow.ProcessingLogicTestAutomationSupport;
			return variableUsageTestAutomationSupport;
		} // GetProcessingLogicTestAutomationSupport
	} // public class VariableUsageTestAutomationSupport : IVariableUsageTestAutomationSupport
	#endregion Compoenet VariableUsageTestAutomationSupport
} // namespace PELTELOR.ElreVia.TaskConfigEditor.VariableUsage.TestAutomation
