using System;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor
{
    /// <summary>
    /// A ITreeTableViewEditor implementation that provides a button as editor for the cell
    /// </summary>
    internal class FrameReferenceRendererEditor : ButtonRendererEditorBase
    {
        /// <summary>
        /// The button caption is "Configure" and the executor it runs opens camera configuration
        /// through a standard command.
        /// </summary>
        internal FrameReferenceRendererEditor()
            : base( "Configure", new Executor() )
        {
        }

        #region Private implementation of abstract base class Execute

        /// <summary>Use the CommandManager to execute the standard command.</summary>
        protected override void Execute(IButtonActionExecuterBase executer)
        {
            // The base class passes back the executor given to the constructor, so the cast holds
            // for any instance built here.
            Executor myExec = (executer as Executor);
            Debug.Assert(myExec != null, "myExec != null");
            myExec.Execute();
        }
        #endregion

        #region AcceptEdit überschreiben

        /// <summary>
        /// Returns the marker string which makes the view raise the property changed event.
        /// </summary>
        /// <param name="nodeDescription">description of the node that the editor is editing</param>
        /// <param name="control">the editor control that is active</param>
        /// <returns>the marker string</returns>
        public override object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            // bug 4446
            // ugly hack, see bug 3454 fix in ObjectManager/ObjectFile.cs:
            // IRaisePropertiesChanged is asked for by the ITreeModelAdapter object which serves this editor, 
            // but in a environment build by the GVL editor it must be the current GVL editor using this
            // TreeTableEditor function to "raise" the property changed event... therefore:
            // Maybe somebody else uses the other cell editor functionality, so build
            // a UGLY HARDCODED STRING HERE, which is parsed in treeTableView
            return "UGLYHACK_RaisePropertiesChanged_{6490893A-F058-4F9C-93A6-179A743A27E5}";
        }
        #endregion

        #region inner class Executor

        /// <summary>
        /// The simple action execurter for the cell (renderer) editor
        /// </summary>
        private class Executor : IButtonActionExecuterSimple, IButtonActionExecuterBase
        {
            /// <summary>
            /// execute the standard command for editing the cameras
            /// </summary>
            public void Execute()
            {
                // The wait cursor is reset in finally so it is restored even if the command
                // throws.
                try
                {
                    APEnvironment.FrameForm.Cursor = Cursors.WaitCursor;

                    // StandardCommand ausführen
                    ICommandManager2 manager = APEnvironment.Engine.CommandManager as ICommandManager2;
                    // Without the extended command manager interface the click silently does
                    // nothing.
                    if (manager != null)
                        manager.ExecuteStandardCommand(new Guid("{0042D1D1-EF6F-42F2-840D-BAF6BD55545F}"), false);
                }
                finally
                {
                    APEnvironment.FrameForm.Cursor = Cursors.Default;
                }
            }
        }
        #endregion

    }
}
