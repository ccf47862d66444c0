/*
 * Builds the editor view for action objects whose single embedded object is an ST implementation,
 * and supplies the name, description and icon shown for it. Create wires three parts: the action
 * editor from APEnvironment, an STEditor that wraps it, and an IEC text editor. The text editor is
 * initialized with the STEditor as its editor, plus this factory's icons and text document
 * provider. The STEditor and the action editor then both receive that text editor, and the action
 * editor is returned as the view. Strings and icons are read through the engine's resource manager
 * on each access.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.ActionEditor;
using PELTELOR.ElreVia.POUEditor;

namespace PELTELOR.ElreVia.STEditor
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid ("{4A5A6239-D146-4962-A6F8-47285E083FDB}")]
    public class STActionEditorFactory : IModelessEditorViewFactory
    {
        public IEditorView Create()
        {
            // Action editor from action editor package
            IActionEditor actionEditor = APEnvironment.CreateActionEditor();
            Debug.Assert(actionEditor != null);

            // IEC Extension for ST editor
            STEditor stEditor = new STEditor(actionEditor);

            {
                // IEC text editor from IEC text editor package
                IIECTextEditor textEditor = APEnvironment.CreateIECTextEditor();
                Debug.Assert(textEditor != null);
                // The text editor has to be initialized before the two Initialize calls below,
                // since both receive it. Monitoring is off and split children are supported for
                // every ST action editor.
                textEditor.Initialize(
                    stEditor,
                    this.SmallIcon,
                    this.LargeIcon,
                    TEXT_DOCUMENT_PROVIDER,
                    MonitoringMode.NoMonitoring,
                    true //bSupportsSplitChildren
                    );
                // Until this runs, STEditor's Reload, SetObject and Save throw
                // ApplicationException, so it must happen before the view is used.
                stEditor.Initialize(textEditor);
                actionEditor.Initialize(textEditor);
            }
            // The caller gets the action editor as the view, not the STEditor or the text editor.
            return actionEditor;
        }

        public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
        {
            // Accepts only an action object with exactly one embedded type, and that type must be
            // an ST implementation. A null array or two embedded types returns false.
            return
                (typeof(IActionObject).IsAssignableFrom(objectItfType) &&
                 embeddedObjectItfTypes != null && embeddedObjectItfTypes.Length == 1 &&
                 typeof(ISTImplementationObject).IsAssignableFrom(embeddedObjectItfTypes[0]));
        }

        public Icon LargeIcon
        {
            // Both icon sizes use the same small icon resource.
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "STActionEditorFactory_Description"); }
        }

        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "STActionEditorFactory_Name"); }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.STEditor.Resources.STActionSmall.ico"); }
        }

        public static Guid TypeGuid
        {
            get
            {
                // Reads this class's TypeGuid attribute by reflection. Passing false for inherit
                // keeps the lookup to the attribute declared here, and the [0] index relies on
                // that attribute being present.
                return ((PELTELOR.ElreVia.Core.Components.TypeGuidAttribute)typeof(STActionEditorFactory).GetCustomAttributes(typeof(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute), false)[0]).Guid;
            }
        }

        #region Automation

        /// <summary>
        /// A single provider instance is shared by every editor this factory creates.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new STActionTextDocumentProvider ();

        #endregion
    }
}
