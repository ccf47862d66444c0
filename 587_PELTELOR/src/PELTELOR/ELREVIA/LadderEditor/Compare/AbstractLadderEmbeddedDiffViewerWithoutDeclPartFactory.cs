/*
 * Restricts a ladder diff factory to TObject instances whose sole embedded part is a ladder
 * implementation, with no declaration part.
 */
using System;

using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ELREVIA.LadderEditor.Compare
{
	public abstract class AbstractLadderEmbeddedDiffViewerWithoutDeclPartFactory<TLadderImplemenationObjectProvider, THostEditor, TObject> :
		AbstractLadderEmbeddedDiffViewerFactory<TLadderImplemenationObjectProvider, THostEditor> 
		where TLadderImplemenationObjectProvider : ILadderImplementationObjectProvider, new()
		where THostEditor : IEmbeddedDiffViewer
	{
		#region IEmbeddedDiffViewerFactory Members
		
		public override bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// The null and length checks short-circuit first, so index 0 is read only on a
			// one-element array; an empty array yields false.
			return typeof (TObject).IsAssignableFrom(objectType) &&
				embeddedObjectTypes != null &&
				embeddedObjectTypes.Length == 1 &&
				typeof (ILadderImplementationObject).IsAssignableFrom(embeddedObjectTypes[0]);
		}
		
		#endregion
	}
}
