/*
 * Resolves the ladder implementation object behind an editor object. The abstract base checks the
 * object against its type parameter, asks the subclass for that object's implementation, and casts
 * the result to ILadderImplementationObject. Each sealed subclass reads the Implementation
 * property of one object kind: POU, action, method, property accessor or transition.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ELREVIA.LadderObjectAP;

namespace PELTELOR.ELREVIA.LadderEditor {
	/// <summary>
	/// Subclasses only map a typed object to its implementation; all type checking and failure
	/// handling stay in GetLadderImplementationObject.
	/// </summary>
	public abstract class AbstractLadderImplementationObjectProvider<TObject> : ILadderImplementationObjectProvider {

		/// <summary>
		/// This is called only after obj has passed the type test, so an override receives a
		/// non-null instance of TObject.
		/// </summary>
		protected abstract IImplementationObject GetImplementationObject( TObject obj );

		#region ILadderImplementationObjectProvider Members

		public ILadderImplementationObject GetLadderImplementationObject( IObject obj ) {
			// An is test is false for null, so a null obj falls through to the exception below.
			if( obj is TObject ) {
				TObject actObj = (TObject)obj;
				// An as cast yields null both when the implementation is not a ladder
				// implementation and when it is null.
				ILadderImplementationObject ladderImplObj = this.GetImplementationObject( actObj ) as ILadderImplementationObject;
				if( ladderImplObj != null ) {
					return ladderImplObj;
				}
			}
			// A wrong object type and a non-ladder or missing implementation both end here with
			// the same message. The method never returns null.
			throw new ArgumentException( "Wrong type." );
		}

		#endregion

	}

	/// <summary>Returns the <see cref="ILadderImplementationObject"/> of a POU.</summary>
	public sealed class LadderPOUImplementationObjectProvider : AbstractLadderImplementationObjectProvider<IPOUObject> {

		protected override IImplementationObject GetImplementationObject( IPOUObject obj ) {
			return obj.Implementation;
		}

	}

	/// <summary>Returns the <see cref="ILadderImplementationObject"/> of an action.</summary>
	public sealed class LadderActionImplementationObjectProvider : AbstractLadderImplementationObjectProvider<IActionObject> {

		protected override IImplementationObject GetImplementationObject( IActionObject obj ) {
			return obj.Implementation;
		}

	}

	/// <summary>Returns the <see cref="ILadderImplementationObject"/> of a method.</summary>
	public sealed class LadderMethodImplementationObjectProvider : AbstractLadderImplementationObjectProvider<IPOUMethodObject> {

		protected override IImplementationObject GetImplementationObject( IPOUMethodObject obj ) {
			return obj.Implementation;
		}

	}

	/// <summary>Returns the <see cref="ILadderImplementationObject"/> of a property accessor.</summary>
	public sealed class LadderPropertyAccessorImplementationObjectProvider : AbstractLadderImplementationObjectProvider<IPropertyAccessorObject> {

		protected override IImplementationObject GetImplementationObject( IPropertyAccessorObject obj ) {
			return obj.Implementation;
		}

	}

	/// <summary>Returns the <see cref="ILadderImplementationObject"/> of a transition.</summary>
	public sealed class LadderTransitionImplementationObjectProvider : AbstractLadderImplementationObjectProvider<ITransitionObject> {

		protected override IImplementationObject GetImplementationObject( ITransitionObject obj ) {
			return obj.Implementation;
		}

	}

}
