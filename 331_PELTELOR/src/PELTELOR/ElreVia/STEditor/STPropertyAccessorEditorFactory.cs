/*
 * Builds the editor view for property accessor objects whose embedded objects are a variable
 * declaration followed by an ST implementation, and supplies its name, description and icon.
 * Create takes a property accessor editor from APEnvironment and wraps it in an STEditor. It
 * creates an IEC text editor, initialized with that STEditor, this factory's icons and an accessor
 * text document provider. The text editor is handed to both the STEditor and the accessor editor,
 * and the accessor editor is returned as the view.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.STEditor
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid ("{f8cec5ba-df4b-47c9-bf62-6f3692abd2e0}")]
    public class STPropertyAccessorEditorFactory : IModelessEditorViewFactory
    {
        public IEditorView Create()
        {
            // Property accessor editor from property editor package
            IPropertyAccessorEditor propertyAccessorEditor = APEnvironment.CreatePropertyAccessorEditor();
            Debug.Assert(propertyAccessorEditor != null);

            // IEC Extension for ST editor
            STEditor stEditor = new STEditor(propertyAccessorEditor);

            {
                // IEC text editor from IEC text editor package
                IIECTextEditor textEditor = APEnvironment.CreateIECTextEditor();
                Debug.Assert(textEditor != null);
                // The text editor is set up before both Initialize calls below receive it.
                // Monitoring is off and split children are supported for every accessor editor.
                textEditor.Initialize(
                    stEditor,
                    this.SmallIcon,
                    this.LargeIcon,
                    TEXT_DOCUMENT_PROVIDER,
                    MonitoringMode.NoMonitoring,
                    true //bSupportsSplitChildren
                    );
                // Until the STEditor has the text editor, its Reload, SetObject and Save throw
                // ApplicationException.
                stEditor.Initialize(textEditor);
                propertyAccessorEditor.Initialize(textEditor);
            }
            return propertyAccessorEditor;
        }

        public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
        {
            // Accepts only an accessor object with exactly two embedded types: a declaration first
            // and an ST implementation second. Any other count, order or a null array returns
            // false.
            return
                (typeof(IPropertyAccessorObject).IsAssignableFrom(objectItfType) &&
                 embeddedObjectItfTypes != null && embeddedObjectItfTypes.Length == 2 &&
                 typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectItfTypes[0]) &&
                 typeof(ISTImplementationObject).IsAssignableFrom(embeddedObjectItfTypes[1]));
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            // The resource keys use the STPropertyEditorFactory prefix rather than this class's
            // name, so the entries looked up in Strings carry that prefix.
            get { return APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "STPropertyEditorFactory_Description"); }
        }

        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "STPropertyEditorFactory_Name"); }
        }

        public Icon SmallIcon
        {
            // Icons are loaded through the resource manager on each read, and LargeIcon returns
            // this same small icon.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType (), "PELTELOR.ElreVia.STEditor.Resources.STPropertyAccessorSmall.ico"); }
        }

        public static Guid TypeGuid
        {
            get 
            {
                // Reads this class's own TypeGuid attribute by reflection; the [0] index relies on
                // it being declared here.
                return ((PELTELOR.ElreVia.Core.Components.TypeGuidAttribute)typeof(STPropertyAccessorEditorFactory).GetCustomAttributes(typeof(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute), false)[0]).Guid;
            }
        }

        #region Automation

        /// <summary>
        /// Uses the accessor text document provider, shared by all editors this factory creates.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new AccessorTextDocumentProvider ();

        #endregion
    }
}
