/*
 * Restricts a ladder diff factory to TObject instances that embed a declaration part plus a ladder
 * implementation.
 */
using System;
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ELREVIA.LadderEditor.Compare
{
	public abstract class AbstractLadderEmbeddedDiffViewerWithDeclPartFactory<TLadderImplemenationObjectProvider, THostEditor, TObject> :
		AbstractLadderEmbeddedDiffViewerFactory<TLadderImplemenationObjectProvider, THostEditor> 
		where TLadderImplemenationObjectProvider : ILadderImplementationObjectProvider, new()
		where THostEditor : IEmbeddedDiffViewer
	{
		#region IEmbeddedDiffViewerFactory Members
		
		public override bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Positions are fixed: the declaration sits at index 0 and the implementation at index
			// 1. A null array, any length other than 2, or swapped parts returns false, and the
			// null and length checks run before any index is read.
			return typeof (TObject).IsAssignableFrom(objectType) &&
				embeddedObjectTypes != null &&
				embeddedObjectTypes.Length == 2 &&
				typeof (IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]) &&
				typeof (ILadderImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]);
		}
		
		#endregion
	}
}
