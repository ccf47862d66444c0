using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodEditor;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.TransitionEditor;
using PELTELOR.ElreVia.ActionEditor;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ELREVIA.LadderObjectAP;

namespace PELTELOR.ELREVIA.LadderEditor {
	/// <summary>Base class for LadderEditor factories. This class is abstract.</summary>
	/// <typeparam name="TImplementationObjectProvider">The type of an object that provides the <see cref="ILadderImplementationObject"/> of an implementation object.</typeparam>
	/// <typeparam name="THostEditor">The type of the host editor.</typeparam>
	public abstract class AbstractLadderEditorFactory<TImplementationObjectProvider, THostEditor> : IModelessEditorViewFactory
		where TImplementationObjectProvider : ILadderImplementationObjectProvider, new()
		where THostEditor : IEditor, IEditorView {

		/// <summary>Returns whether this factory accepts the given object type.</summary>
		/// <param name="objectType">The object type to check.</param>
		/// <param name="embeddedObjectTypes">The types of the embedded objects to check, or null.</param>
		/// <returns>Whether this factory accepts the given object type.</returns>
		public abstract bool AcceptsObjectType( Type objectType, Type[] embeddedObjectTypes );

		/// <summary>Returns the object's name to display in the GUI.</summary>
		/// <value>The object's name to display in the GUI.</value>
		public string Name { get { return Resource.LadderEditorFactory_Name; } }

		/// <summary>Returns the object's description to display in the GUI.</summary>
		/// <value>The object's description to display in the GUI.</value>
		public string Description { get { return Resource.LadderEditorFactory_Desc; } }

		/// <summary>Returns the large icon representing the object.</summary>
		/// <value>The large icon representing the object.</value>
		public Icon LargeIcon {
			// This reuses the small icon, so subclasses provide only one icon and the two sizes
			// can never differ.
			get {
				return this.SmallIcon;
			}
		}

		/// <summary>Creates a <see cref="LadderEditor"/> for LD.</summary>
		/// <returns>The created <see cref="LadderEditor"/>.</returns>
		public IEditorView Create() {
			// The order matters. The host editor is created first, then LadderEditor.Initialize
			// receives it, and only after that is the host editor initialized with the ladder
			// editor. So when the host's Initialize runs, the ladder editor is already wired to
			// its host and its provider.
			THostEditor hostEditor = this.CreateEditor();
			LadderEditor editor = new LadderEditor();
			// A new provider is made for each editor through the new() constraint. Providers hold
			// no state, so creating one per editor costs little and keeps editors independent.
			TImplementationObjectProvider ladderImplementationObjectProvider = new TImplementationObjectProvider();
			editor.Initialize( hostEditor, ladderImplementationObjectProvider );
			this.InitializeHostEditor( hostEditor, editor );
			// The caller gets back the host editor, not the LadderEditor. The host is the view,
			// and the ladder editor sits inside it.
			return hostEditor;
		}

		/// <summary>Returns the icon for the object to display in the GUI in a small size.</summary>
		/// <value>The icon for the object to display in the GUI in a small size.</value>
		public abstract Icon SmallIcon { get; }

		/// <summary>Creates the host editor.</summary>
		/// <returns>The created host editor.</returns>
		protected abstract THostEditor CreateEditor();

		/// <summary>Initializes the host editor.</summary>
		/// <param name="editor">The host editor to initialize.</param>
		/// <param name="ladderEditor">The LadderEditor.</param>
		protected abstract void InitializeHostEditor( THostEditor editor, LadderEditor ladderEditor );

	}

	/// <summary>Base class for LadderEditor factories of objects which provide a VarDeclObject. This class is abstract.</summary>
	/// <typeparam name="TImplementationObjectProvider">The type of an object that provides the <see cref="ILadderImplementationObject"/> of an implementation object.</typeparam>
	/// <typeparam name="THostEditor">The type of the host editor.</typeparam>
	/// <typeparam name="TObject">The object type that can be handled by the factory.</typeparam>
	public abstract class AbstractLadderEditorWithDeclPartFactory<TImplementationObjectProvider, THostEditor, TObject> : AbstractLadderEditorFactory<TImplementationObjectProvider, THostEditor>
		where TImplementationObjectProvider : ILadderImplementationObjectProvider, new()
		where THostEditor : IEditor, IEditorView {

		#region AbstractLadderEditorFactory Members

		/// <summary>Returns whether this factory accepts the given object type.</summary>
		/// <param name="objectType">The object type to check.</param>
		/// <param name="embeddedObjectTypes">The types of the embedded objects to check, or null.</param>
		/// <returns>Whether this factory accepts the given object type.</returns>
		public override bool AcceptsObjectType( Type objectType, Type[] embeddedObjectTypes ) {
			// Exactly two embedded types are required, in a fixed order: the declaration first,
			// then the ladder implementation. If the list is null, has one or three entries, or
			// has the order swapped, the result is false. For example, an IPOUObject with
			// [IVarDeclObject, ILadderImplementationObject] is accepted, but one with
			// [ILadderImplementationObject] alone is rejected.
			return typeof( TObject ).IsAssignableFrom( objectType ) && embeddedObjectTypes != null && embeddedObjectTypes.Length == 2 && typeof( IVarDeclObject ).IsAssignableFrom( embeddedObjectTypes[0] ) && typeof( ILadderImplementationObject ).IsAssignableFrom( embeddedObjectTypes[1] );
		}

		#endregion
	}

	/// <summary>Base class for LadderEditor factories of objects which do not provide a VarDeclObject. This class is abstract.</summary>
	/// <typeparam name="TImplementationObjectProvider">The type of an object that provides the <see cref="ILadderImplementationObject"/> of an implementation object.</typeparam>
	/// <typeparam name="THostEditor">The type of the host editor.</typeparam>
	/// <typeparam name="TObject">The object type that can be handled by the factory.</typeparam>
	public abstract class AbstractLadderEditorWithoutDeclPartFactory<TImplementationObjectProvider, THostEditor, TObject> : AbstractLadderEditorFactory<TImplementationObjectProvider, THostEditor>
		where TImplementationObjectProvider : ILadderImplementationObjectProvider, new()
		where THostEditor : IEditor, IEditorView {

		#region AbstractLadderEditorFactory Members

		/// <summary>Returns whether this factory accepts the given object type.</summary>
		/// <param name="objectType">The object type to check.</param>
		/// <param name="embeddedObjectTypes">The types of the embedded objects to check, or null.</param>
		/// <returns>Whether this factory accepts the given object type.</returns>
		public override bool AcceptsObjectType( Type objectType, Type[] embeddedObjectTypes ) {
			// Exactly one embedded type is required, and it must be the ladder implementation. An
			// object that also embeds a declaration, which would make two entries, is rejected
			// here and is left to the factories that take a declaration part.
			return typeof( TObject ).IsAssignableFrom( objectType ) && embeddedObjectTypes != null && embeddedObjectTypes.Length == 1 && typeof( ILadderImplementationObject ).IsAssignableFrom( embeddedObjectTypes[0] );
		}

		#endregion
	}

	/// <summary>LadderEditor factory for POUs.</summary>
	[TypeGuid( "{669A9B8F-7EFF-4F33-B5A2-B0B5BC8CEC33}" )]
	public class LadderPOUEditorFactory : AbstractLadderEditorWithDeclPartFactory<LadderPOUImplementationObjectProvider, IPOUEditor, IPOUObject> {

		/// <summary>Returns the icon for POUs to display in the GUI in a small size.</summary>
		/// <value>The icon for POUs to display in the GUI in a small size.</value>
		public override Icon SmallIcon {
			get {
				return Resource.LD2Small;
			}
		}

		/// <summary>Creates the host editor.</summary>
		/// <returns>The created host editor.</returns>
		protected override IPOUEditor CreateEditor() {
			// The host editor comes from APEnvironment instead of being built with new, so the
			// host environment decides which concrete POU editor is used.
			return APEnvironment.CreatePOUEditor();
		}

		/// <summary>Initializes the host editor for POU.</summary>
		/// <param name="editor">The host editor to initialize.</param>
		/// <param name="ladderEditor">The LadderEditor.</param>
		protected override void InitializeHostEditor( IPOUEditor editor, LadderEditor ladderEditor ) {
			// This runs after the ladder editor has been initialized with this host. The call
			// order is fixed in the base class Create.
			editor.Initialize( ladderEditor );
		}

	}

	/// <summary>LadderEditor factory for actions.</summary>
	[TypeGuid( "{C2323D64-DB21-4867-B6DF-20C7E10DA045}" )]
	public class LadderActionEditorFactory : AbstractLadderEditorWithoutDeclPartFactory<LadderActionImplementationObjectProvider, IActionEditor, IActionObject> {

		/// <summary>Returns the icon for actions to display in the GUI in a small size.</summary>
		/// <value>The icon for actions to display in the GUI in a small size.</value>
		public override Icon SmallIcon {
			get {
				return Resource.LD2ActionSmall;
			}
		}

		/// <summary>Creates the host editor.</summary>
		/// <returns>The created host editor.</returns>
		protected override IActionEditor CreateEditor() {
			return APEnvironment.CreateActionEditor();
		}

		/// <summary>Initializes the host editor for actions.</summary>
		/// <param name="editor">The host editor to initialize.</param>
		/// <param name="ladderEditor">The LadderEditor.</param>
		protected override void InitializeHostEditor( IActionEditor editor, LadderEditor ladderEditor ) {
			editor.Initialize( ladderEditor );
		}

	}

	/// <summary>LadderEditor factory for methods.</summary>
	[TypeGuid( "{3357BCCC-2E80-4019-A65B-A3A8200F078E}" )]
	public class LadderMethodEditorFactory : AbstractLadderEditorWithDeclPartFactory<LadderMethodImplementationObjectProvider, IMethodEditor, IPOUMethodObject> {

		/// <summary>Returns the icon for methods to display in the GUI in a small size.</summary>
		/// <value>The icon for methods to display in the GUI in a small size.</value>
		public override Icon SmallIcon {
			get {
				return Resource.LD2MethodSmall;
			}
		}

		/// <summary>Creates the host editor.</summary>
		/// <returns>The created host editor.</returns>
		protected override IMethodEditor CreateEditor() {
			return APEnvironment.CreateMethodEditor();
		}

		/// <summary>Initializes the host editor for methods.</summary>
		/// <param name="editor">The host editor to initialize.</param>
		/// <param name="ladderEditor">The LadderEditor.</param>
		protected override void InitializeHostEditor( IMethodEditor editor, LadderEditor ladderEditor ) {
			editor.Initialize( ladderEditor );
		}

	}

	/// <summary>LadderEditor factory for property accessors.</summary>
	[TypeGuid( "{CB730B0B-A06A-41A3-8425-2023B2BEF063}" )]
	public class LadderPropertyAccessorEditorFactory : AbstractLadderEditorWithDeclPartFactory<LadderPropertyAccessorImplementationObjectProvider, IPropertyAccessorEditor, IPropertyAccessorObject> {

		/// <summary>Returns the icon for property accessors to display in the GUI in a small size.</summary>
		/// <value>The icon for property accessors to display in the GUI in a small size.</value>
		public override Icon SmallIcon {
			get {
				return Resource.LD2PropertySmall;
			}
		}

		/// <summary>Creates the host editor.</summary>
		/// <returns>The created host editor.</returns>
		protected override IPropertyAccessorEditor CreateEditor() {
			return APEnvironment.CreatePropertyAccessorEditor();
		}

		/// <summary>Initializes the host editor for property accessors.</summary>
		/// <param name="editor">The host editor to initialize.</param>
		/// <param name="ladderEditor">The LadderEditor.</param>
		protected override void InitializeHostEditor( IPropertyAccessorEditor editor, LadderEditor ladderEditor ) {
			editor.Initialize( ladderEditor );
		}

	}

	/// <summary>LadderEditor factory for transitions.</summary>
	[TypeGuid( "{6C6679D3-6EBF-46E8-B33B-2DE36F44477E}" )]
	public class LadderTransitionEditorFactory : AbstractLadderEditorWithoutDeclPartFactory<LadderTransitionImplementationObjectProvider, ITransitionEditor, ITransitionObject> {

		/// <summary>Returns the icon for transitions to display in the GUI in a small size.</summary>
		/// <value>The icon for transitions to display in the GUI in a small size.</value>
		public override Icon SmallIcon {
			get {
				return Resource.LD2TransitionSmall;
			}
		}

		/// <summary>Creates the host editor.</summary>
		/// <returns>The created host editor.</returns>
		protected override ITransitionEditor CreateEditor() {
			return APEnvironment.CreateTransitionEditor();
		}

		/// <summary>Initializes the host editor for transitions.</summary>
		/// <param name="editor">The host editor to initialize.</param>
		/// <param name="ladderEditor">The LadderEditor.</param>
		protected override void InitializeHostEditor( ITransitionEditor editor, LadderEditor ladderEditor ) {
			editor.Initialize( ladderEditor );
		}
	}
}
