using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Represents the visual property part of the VisualObject component.
    /// </summary>
    [ReleasedInterface]
	public interface IVisualProperty : IObjectProperty
	{
		/// <summary>
		/// Gets or sets the usage of the visualization.
		/// </summary>
		/// <value>The usage of the visualization.</value>
		/// <see cref="VisualUsageType"/>
		VisualUsageType UsageType { get; set; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface that defines the size properties of the IVisualObject component object.
	/// </summary>
    [ReleasedInterface]
	public interface IVisualProperty2 : IVisualProperty
	{
		/// <summary>
		/// Gets/sets the size of the visualization. 
		/// If in automatic mode the value will return VisualObject.AutomaticOrDefaultSize
		/// </summary>
		/// <value>size of visualization</value>
		Size Size { get; set; }

		/// <summary>
		/// Gets/sets the visualization size mode. 
		/// </summary>
		/// <value> _VisuSizeMode value</value>
		VisualVisuSizeMode VisuSizeMode { get; set; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface that defines internal property for IVisualObject component object.
	/// </summary>
    [ReleasedInterface]
	public interface IVisualProperty3 : IVisualProperty2
	{
		/// <summary>
		/// Gets or sets a value indicating whether this instance is internal.
		/// </summary>
		/// <value><c>true</c> if internal; otherwise, <c>false</c>.</value>
		/// <remarks>
		///  #if defined VISUALIZATION_IN_PLC
		///     BACKGROUND is applicable
		/// #else
		///     BackgroundHandle is applicable
		/// #endif								
		/// An internal visu is
		/// - not a dialog 
		///   => GetNextVisu returns no handle to it
		///   => Ext_Visu(2, '<visuname>' does not return a handle to it
		///   => the visu is not searchable in listboxes for visu extensions
		///   => CheckVisu shows an Info message for every references of visu elements of it
		/// - not a background 
		///   => not applicable within #if defined VISUALIZATION_IN_PLC
		///      BACKGROUND (VisuBackground(drawflag)::BackgroundHandle) 
		/// - and is not needed for the multilevel includes only specifies it is used for inheritance
		/// </remarks>
		bool Internal { get; set; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface that defines internal property for IVisualObject component object.
	/// </summary>
    [ReleasedInterface]
	public interface IVisualProperty4 : IVisualProperty3
	{
		/// <summary>
		/// Used in combination with UseOverlay to declare opacity of non-fullsize or scrollable dialogs and use pixel overlay whenever applicable
		/// </summary>
		bool DialogIsOpaque { get; set; }

		/// <summary>
		/// True if DialogIsOpaque is set, otherwise false.
		/// </summary>
		bool DialogIsOpaqueIsSet { get; set; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface for the UseParentSizeProperties visualization property
	/// </summary>
	[ReleasedInterface]
	public interface IVisualProperty5 : IVisualProperty4
	{
		/// <summary>
		/// Use size properties of parent cell for a visualization in an RBS visu table. 
		/// Only considered for the root element within a visu cell, ie. a visu cell can only contain a single visu element. 
		/// Define whether HMI re-usable visu cells should use size of the cell instead of own resolution: 
		/// In general HMI re-usable visu cells have their own resolution in contrast to the resolution of enclosing visu table. 
		/// Thus the visu cell is scaled in order to fit into visu frame.
		/// </summary>
		bool UseParentSizeProperties { get; set; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface providing visualization class settings
	/// </summary>
	[ReleasedInterface]
	public interface IVisualProperty6 : IVisualProperty5
	{
		/// <summary>
		/// Gets or sets the Toolbox category the visu class dialog shall be shown in
		/// </summary>
		string ToolboxCategory { get; set; }
		/// <summary>
		/// Gets or sets the Toolbox image identifier for the visu class dialog. The image is used for the dialog itself and all groups in the dialog
		/// </summary>
		string ToolboxImageId { get; set; }
		/// <summary>
		/// Gets or sets the value indicating whether to use a custom category in the toolbox
		/// </summary>
		bool IsCustomCategory { get; set; }
	}
}
