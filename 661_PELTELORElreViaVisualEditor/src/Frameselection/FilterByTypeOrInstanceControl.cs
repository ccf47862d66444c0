/*
 * Provides a filter whose input is a single-line IEC editor with input assistance for variables
 * and structured types, and which can turn the typed text into a parameter assignment for a found
 * frame. OnLoad creates the editor inside _filterPanel and only then calls the base OnLoad, which
 * subscribes to text changes and reads FilterControl, so the editor must already exist. When the
 * base class builds a NodeInfo for a find-result node, it calls DeriveAssignmentInfo. That method
 * resolves the filter text through FrameArgumentTypeMatcher and compares the resulting type with
 * the node's parameter types.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using VisuUtilities;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    public partial class FilterByTypeOrInstanceControl : FilterControlBase
    {
        /// <summary>
        /// Stays null in design mode and until OnLoad has run, so FilterControl and
        /// DeriveAssignmentInfo are only usable after the control has loaded.
        /// </summary>
        private ISingleLineIECTextEditor _intellisenseControl;

        public FilterByTypeOrInstanceControl()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
	        // The base OnLoad also returns early in design mode, so nothing reads the null editor
	        // there.
	        if (!GUIUtils.IsInDesignMode(this))
	        {
	            CreateIntellisenseFilterControl();
	        }
            // Must come after the editor is created, because the base OnLoad calls
            // AttachToFilterControl and UpdateControlStates, and both go through the editor.
            base.OnLoad (e);
        }

        /// <summary>
        /// Replaces the base subscription to FilterControl.TextChanged with the editor's own
        /// TextChanged event.
        /// </summary>
        protected override void AttachToFilterControl()
        {
            Debug.Assert(_intellisenseControl != null, "_intellisenseControl != null");
            ISingleLineIECTextEditor3 slte3 = _intellisenseControl as ISingleLineIECTextEditor3;
            // If the editor does not implement ISingleLineIECTextEditor3, no handler is attached
            // and typing never switches the content view.
            if(slte3 != null)
            {
                slte3.TextChanged += FilterTextChanged;
            }
        }

        void CreateIntellisenseFilterControl()
        {
            Debug.Assert(_host != null, "_host != null");
            // Needs SetContext to have been called, because the host supplies the project and
            // object for which input assistance is offered.
            _intellisenseControl = IntellisenseUtils.FillWithIntellisenseControl(_filterPanel, _host.ProjectHandle, _host.ObjectGuid, InputAssistantCategories);
            Debug.Assert(_intellisenseControl != null, "_intellisenseControl != null");
            Debug.Assert(_intellisenseControl.Control != null, "_intellisenseControl.Control != null");

            Control slteCtrl = _intellisenseControl.Control;
            slteCtrl.Font = _filterPanel.Font;
            ISingleLineIECTextEditor7 slte7 = _intellisenseControl as ISingleLineIECTextEditor7;
            if(slte7 != null)
            {
                // The extended settings are applied only when the editor implements
                // ISingleLineIECTextEditor7; otherwise the editor keeps its own defaults.
                slte7.CueEvenIfFocused = true;
                slte7.CueText = global::PELTELOR.ElreVia.VisualEditor.Strings.FrameSelectionFilterHint;
                // Tab is not taken by the editor, while Enter and Escape are.
                slte7.AcceptsTab = false;
                slte7.AcceptsEnter = slte7.AcceptsEscape = true;
            }
        }

        /// <summary>
        /// Builds a new pair of categories on every read.
        /// </summary>
        IInputAssistantCategory[] InputAssistantCategories
        {
            get
            {
                return new IInputAssistantCategory[]{
                    APEnvironment.CreateVariablesInputAssistantCategory(),
                    APEnvironment.CreateStructuredTypesInputAssistantCategory()
                };
            }
        }

        /// <summary>
        /// Returns an assignment only if all of these hold: a precompile context exists, the node
        /// is a FrameSelVisuNodeMetaObjectStub navigator, the text names a variable rather than a
        /// type, and exactly one parameter has the same normalized type. Example: the text is a
        /// variable of type FB_Motor, and the node has parameters drive: FB_Motor and speed: INT.
        /// Then only drive matches, and the result assigns the text to drive.
        /// </summary>
        protected override FrameParameterAssignmentInfo DeriveAssignmentInfo(FrameSelVisuNodeMetaObjectStub nodeSrc)
        {
            Debug.Assert(_host != null, "_host != null");
            FrameSelVisuNodeNavigator nodeNav = nodeSrc as FrameSelVisuNodeNavigator;
            if(_host.Precom != null && nodeNav != null)
            {
                var matcher = new FrameArgumentTypeMatcher(_host.Precom);
                bool isVariable;
                var type = matcher.GetTypeOfTypeStringOrInstancePath(_intellisenseControl.Text, out isVariable);
                if(type != null && isVariable)
                {
                    // Types are compared by normalized name, so qualified and unqualified
                    // spellings of the same type are treated as equal.
                    var fuqFilterType = matcher.NormalizeType(type);
                    string matchingParamName = null;
                    foreach(var param in nodeNav.ParameterVars)
                    {
                        var paramType = matcher.GetTypeOfTypeString(param.Type);
                        if(paramType != null)
                        {
                            var fuqParamType = matcher.NormalizeType(paramType);
                            if(fuqFilterType == fuqParamType)
                            {
                                // A second parameter of the same type makes the target ambiguous,
                                // so no assignment is proposed.
                                if (matchingParamName != null)
                                    return null; // ambiguous match
                                matchingParamName = param.Name;
                            }
                        }
                    }

                    if (matchingParamName != null)
                        return new FrameParameterAssignmentInfo(matchingParamName, _intellisenseControl.Text);
                }
            }

            return null;
        }

        #region FilterControlBase-Members
        /// <summary>
        /// Valid only after OnLoad has created the editor.
        /// </summary>
        public override Control FilterControl
        {
            get { return _intellisenseControl.Control; }
        }

        protected override Panel ContentPanel
        {
            get { return _availablePanel; }
        }

        protected override TreeTableView FindView
        {
            get { return _ttvFilter; }
        }

        protected override Control DeleteFilter
        {
            get { return _deleteFilter; }
        }

        protected override FindVisuFlags FindFlags
        {
            get { return FindVisuFlags.ByTypeOrInstance; }
        }
        #endregion
    }
}
