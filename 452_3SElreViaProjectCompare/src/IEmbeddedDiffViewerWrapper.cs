using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;


namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// Interface of a wrapping embedded diff viewer.
	/// A wrapped ( <see cref="IEmbeddedDiffViewerWrapper.WrappedViewer"/> ) viewer is the source 
	/// that provides the window contents (including the property tabs based on <see cref="IObjectPropertyDiffViewerProvider"/>).
	/// </summary>
	[ReleasedInterface]
	public interface IEmbeddedDiffViewerWrapper : IEmbeddedDiffViewer2
	{
		/// <summary>
		/// If the wrapping is on object level (on single left/right object pair)
		/// </summary>
		void InitializeForObject(IEmbeddedDiffViewer viewerToWrap, 
			int nLeftProjectHandle, Guid leftObjectGuid,
			int nRightProjectHandle, Guid rightObjectGuid);

		/// <summary>
		/// If the wrapping is on embedded object level (child objects)
		/// </summary>
		void InitializeForEmbeddedObject(IEmbeddedDiffViewer viewerToWrap,
			int nLeftProjectHandle, Guid leftObjectGuid,
			int nRightProjectHandle, Guid rightObjectGuid, TransferEmbeddedObjectCallback callback);

		/// <summary>
		/// WrappedViewer is the viewer given to InitializeForObject or InitializeForEmbeddedObject.
		/// </summary>
		IEmbeddedDiffViewer WrappedViewer { get; }
	}
}
