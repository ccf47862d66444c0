/*
 * Builds the editor view for POU objects whose two embedded objects are a variable declaration
 * followed by an ST implementation, and provides its display name, description and icon. Create
 * takes a POU editor from APEnvironment and wraps it in an STEditor. It creates an IEC text
 * editor, initialized with the STEditor, this factory's icons and its POU text document provider.
 * That text editor is passed to the STEditor and the POU editor before the POU editor is returned.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.POUEditor;

namespace PELTELOR.ElreVia.STEditor
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid ("{C090110A-8624-4118-97BD-42EEB3D75BB4}")]
    public class STPOUEditorFactory : IModelessEditorViewFactory
    {
        public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
        {
            // The embedded types must come in the order declaration, then ST implementation, and
            // exactly two must be given. STPOUEmbeddedDiffViewerFactory applies the same test.
            return
                (typeof(IPOUObject).IsAssignableFrom(objectItfType) &&
                 embeddedObjectItfTypes != null && embeddedObjectItfTypes.Length == 2 &&
                 typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectItfTypes[0]) &&
                 typeof(ISTImplementationObject).IsAssignableFrom(embeddedObjectItfTypes[1]));
        }

        public Icon LargeIcon
        {
            // Both sizes reuse the small POU icon.
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "STPOUEditorFactory_Description"); }
        }

        public IEditorView Create()
        {
            // POU editor from POU editor package
            IPOUEditor pouEditor = APEnvironment.CreatePOUEditor();
            Debug.Assert(pouEditor != null);

            // IEC Extension for ST editor
            STEditor stEditor = new STEditor(pouEditor);

            {
                // IEC text editor from IEC text editor package
                IIECTextEditor textEditor = APEnvironment.CreateIECTextEditor();
                Debug.Assert(textEditor != null);
                // The text editor is initialized with this STEditor before either Initialize call
                // below hands it on. Monitoring is off and split children are supported.
                textEditor.Initialize(
                    stEditor, 
                    this.SmallIcon, 
                    this.LargeIcon, 
                    TEXT_DOCUMENT_PROVIDER,
                    MonitoringMode.NoMonitoring, 
                    true //bSupportsSplitChildren
                    );
                // Without this call the STEditor's Reload, SetObject and Save throw
                // ApplicationException.
                stEditor.Initialize(textEditor);
                pouEditor.Initialize(textEditor);
            }
            // The POU editor, which now holds the text editor, is the view given to the caller.
            return pouEditor;
        }

        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "STPOUEditorFactory_Name"); }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon (this.GetType(), "PELTELOR.ElreVia.STEditor.Resources.STPOUSmall.ico"); }
        }

        public static Guid TypeGuid
        {
            get
            {
                // Reflection lookup of this class's own TypeGuid attribute, which the [0] index
                // relies on.
                return ((PELTELOR.ElreVia.Core.Components.TypeGuidAttribute)typeof(STPOUEditorFactory).GetCustomAttributes(typeof(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute), false)[0]).Guid;
            }
        }

        #region Automation

        /// <summary>
        /// A single provider instance, separate from the one in STPOUEmbeddedDiffViewerFactory, is
        /// shared by all POU editors created here.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new STPOUTextDocumentProvider ();
 
        #endregion
    }
}
