/*
 * Builds the modeless editor for safety POUs whose implementation is NWL, and tells the host which
 * object shapes it can open. The host checks an object with AcceptsObjectType and then calls
 * Create. Create makes one SafetyPOUEditor and attaches two sub-editors to it: a declaration
 * editor and an NWL implementation editor. Each sub-editor gets an object provider that pulls its
 * part out of the edited POU. SafetyNWLPOUImplementationObjectProvider is the provider for the
 * implementation part.
 */
using System;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.Core.UndoExtensions;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Safety.VarDecl;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.NavigatorControl;


namespace PELTELOR.ElreVia.Safety.POU
{
    [StorageVersion("3.4.4.70")]
    [TypeGuid("{F9825ADD-9771-4007-8725-A8D4F60A130D}")]
    public class SafetyNWLPOUEditorFactory : IModelessEditorViewFactory
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SafetyNWLPOUEditorFactory()
        {
        }

        /// <summary>
        /// The name of the factory.
        /// </summary>
        public string Name { get { return StringsSafety.NWLPOUEditorFactory_Name; } }

        /// <summary>
        /// The description of the factory.
        /// </summary>
        public string Description { get { return StringsSafety.NWLPOUEditorFactory_Description; } }

        /// <summary>
        /// The small icon.
        /// </summary>
        public Icon SmallIcon { get { return APEnvironment.SafetyColors.Icons.SafetyIconNWL; } }

        /// <summary>
        /// The large icon.
        /// </summary>
        public Icon LargeIcon { get { return APEnvironment.SafetyColors.Icons.SafetyIconNWL; } }

        /// <summary>
        /// The check depends on position: the object must carry exactly two embedded types, the
        /// declaration at index 0 and the NWL implementation at index 1. A null array, a different
        /// count or a swapped order is rejected.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return typeof(ISafetyPOUObject).IsAssignableFrom(objectType) 
                && embeddedObjectTypes != null 
                && embeddedObjectTypes.Length == 2 
                && typeof(ISafetyVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0])
                && typeof(ISafetyNWLImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]);
        }

        /// <summary>
        /// Creates a new editor for editing a POU-object.
        /// </summary>
        /// <returns>The created editor.</returns>
        public IEditorView Create()
        {
            // The parent editor is created first, because each sub-editor's Initialize takes it as
            // an argument.
            SafetyPOUEditor result = new SafetyPOUEditor();

            SafetyVarDeclEditor declEditor = new SafetyVarDeclEditor();
            ISafetyVarDeclObjectProvider declObjectProvider = new InterfaceObjectProvider();
            declEditor.Initialize(result, declObjectProvider);

            ISafetyNWLImplementationObjectProvider editorObjectProvider = new SafetyNWLPOUImplementationObjectProvider();
            // The NWL editor instance comes from APEnvironment, not from a constructor here.
            ISafetyNWLEditor2 implEditor = APEnvironment.CreateSafetyNWLEditor();
            implEditor.Initialize(result, editorObjectProvider);

            // This runs only after both sub-editors have been initialized with the parent, so the
            // parent receives children that are already wired to it.
            result.Initialize(implEditor, declEditor);

            return result;
        }
    }

    class SafetyNWLPOUImplementationObjectProvider : ISafetyNWLImplementationObjectProvider
    {
        public SafetyNWLPOUImplementationObjectProvider()
        {
        }

        /// <summary>
        /// Returns the POU's Implementation only when the object is an ISafetyPOUObject and that
        /// implementation is NWL. Any other input, including null, throws ArgumentException rather
        /// than returning null.
        /// </summary>
        public ISafetyNWLImplementationObject GetSafetyNWLImplementationObject(IObject obj)
        {
            ISafetyPOUObject pou = obj as ISafetyPOUObject;
            if (pou != null && pou.Implementation is ISafetyNWLImplementationObject)
            {
                return (ISafetyNWLImplementationObject)pou.Implementation;
            }
            throw new ArgumentException("Wrong type.");
        }
    }
}
