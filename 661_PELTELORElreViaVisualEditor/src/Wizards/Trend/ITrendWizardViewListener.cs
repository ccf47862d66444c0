/*
 * Declares the contract between a trend wizard and its listener. Initialize passes in the names of
 * existing control elements, the trend's index, the visu's elements, a creator factory and the
 * trend's bounds. Ok returns a collection describing each control element to generate.
 */
namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
	#region Using Directives
	using System.Collections.Generic;
	using System.Drawing;

	using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
	using PELTELOR.ElreVia.VisualElem;
	#endregion

	internal enum TrendControlElement
	{
		DateRangeSelector,
		TimeSelector,
		LegendDisplayer,
		ZoomGroup,
	}

	/// <summary>
	/// Holds an instance name and an Fb name for three control element kinds, but only a group name
	/// for ZoomGroup.
	/// </summary>
	internal struct TrendControlElements
	{
		internal string m_stDateRangeSelectorInstanceName;
		internal string m_stTimeSelectorInstanceName;
		internal string m_stLegendDisplayerInstanceName;

		internal string m_stDateRangeSelectorFbName;
		internal string m_stTimeSelectorFbName;
		internal string m_stLegendDisplayerFbName;

		internal string m_stZmGroupName;
	}

	internal struct TrendControlElementGenerationInfo
	{
		internal TrendControlElement m_ControlElement;
		internal AttachedElementLocation m_location;
		internal string m_stInstanceName;
		internal VisualElementDescription m_visuElement;
		internal bool m_bInsert;
	}

	internal interface ITrendWizardViewListener
	{
		void Initialize(TrendControlElements trendControlElements, int iIndexOfTrendWithinAllTrends, IVisualElemList allVisualElemsOfVisu, IVisualElemCreatorFactory visualElemCreatorFactory, Rectangle trendPosition);

		/// <summary>
		/// The listener creates the collection and returns it through the out parameter.
		/// </summary>
		void Ok(out ICollection<TrendControlElementGenerationInfo> generationInfo);
	}
}
