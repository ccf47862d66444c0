using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Visualization checker for a VisuObject.
	/// </summary>
    [ReleasedInterface]
	public interface IVisualizationChecker
	{
		/// <summary>
		/// Initializes the checker.
		/// </summary>
		/// <param name="visuToCheck">visualization to check</param>
		/// <param name="comconForCheck">compile context used for the check</param>
		/// <param name="reporter">receiver of the check results</param>
		void Initialize(IVisualObject visuToCheck, ICompileContext comconForCheck, IVisualizationCheckerResultReporter reporter);

		/// <summary>
		/// Runs the given checks.
		/// </summary>
		/// <param name="checksToDo">checks to run</param>
		void Check(VisualizationChecks checksToDo);
	}

	/// <summary>
	/// Visualization checker results delegate to get notification of exprement and message found during Check for VisuObject and application.
	/// </summary>
    [ReleasedInterface]
	public interface IVisualizationCheckerResultReporter
	{
		/// <summary>
		/// Visu checker found exprement.
		/// </summary>
		/// <param name="expr">exprement information</param>
		/// <param name="ctx">exprement context</param>
		void ExprementFound(IVisualizationExprementInfo expr, IVisualizationExprementContext ctx);

		/// <summary>
		/// Visu checker found message.
		/// </summary>
		/// <param name="msg">message informations</param>
		void MessageNotification(IMessage msg);
	}

	/// <exclude/>
	/// <summary>
	/// Visualization checker results delegate to get notification of exprement and message found during Check for VisuObject and application.
	/// </summary>
    [ReleasedInterface]
	public interface IVisualizationCheckerResultReporter2 : IVisualizationCheckerResultReporter
	{
		/// <summary>
		/// Visu checker found element reference.
		/// </summary>
		/// <param name="veref">Visualization element reference found</param>
		void ElementFound(IVisualizationElementReference veref);
	}

	/// <exclude/>
	/// <summary>
	/// Visualization checker results delegate to get notification of exprement and message found during Check for VisuObject and application.
	/// </summary>
    [ReleasedInterface]
	public interface IVisualizationCheckerResultReporter3 : IVisualizationCheckerResultReporter2
	{
		/// <summary>
		/// Visu checker found frame visualization reference information.
		/// </summary>
		/// <param name="frameVisualizationReferenceInfo">Information about frame visualization reference found</param>
		void FrameVisualizationReferenceInfoFound(IFrameVisualizationReferenceInfo frameVisualizationReferenceInfo);
	}

	/// <exclude/>
	/// <summary>
	/// visualization type node check result feedback interface
	/// </summary>
    [ReleasedInterface]
	public interface IVisualizationCheckerResultReporterForTypeNodes
	{
		/// <summary>
		/// Type node for element found
		/// </summary>
		/// <param name="elemRef">element reference where type node is found</param>
		/// <param name="node">found typenode of element</param>
		/// <returns>true if checking on typenodes should carry on, false if not</returns>
		bool TypeNodeFound(IVisualizationElementReference elemRef, PELTELOR.ElreVia.VisualElem.ITypeNode node);
	}
}
