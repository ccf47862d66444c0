/*
 * Builds the editor view for transition objects whose single embedded object is an ST
 * implementation, and supplies its name, description and icon. Create takes a transition editor
 * from APEnvironment and wraps it in an STEditor. It creates an IEC text editor, initialized with
 * that STEditor, this factory's icons and its transition text document provider. The text editor
 * is then given to both the STEditor and the transition editor, and the transition editor is
 * returned. Strings and the icon come from the engine's resource manager on each read.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TransitionEditor;
using PELTELOR.ElreVia.TransitionObject;

namespace PELTELOR.ElreVia.STEditor
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid ("{1ECD5773-907C-4994-83F3-4DB1C6D6301E}")]
    public class STTransitionEditorFactory : IModelessEditorViewFactory
    {
        public IEditorView Create()
        {
            // Transition editor from transition editor package
            ITransitionEditor transitionEditor = APEnvironment.CreateTransitionEditor();
            Debug.Assert(transitionEditor != null);

            // IEC Extension for ST editor
            STEditor stEditor = new STEditor(transitionEditor);

            {
                // IEC text editor from IEC text editor package
                IIECTextEditor textEditor = APEnvironment.CreateIECTextEditor();
                Debug.Assert(textEditor != null);
                // The text editor must be initialized before both Initialize calls below receive
                // it. Monitoring is off and split children are supported for every ST transition
                // editor.
                textEditor.Initialize(
                    stEditor,
                    this.SmallIcon,
                    this.LargeIcon,
                    TEXT_DOCUMENT_PROVIDER,
                    MonitoringMode.NoMonitoring,
                    true //bSupportsSplitChildren
                    );
                // The STEditor's Reload, SetObject and Save throw ApplicationException until this
                // call has stored the text editor.
                stEditor.Initialize(textEditor);
                transitionEditor.Initialize(textEditor);
            }
            // The transition editor, not the STEditor, is the view the caller receives.
            return transitionEditor;
        }

        public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
        {
            // Like the action factory, this requires exactly one embedded type, which must be an
            // ST implementation. A null array or a declaration plus implementation pair returns
            // false.
            return
                (typeof(ITransitionObject).IsAssignableFrom(objectItfType) &&
                 embeddedObjectItfTypes != null && embeddedObjectItfTypes.Length == 1 &&
                 typeof(ISTImplementationObject).IsAssignableFrom(embeddedObjectItfTypes[0]));
        }

        public Icon LargeIcon
        {
            // The large icon is the same small transition icon.
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "STTransitionEditorFactory_Description"); }
        }

        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "STTransitionEditorFactory_Name"); }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.STEditor.Resources.STTransitionSmall.ico"); }
        }

        public static Guid TypeGuid
        {
            get
            {
                // Reflection lookup of the TypeGuid attribute declared on this class, without
                // inheritance; the [0] index relies on it.
                return ((PELTELOR.ElreVia.Core.Components.TypeGuidAttribute)typeof(STTransitionEditorFactory).GetCustomAttributes(typeof(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute), false)[0]).Guid;
            }
        }

        #region Automation

        /// <summary>
        /// A single transition text document provider is shared by every editor this factory
        /// creates.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new STTransitionTextDocumentProvider ();

        #endregion
    }
}
