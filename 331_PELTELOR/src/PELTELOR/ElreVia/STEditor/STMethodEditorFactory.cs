/*
 * Builds the editor view for method objects whose embedded objects are a variable declaration
 * followed by an ST implementation, and supplies the name, description and icon for it. Create
 * takes a method editor from APEnvironment and wraps it in an STEditor. It then creates an IEC
 * text editor, initialized with that STEditor, this factory's icons and its method text document
 * provider, and gives the text editor to both the STEditor and the method editor. The caller
 * receives the method editor as the view.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.MethodEditor;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.STEditor
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid ("{5E45E233-9A5B-4a16-BAED-3F44A770577E}")]
    public class STMethodEditorFactory : IModelessEditorViewFactory
    {
        public IEditorView Create()
        {
            // Method editor from method editor package
            IMethodEditor methodEditor = APEnvironment.CreateMethodEditor();
            Debug.Assert(methodEditor != null);

            // IEC Extension for ST editor
            STEditor stEditor = new STEditor(methodEditor);

            {
                // IEC text editor from IEC text editor package
                IIECTextEditor textEditor = APEnvironment.CreateIECTextEditor();
                Debug.Assert(textEditor != null);
                // Initializing the text editor first means both Initialize calls below receive a
                // ready text editor. Monitoring is off and split children are supported for every
                // ST method editor.
                textEditor.Initialize(
                    stEditor,
                    this.SmallIcon,
                    this.LargeIcon,
                    TEXT_DOCUMENT_PROVIDER,
                    MonitoringMode.NoMonitoring,
                    true //bSupportsSplitChildren
                    );
                // The STEditor needs the text editor before Reload, SetObject or Save are used;
                // otherwise they throw ApplicationException.
                stEditor.Initialize(textEditor);
                methodEditor.Initialize(textEditor);
            }
            // The view handed back is the method editor, not the STEditor or the text editor.
            return methodEditor;
        }

        public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
        {
            // The order matters: the declaration must come first and the ST implementation second.
            // A swapped pair, a null array or any count other than two returns false.
            return
                (typeof(IPOUMethodObject).IsAssignableFrom(objectItfType) &&
                 embeddedObjectItfTypes != null && embeddedObjectItfTypes.Length == 2 &&
                 typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectItfTypes[0]) &&
                 typeof(ISTImplementationObject).IsAssignableFrom(embeddedObjectItfTypes[1]));
        }

        public Icon LargeIcon
        {
            // Both icon sizes come from the small icon resource.
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "STMethodEditorFactory_Description"); }
        }

        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "STMethodEditorFactory_Name"); }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.STEditor.Resources.STMethodSmall.ico"); }
        }

        public static Guid TypeGuid
        {
            get
            {
                // Reads this class's TypeGuid attribute by reflection without inheritance. The [0]
                // index relies on the attribute declared on this class.
                return ((PELTELOR.ElreVia.Core.Components.TypeGuidAttribute)typeof(STMethodEditorFactory).GetCustomAttributes(typeof(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute), false)[0]).Guid;
            }
        }

        #region Automation

        /// <summary>
        /// A single method text document provider is shared by all editors this factory creates.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new STMethodTextDocumentProvider ();

        #endregion
    }
}
