using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Interface that defines a VisualObject component object.
	/// </summary>
	/// <remarks>
	/// For a visu object additional properties are provided.
	/// </remarks>
    [ReleasedInterface]
	public interface IVisualObject : IObject, IGenericObject, PELTELOR.ElreVia.Core.Objects.IArchivable, ICloneable, IComparable, ILanguageModelProvider
	{
		/// <summary>
		/// Gets the VisualElemList, which stores visual elements for this visual object.
		/// </summary>
		/// <value><see cref="PELTELOR.ElreVia.VisualElem.VisualElemList">VisualElemList</see> that stores <see cref="PELTELOR.ElreVia.VisualElem.IVisualElem"></see>objects for this visual object. </value>
		IVisualElemList VisualElemList { get; }

		/// <summary>
		/// This method is no longer needed and should no longer be called.
		/// </summary>
		[Obsolete("This method is no longer needed and should no longer be called")]
		void UpdateLanguageModel();

		/// <summary>
		/// Returns the guid of the application to which this visual object belongs to
		/// </summary>
		/// <value>Guid of visu owner application</value>
		Guid ApplicationGuid { get; }

		/// <summary>
		/// Returns a unique identifier for the visu object. This identifier is based on the application name, the visu name 
		/// and the application path.
		/// </summary>
		/// <value>Identifier for the visualization object </value>
		string UniqueIdentifier { get; }

		/// <summary>
		/// Returns the visualization size.
		/// </summary>
		/// <value>visualization size</value>
		Size Size { get; }

		/// <summary>
		/// Gets the <see cref="PELTELOR.ElreVia.TextDocument.ITextDocument"/>, which represents text of a visualization. 
		/// </summary>
		/// <value>The instance which represents text of a visualization. </value>
		ITextDocument Interface { get; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface that defines a VisualObject component object. New in RT V2.30
	/// </summary>
    [ReleasedInterface]
	public interface IVisualObject2 : IVisualObject
	{
		/// <summary>
		/// Defines whether this visual object was compiled using a newer device compiler version which provides a new compatibility identifier.
		/// The compatibility visualization container uses this information to detect its source after second login.
		/// New in RT V2.30
		/// </summary>
		long ProfileCompatibilityId { get; set; }		
	}

	/// <exclude/>
    /// <summary>
    /// Interface that defines a VisualObject component object. New in RT V2.40
    /// </summary>
    [ReleasedInterface]
    public interface IVisualObject3 : IVisualObject2
    {
        /// <summary>
        /// Get or set the used major version of the language model
        /// </summary>
        /// <value>Majorversion of language model</value>
        int MajorLanguageModelVersion { get; set; }

        /// <summary>
        /// Get or set the used minor version of the language model
        /// </summary>
        /// <value>minorversion of language model</value>
        int MinorLangageModelVersion { get; set; }

        /// <summary>
        /// Update language model guid's after restore from 2.2.0.2 project.
        /// </summary>
        void UpdateLanguageModelGuids();

        /// <summary>
        /// Integer identifier of this visualization object, separate from the string
        /// UniqueIdentifier, which is built from application name, visu name and application path.
        /// Nothing in this interface states how it is assigned or in what range it lies, so callers
        /// should not infer either from it.
        /// </summary>
        int UniqueId { get; }
    }

	/// <exclude/>
    /// <summary>
    /// Interface that defines a VisualObject component object.New in RT V3.5
    /// </summary>
    [ReleasedInterface]
	public interface IVisualObject4 : IVisualObject3
    {
        /// <summary>
        /// Hotkeys configuration of the visualization
        /// </summary>
        IHotkeysConfiguration Hotkeys { get;}
	}

	/// <exclude/>
	/// <summary>
	/// Interface that defines a VisualObject component object.New in RT V3.5
	/// </summary>
    [ReleasedInterface]
	public interface IVisualObject5 : IVisualObject4
	{
		/// <summary>
		/// Interface for language model guid information, that this visualization is compiled with and that has to be used for this visualization anytime, for example for version checking.
		/// </summary>
		IVisualizationLanguageModelGuidInfo LanguageModelGuidInfo { get; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface that defines a VisualObject component object.New in RT V4.21.2
	/// </summary>
	[ReleasedInterface]
	public interface IVisualObject6 : IVisualObject5
	{
		/// <summary>
		/// Gets all visuelements for a given visu object
		/// </summary>
		/// <param name="whichElems">flags whether to have only dialogs or internal visuals or both</param>
		/// <returns>enumerator over all toplevel visuelements</returns>
		IEnumerable<IVisualElem> GetVisualElems(EVisualElemType whichElems);
	}

	/// <exclude/>
    /// <summary>
    /// VisualObject properties for generic diff/merge
    /// </summary>
    [ReleasedInterface]
    public interface IVisualObject7 : IVisualObject6
    {
        /// <summary>
        /// Indicates whether the visu objects stream should get prepared for generic diff by removing implementation
        /// Depends on VisualObjectSettings.AllowedVisuDiffMerge
        /// </summary>
        bool PrepareForGenericDiff { get; set; }
    }

	/// <exclude/>
    /// <summary>
	/// VisualObject properties for version based visu sizes and pre sizing
    /// </summary>
    [ReleasedInterface]
    public interface IVisualObject8 : IVisualObject7
    {
        /// <summary>
        /// Algorithm version for visu size generation
        /// This value is at least 1 and VisualObject.VisuSizeAlgorithmVersionDefaultValue or 2
        /// </summary>
        int VisuSizeAlgorithmVersion { get; set; }

        /// <summary>
        /// Gets the estimated visu size algorithm version which will be used during next compile.
        /// The next compile does not neccessarily happen.
        /// </summary>
        /// <returns>The estimated visu size algorithm version for current visu size mode.</returns>
        int EffectiveVisuSizeAlgorithmVersion { get; }

        /// <summary>
        /// Called to commit VisualElems and transfer active values before closing the visu editor. This method is only called for visualizations using VisuSizeAlgorithmVersion == 1
        /// </summary>
        /// <param name="bCommit">if bCommit is true then resolve the object identifiers with the active values and write it to the docTextCopy</param>
        void BeforeSetObject(bool bCommit);
    }

    /// <exclude/>
    /// <summary>
	/// IVisualObject extensions for the hierarchical property editor 
    /// </summary>
    [ReleasedInterface]
    public interface IVisualObject9 : IVisualObject8
    {
        /// <summary>
        /// Gets the used frame interface configuration, if existing.
        /// </summary>
        IHierarchicalProperties FrameInterfaceConfiguration { get; }

        /// <summary>
        /// Creates the frame interface configuration, if not existing.
        /// </summary>
        void CreateFrameInterfaceConfiguration();
    }
}
