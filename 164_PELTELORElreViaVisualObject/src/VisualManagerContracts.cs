// Contracts of the visual manager object and its view settings (PELTELOR.ElreVia.VisualObject) that no part declares,
// written from their callers in 663, 665, 666 and 668 and from the class that implements them (666's
// VisualManagerObject): members only where a caller uses them, each in the lowest version a caller reads it through.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>The visual manager object: the settings of the visualizations of one application.</summary>
	[ReleasedInterface]
	public interface IVisualManagerObject : IGenericObject
	{
		/// <summary>The meta object that holds this manager.</summary>
		IMetaObject MetaObject { get; }

		/// <summary>The view settings of the visualizations.</summary>
		IVisualManagerViewSettings ViewSettings { get; }

		/// <exclude/>
		bool IsOverlayVisuDefineSet();

		/// <exclude/>
		EOverlayNotUsableReason IsOverlayUsable();

		/// <exclude/>
		string OverlayCompilerAttribute { get; }
	}

	/// <exclude/>
	[ReleasedInterface]
	public interface IVisualManagerObject2 : IVisualManagerObject
	{
		/// <exclude/>
		IHotkeysConfiguration Hotkeys { get; }

		/// <exclude/>
		IVisualizationTargetProperties TargetProperties { get; }
	}

	/// <exclude/>
	[ReleasedInterface]
	public interface IVisualManagerObject3 : IVisualManagerObject2
	{
		/// <summary>The storage of which visualizations each client instantiates.</summary>
		IVisualizationClientInstantiationStorage VisualizationInstantiationStorage { get; }
	}

	/// <exclude/>
	[ReleasedInterface]
	public interface IVisualManagerObject4 : IVisualManagerObject3
	{
		/// <exclude/>
		bool CreateVisualizationFiles(string stPath, bool bWithSubDirectory);
	}

	/// <exclude/>
	[ReleasedInterface]
	public interface IVisualManagerObject5 : IVisualManagerObject4
	{
		/// <exclude/>
		IVisuUserManagement VisuUserMgmt { get; }
	}

	/// <exclude/>
	[ReleasedInterface]
	public interface IVisualManagerObject6 : IVisualManagerObject5
	{
	}

	/// <exclude/>
	[ReleasedInterface]
	public interface IVisualManagerObject7 : IVisualManagerObject6
	{
		/// <exclude/>
		ILanguageFontsConfiguration LanguageFontsConfig { get; }
	}

	/// <exclude/>
	[ReleasedInterface]
	public interface IVisualManagerObject8 : IVisualManagerObject7
	{
		/// <exclude/>
		IFontDownloadConfig FontDownloadConfig { get; }

		/// <exclude/>
		void CreateEmptyFontDownloadConfig();

		/// <exclude/>
		IVisualizationClientInstantiationStorage VisualizationInstantiationStorage { get; }
	}

	/// <exclude/>
	[ReleasedInterface]
	public interface IVisualManagerObject9 : IVisualManagerObject8
	{
	}

	/// <exclude/>
	[ReleasedInterface]
	public interface IVisualManagerObject10 : IVisualManagerObject9
	{
		/// <summary>The visual manager's font settings (the editor reads the automatic font size reduction).</summary>
		PELTELOR.ElreVia.VisualObject.FontSettings.IVisualManagerFontSettings FontSettings { get; }
	}

	/// <exclude/>
	[ReleasedInterface]
	public interface IVisualManagerObject11 : IVisualManagerObject10
	{
	}

	/// <summary>The view settings of the visual manager.</summary>
	[ReleasedInterface]
	public interface IVisualManagerViewSettings : IGenericObject
	{
		/// <summary>The name of the visualization the clients start with (the HMI project wizard sets it).</summary>
		string StartVisu { get; set; }

		/// <summary>The size in bytes of the visualization's memory buffer (its linear memory manager's).</summary>
		int MemoryBufferSize { get; set; }

		/// <summary>The size of the paint buffer (the integrated visualization reads it as the HMI library's setting).</summary>
		int PaintBufferSize { get; set; }
	}

	/// <exclude/>
	[ReleasedInterface]
	public interface IVisualManagerViewSettings10 : IVisualManagerViewSettings9
	{
		/// <exclude/>
		bool SemiTransparentDrawingActive { get; set; }

		/// <exclude/>
		bool UpdateColorvariablesAfterActivationDone { get; set; }

		/// <exclude/>
		bool TransferSvgAndConvertedImages { get; set; }
	}

	/// <exclude/>
	[ReleasedInterface]
	public interface IVisualManagerViewSettings11 : IVisualManagerViewSettings10
	{
		/// <summary>The dialogs of the user management: login, change password, change configuration (empty: the library's).</summary>
		string LoginDialog { get; set; }

		string ChangePasswordDialog { get; set; }

		string ChangeConfigDialog { get; set; }
	}

	/// <exclude/>
	[ReleasedInterface]
	public interface IVisualManagerViewSettings12 : IVisualManagerViewSettings11
	{
		/// <exclude/>
		bool UseStandardKeyboardHandling { get; set; }
	}

	/// <exclude/>
	[ReleasedInterface]
	public interface IVisualManagerViewSettings13 : IVisualManagerViewSettings12
	{
		/// <exclude/>
		bool PaintDeactiveElementsGrayedOut { get; }
	}

	/// <exclude/>
	[ReleasedInterface]
	public interface IVisualManagerViewSettings14 : IVisualManagerViewSettings13
	{
		/// <exclude/>
		string PositionX { get; set; }

		/// <exclude/>
		string PositionY { get; set; }
	}
}
