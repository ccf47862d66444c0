using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities.Localization;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Compiler;

namespace PELTELOR.ElreVia.VarDeclObject
{
	/// <summary>
	/// Erlaubt bidirektionales Mergen von VarDeclObject.
	/// </summary>
	[TypeGuid("{e53adf2c-e40c-4941-95ea-820adb481326}")]
	public class VarDeclObject3WayMerger
		: IEmbeddedObject3WayMerger
	{
		/// <summary>
		/// Akzeptiert dieser Merger den Typ des Objektes?
		/// </summary>
		public bool AcceptsObjectType(Type embeddedObjectType)
		{
			return ((embeddedObjectType != null) &&
					(typeof(ITextVarDeclObject).IsAssignableFrom(embeddedObjectType)));
		}

		/// <summary>
		/// Gibt die unterstützten Merging-Methoden zurück.
		/// </summary>
		public MergeFlags GetSupportedMergeFlags( Type embeddedObjectType )
		{
			// Reports whatever the line-based merger supports, whatever the object type.
			return APEnvironment.LineBasedText3WayMerger.SupportedMergeFlags;
		}

		/// <summary>
		/// Führt ein Merge aus.
		/// </summary>
		public MergeResult Merge( MergeFlags flags, IEmbeddedObject destinationObject, IEmbeddedObject baseObject, IEmbeddedObject incomingObject )
		{			
			// The casts assume all three objects passed AcceptsObjectType; a different type throws
			// InvalidCastException.
			string		stDestinationDecl = ((ITextVarDeclObject)destinationObject).TextDocument.Text;
			string		stBaseDecl = ((ITextVarDeclObject)baseObject).TextDocument.Text;
			string		stIncommingDecl = ((ITextVarDeclObject)incomingObject).TextDocument.Text;

			// The merger gets the destination text by ref and may replace it with the merged
			// result.
			MergeResult	nMergeRes = APEnvironment.LineBasedText3WayMerger.Merge( flags, ref stDestinationDecl, stBaseDecl, stIncommingDecl );
			
			// Respond to CancelledWithConflicts if the destination text has changed only!
			//
			if (nMergeRes != MergeResult.Conflict )
			{
				((ITextVarDeclObject)destinationObject).TextDocument.Text = stDestinationDecl;
			}
			
			// The caller gets the merger's result unchanged, including CancelledWithConflicts when
			// nothing was written.
			return	nMergeRes;
		}

		/// <summary>
		/// Same as the three-way overload, but an older text is handed to the merger as a fourth
		/// input.
		/// </summary>
		public MergeResult Merge(MergeFlags flags, IEmbeddedObject destinationObject, IEmbeddedObject baseObject, IEmbeddedObject incomingObject, IEmbeddedObject olderObject)
		{
			string stDestinationDecl = ((ITextVarDeclObject)destinationObject).TextDocument.Text;
			string stBaseDecl = ((ITextVarDeclObject)baseObject).TextDocument.Text;
			string stIncommingDecl = ((ITextVarDeclObject)incomingObject).TextDocument.Text;
			string stOlderDecl = ((ITextVarDeclObject)olderObject).TextDocument.Text;

			// The older text is only passed through here; how it affects the merge depends on the
			// merger.
			MergeResult nMergeRes = APEnvironment.LineBasedText3WayMerger.Merge(flags, ref stDestinationDecl, stBaseDecl, stIncommingDecl, stOlderDecl);

			// Respond to CancelledWithConflicts if the destination text has changed only!
			//
			if (nMergeRes != MergeResult.Conflict)
			{
				((ITextVarDeclObject)destinationObject).TextDocument.Text = stDestinationDecl;
			}

			// Only a non-cancelled result has been written back into the destination document.
			return nMergeRes;
		}
	}
}
