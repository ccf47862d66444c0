using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Takes the errors a constraint checker finds in a visualization (severity, text, source position).
	/// Written from the checkers that report to it.
	/// </summary>
	[ReleasedInterface]
	public interface IVisualErrorHandler
	{
		void AddError(VisualErrorSeverity severity, string stMessage, long lPosition);
	}

	/// <summary>
	/// A check of what a visualization's elements use against what the target offers: initialized with the target's
	/// providers and the error handler, then asked for each element (and, unless it checks only elements, each type node).
	/// Written from its implementers (the constraint checkers) and the cache that runs them.
	/// </summary>
	[ReleasedInterface]
	public interface IVisualConstraintChecker
	{
		void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler);

		/// <summary>Whether the checker wants only the elements (the type node is null then), not each of their type nodes.</summary>
		bool CheckOnlyElement();

		void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID);
	}

	/// <summary>A checker that also needs the cache of the check run, the checked object and the active style.</summary>
	[ReleasedInterface]
	public interface IVisualConstraintChecker2 : IVisualConstraintChecker
	{
		void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler,
			IVisualConstraintCheckerCache constraintCheckerCache, IMetaObject metaObject, IVisualizationStyle activeStyle);
	}

	/// <summary>A checker that also needs the project, the application and the visual manager of the check run.</summary>
	[ReleasedInterface]
	public interface IVisualConstraintChecker3 : IVisualConstraintChecker2
	{
		void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler,
			IVisualConstraintCheckerCache constraintCheckerCache, IMetaObject metaObject, IVisualizationStyle activeStyle,
			int nProjectHandle, Guid gdApplication, Guid gdVisuManager);
	}

	/// <summary>A checker told when the last object of a check run was checked.</summary>
	[ReleasedInterface]
	public interface IVisualConstraintCheckerUpdateObject
	{
		void UpdateObjectAfterLastCheck();
	}

	/// <summary>A checker also told when the check of each single object is completed.</summary>
	[ReleasedInterface]
	public interface IVisualConstraintCheckerUpdateObject2 : IVisualConstraintCheckerUpdateObject
	{
		void CheckOfSingleVisualObjectCompleted();
	}

	/// <summary>
	/// An object the check run records results for (a key of the cache's stored lists). Written from the cache's callers.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectInfo
	{
		Guid ObjectGuid { get; }
	}

	/// <summary>What the check run found that the generated code reads (the cache's ConstraintCheckerInfos).</summary>
	[Flags]
	public enum VisuConstraintCheckerFlags
	{
		None = 0,
		/// <summary>An element of a visualization transfers files: the web visualization's file wrapper is allowed.</summary>
		AllowTargetFileWrapper = 1,
	}

	/// <summary>
	/// The results a check run collects for the visual manager, handed to the checkers: the variables and frame references
	/// of each object, the image pool items each object references. Written from the checkers that fill it.
	/// </summary>
	[ReleasedInterface]
	public interface IVisualConstraintCheckerCache
	{
		void AddVariable(IObjectInfo objectInfo, IVisualVariableInfo variableInfo);

		void AddFrameVisualizationReferenceInfo(IObjectInfo objectInfo, IFrameVisualizationReferenceInfo frameReferenceInfo);

		void AddToRefCounter(IObjectInfo itemInfo, IObjectInfo referencingObjectInfo);
	}

	/// <summary>The project and application of the check run.</summary>
	[ReleasedInterface]
	public interface IVisualConstraintCheckerCache2 : IVisualConstraintCheckerCache
	{
		int ProjectHandle { get; }

		Guid ApplicationGuid { get; }
	}

	[ReleasedInterface]
	public interface IVisualConstraintCheckerCache3 : IVisualConstraintCheckerCache2
	{
	}

	/// <summary>The text lists the combo boxes of the checked visualizations use.</summary>
	[ReleasedInterface]
	public interface IVisualConstraintCheckerCache4 : IVisualConstraintCheckerCache3
	{
		void StoreTextlistinfo(IComboboxTextlistInfo textlistInfo);

		IEnumerable<IComboboxTextlistInfo> GetTextlistInfos { get; }
	}

	[ReleasedInterface]
	public interface IVisualConstraintCheckerCache5 : IVisualConstraintCheckerCache4
	{
	}

	[ReleasedInterface]
	public interface IVisualConstraintCheckerCache6 : IVisualConstraintCheckerCache5
	{
	}

	/// <summary>The HTML5 controls the checked visualizations use.</summary>
	[ReleasedInterface]
	public interface IVisualConstraintCheckerCache7 : IVisualConstraintCheckerCache6
	{
		void ClearUsedFontAndRangesInfos();

		void AddToUsedHtml5Controls(ISingleHtml5ControlInfo controlInfo);

		IEnumerable<ISingleHtml5ControlInfo> UsedHtml5Controls { get; }
	}

	/// <summary>Whether the checked visualizations transfer files.</summary>
	[ReleasedInterface]
	public interface IVisualConstraintCheckerCache8 : IVisualConstraintCheckerCache7
	{
		void AddVisuInfoToFileTransferDict(bool bElementWithFileTransferFound, Guid gdVisualization);

		void CheckFileTransferVisusDict();

		VisuConstraintCheckerFlags ConstraintCheckerInfos { get; }
	}
}
