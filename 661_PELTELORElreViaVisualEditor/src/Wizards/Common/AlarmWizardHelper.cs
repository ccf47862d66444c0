using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
    #region Actions
    /// <summary>
    /// Implements an action to replace the interface text of the visual object
    /// </summary>
    sealed class VisualInterfaceModificationAction : AbstractVisuAction
    {
        #region Fields

        /// <summary>
        /// Undo writes the old text and Redo the new one. Both are whole interface texts, not
        /// differences.
        /// </summary>
        string _stOldInterface;
        string _stNewInterface;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="editor">The visualeditor</param>
        /// <param name="stOldInterface">interface as it should be detected in Undo</param>
        /// <param name="stNewInterface">interface as it should be detected in Redo</param>
        internal VisualInterfaceModificationAction(VisualEditor editor, string stOldInterface, string stNewInterface)
            : base(editor)
        {
            _stOldInterface = stOldInterface;
            _stNewInterface = stNewInterface;
        }

        /// <summary>
        /// Returns null and changes nothing when the editor has no object to modify. Otherwise the
        /// text is replaced in full.
        /// </summary>
        private object Perform(string stInterfaceToSet)
        {
            IMetaObject metaObject = _editor.GetObjectToModify();
            if (metaObject != null)
            {
                IVisualObject visualObject = (IVisualObject)metaObject.Object;
                visualObject.Interface.Text = stInterfaceToSet;

                // Workaround to update non-interactive-Interfaceeditor, because it does not react to setting new Interface as text
                if (((IEngine)APEnvironment.Engine).Frame.EditorViewInFront is PELTELOR.ElreVia.VisualEditor.CompoundVisualEditor)
                {
                    // The reload happens only when the editor in front is a CompoundVisualEditor
                    // whose interface view is an IIECTextEditor2. In every other case the text is
                    // set without a reload.
                    IIECTextEditor2 iecTextEditor = ((PELTELOR.ElreVia.VisualEditor.CompoundVisualEditor)((IEngine)APEnvironment.Engine).Frame.EditorViewInFront).InterfaceEditorView as IIECTextEditor2;
                    if (iecTextEditor != null)
                    {
                        ((IEditor)iecTextEditor).Reload();
                    }
                }
                return visualObject;
            }
            return null;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Reset visual element interface to the old visual element interface
        /// </summary>
        /// <returns>object: the modified visual object or null</returns>
        public override object Undo()
        {
            return Perform(_stOldInterface);
        }

        /// <summary>
        /// Redo: set the new visual element interface
        /// </summary>
        /// <returns>object: the modified visual object or null</returns>
        public override object Redo()
        {
            return Perform(_stNewInterface);
        }
        public override string Description
        {
            get
            {
                // The action supplies an empty description.
                return string.Empty;
            }
        }

        #endregion Methods
    }
    #endregion Actions

    #region Types

    /// <summary>
    /// A position and size in short values, so each coordinate is limited to -32768 to 32767. Only
    /// SPosX can be changed after construction.
    /// </summary>
    public class ElementRectangle
    {
        public ElementRectangle(short sWidth, short sHeight, short sPosX, short sPosY)
        {
            this.SWidth = sWidth;
            this.SHeight = sHeight;
            this.SPosX = sPosX;
            this.SPosY = sPosY;
        }

        public short SWidth { get; private set; }

        public short SHeight { get; private set; }

        public short SPosX { get; set; }

        public short SPosY { get; private set; }
    }

    /// <summary>
    /// The values are fixed at construction: the element type, its text, the variable it toggles
    /// and the expression that deactivates its inputs.
    /// </summary>
    public class BoolTogglingElementConfiguration
    {
        public BoolTogglingElementConfiguration(string elementTypeName, string elementText, string variableToToggle, string deactivateInputsExpression)
        {
            this.ElementTypeName = elementTypeName;
            this.ElementText = elementText;
            this.VariableToToggle = variableToToggle;
            this.DeactivateInputsExpression = deactivateInputsExpression;
        }

        public string ElementTypeName { get; private set; }

        public string ElementText { get; private set; }

        public string VariableToToggle { get; private set; }

        public string DeactivateInputsExpression { get; private set; }
    }

    #endregion

}
