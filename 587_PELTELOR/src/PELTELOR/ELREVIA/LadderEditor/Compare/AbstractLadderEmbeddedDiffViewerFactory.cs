/*
 * Creates an embedded diff viewer for a ladder implementation by pairing a host viewer from the
 * subclass with a ladder viewer from APEnvironment. Create builds the host first, then a new
 * provider and the ladder viewer. It initializes the ladder viewer with both loci, the compare
 * options and the labels, then lets the subclass wire the two together. The host is what callers
 * receive.
 */
using System;
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ELREVIA.LadderObjectAP.Compare;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.UtilitiesContrib;

namespace PELTELOR.ELREVIA.LadderEditor.Compare
{
	public abstract class AbstractLadderEmbeddedDiffViewerFactory<TLadderImplementationObjectProvider, THostEmbeddedDiffViewer> :
		IEmbeddedDiffViewerFactory
		where TLadderImplementationObjectProvider : ILadderImplementationObjectProvider, new()
		where THostEmbeddedDiffViewer : IEmbeddedDiffViewer
	{
		#region IEmbeddedDiffViewerFactory Members
		
		/// <summary>
		/// Left to subclasses; Create itself never consults it.
		/// </summary>
		public abstract bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes);
		
		public IEmbeddedDiffViewer Create(
			int nLeftProjectHandle,
			Guid leftObjectGuid,
			int nRightProjectHandle,
			Guid rightObjectGuid,
			bool bIgnoreWhitespace,
			bool bIgnoreComments,
			bool bIgnoreProperties,
			string stLeftLabel,
			string stRightLabel)
		{
			THostEmbeddedDiffViewer hostDiffViewer = this.CreateDiffViewer();
			
			TLadderImplementationObjectProvider provider = new TLadderImplementationObjectProvider();
			ILadderEmbeddedDiffViewer diffViewer = APEnvironment.CreateLadderEmbeddedDiffViewer();
			diffViewer.Initialize(
				new Locus(nLeftProjectHandle, leftObjectGuid),
				new Locus(nRightProjectHandle, rightObjectGuid),
				new CompareOptions(bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties),
				stLeftLabel,
				stRightLabel,
				provider);
			
			// Must follow Initialize, because subclasses read the loci, options and labels back
			// from the ladder viewer.
			this.InitializeHostDiffViewer(hostDiffViewer, diffViewer);
			
			return hostDiffViewer;
		}
		
		#endregion

		protected abstract THostEmbeddedDiffViewer CreateDiffViewer();
		
		protected abstract void InitializeHostDiffViewer(
			THostEmbeddedDiffViewer diffViewer,
			ILadderEmbeddedDiffViewer implementationDiffViewer);
	}
}
