/*
 * Root UI Automation provider for a CompoundVisualEditor. Fixed properties mark it as a custom,
 * keyboard-focusable control element, and its window handle is the editor's. Its single child is a
 * VisualEditorUIAProvider over the compound editor's VisualEditor with runtime id 0.
 * VisualElemUIAProvider reaches the editor through CompoundEditor to compute screen rectangles.
 */
using System;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using PELTELOR.ElreVia.Controls.Common;
using VisualEditorControl = PELTELOR.ElreVia.VisualEditor.VisualEditor;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// UIA provider for CompoundVisualEditorControl.
    /// </summary>
    internal class UIAProvider : AbstractFragmentRootProvider
    {
        private readonly CompoundVisualEditor _cve;

        internal UIAProvider(CompoundVisualEditor cve)
        {
            System.Diagnostics.Debug.Assert(cve != null, "cve != null");
            _cve = cve;

            AddStaticProperty(AutomationElementIdentifiers.ControlTypeProperty.Id, ControlType.Custom.Id);
            AddStaticProperty(AutomationElementIdentifiers.LocalizedControlTypeProperty.Id, "CompoundVisualEditor");
            AddStaticProperty(UIAUtils.ProviderDescriptionPropertyId, "UI Automation Provider for CompoundVisualEditor");
            AddStaticProperty(AutomationElementIdentifiers.HelpTextProperty.Id, "CompoundVisualEditor is a control for editing visualizations");
            AddStaticProperty(AutomationElementIdentifiers.AutomationIdProperty.Id, "UIACompoundVisualEditor");
            AddStaticProperty(AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id, true);
            AddStaticProperty(AutomationElementIdentifiers.IsControlElementProperty.Id, true);
        }

        internal CompoundVisualEditor CompoundEditor
        {
            get { return _cve; }
        }

        protected override string GetName()
        {
            return "CompoundVisualEditor";
        }

        public override object GetPatternProvider(int patternId)
        {
            // SelectionPattern
            if (patternId == SelectionPatternIdentifiers.Pattern.Id)
            {
                return this;
            }

            return base.GetPatternProvider(patternId);
        }

        protected override System.IntPtr GetWindowHandle()
        {
            return _cve.Handle;
        }

        public override object GetPropertyValue(int propertyId)
        {
            return base.GetPropertyValue(propertyId);
        }


        protected override IRawElementProviderFragment GetFirstChild()
        {
            // A new child provider is created on every call; id 0 becomes the first part of every
            // runtime id below it.
            return new VisualEditorUIAProvider(_cve.VisualEditor, this, 0);
        }
        
        protected override IRawElementProviderFragment GetLastChild()
        {
            // Same as GetFirstChild, since the editor is the only child.
            return new VisualEditorUIAProvider(_cve.VisualEditor, this, 0);
        }
        
        /// <summary>
        /// Hit testing finds no element, so lookups by screen point resolve to nothing in this
        /// tree.
        /// </summary>
        public override IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
        {
            return null;
        }
    }
}
