using System;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The arguments of the events about an application whose visualization runs in the internal mode (login, logout,
	/// download, compile): the project, the application and its visual manager. Written from their callers
	/// (VisualObjectEventWatcher) and the delegates of EventArgs.cs.
	/// </summary>
	public class InternalVisualizationEventArgs : EventArgs
	{
		readonly int _nProjectHandle;
		readonly Guid _gdApplication;
		readonly IVisualManagerObject _visualManager;

		public InternalVisualizationEventArgs(int nProjectHandle, Guid gdApplication, IVisualManagerObject visualManager)
		{
			_nProjectHandle = nProjectHandle;
			_gdApplication = gdApplication;
			_visualManager = visualManager;
		}

		public int ProjectHandle { get { return _nProjectHandle; } }

		public Guid ApplicationGuid { get { return _gdApplication; } }

		public IVisualManagerObject VisualManager { get { return _visualManager; } }
	}

	/// <summary>The application with an internal visualization is downloaded.</summary>
	public class DuringDownloadWithInternalVisualizationEventArgs : InternalVisualizationEventArgs
	{
		public DuringDownloadWithInternalVisualizationEventArgs(int nProjectHandle, Guid gdApplication, IVisualManagerObject visualManager)
			: base(nProjectHandle, gdApplication, visualManager)
		{
		}
	}

	/// <summary>The application with an internal visualization is compiled (the compile's own arguments with it).</summary>
	public class CompileApplicationWithInternalVisualizationEventArgs : InternalVisualizationEventArgs
	{
		readonly CompileEventArgs _compileArgs;

		public CompileApplicationWithInternalVisualizationEventArgs(int nProjectHandle, CompileEventArgs compileArgs, IVisualManagerObject visualManager)
			: base(nProjectHandle, compileArgs.ApplicationGuid, visualManager)
		{
			_compileArgs = compileArgs;
		}

		public CompileEventArgs CompileArgs { get { return _compileArgs; } }
	}

	/// <summary>The application with an internal visualization was compiled.</summary>
	public class AfterCompileApplicationWithInternalVisualizationEventArgs : InternalVisualizationEventArgs
	{
		readonly AfterCompileEventArgs _compileArgs;

		public AfterCompileApplicationWithInternalVisualizationEventArgs(int nProjectHandle, AfterCompileEventArgs compileArgs, IVisualManagerObject visualManager)
			: base(nProjectHandle, compileArgs.ApplicationGuid, visualManager)
		{
			_compileArgs = compileArgs;
		}

		public AfterCompileEventArgs CompileArgs { get { return _compileArgs; } }
	}
}
