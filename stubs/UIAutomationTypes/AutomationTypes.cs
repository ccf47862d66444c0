// Stand-in for the UI Automation types (UIAutomationTypes; Mono has none): identifiers of automation
// properties, patterns and control types, each with a number of its own, and the pattern states. Called members only.
using System.Threading;

namespace System.Windows.Automation
{
    /// <summary>An automation property, pattern or control type, told apart by its number.</summary>
    public class AutomationIdentifier
    {
        private static int s_nLastId = 30000;

        internal AutomationIdentifier(string stProgrammaticName)
        {
            // Each identifier takes the next number from 30001 on, in the order its static field
            // is first initialized, so the Id of a given property can change with the order in
            // which these classes are first used; in UI Automation every identifier has a fixed
            // number of its own.
            Id = Interlocked.Increment(ref s_nLastId);
            ProgrammaticName = stProgrammaticName;
        }

        public int Id { get; }

        public string ProgrammaticName { get; }
    }

    public class AutomationProperty : AutomationIdentifier
    {
        internal AutomationProperty(string stName) : base(stName) { }
    }

    public class AutomationPattern : AutomationIdentifier
    {
        internal AutomationPattern(string stName) : base(stName) { }
    }

    public class ControlType : AutomationIdentifier
    {
        private ControlType(string stName) : base(stName) { }

        public static readonly ControlType Custom = new ControlType("ControlType.Custom");
    }

    public static class AutomationElementIdentifiers
    {
        public static readonly AutomationProperty NameProperty = new AutomationProperty("AutomationElement.NameProperty");
        public static readonly AutomationProperty ControlTypeProperty = new AutomationProperty("AutomationElement.ControlTypeProperty");
        public static readonly AutomationProperty ClassNameProperty = new AutomationProperty("AutomationElement.ClassNameProperty");
        public static readonly AutomationProperty LocalizedControlTypeProperty = new AutomationProperty("AutomationElement.LocalizedControlTypeProperty");
        public static readonly AutomationProperty AutomationIdProperty = new AutomationProperty("AutomationElement.AutomationIdProperty");
        public static readonly AutomationProperty IsKeyboardFocusableProperty = new AutomationProperty("AutomationElement.IsKeyboardFocusableProperty");
        public static readonly AutomationProperty IsControlElementProperty = new AutomationProperty("AutomationElement.IsControlElementProperty");
        public static readonly AutomationProperty IsContentElementProperty = new AutomationProperty("AutomationElement.IsContentElementProperty");
        public static readonly AutomationProperty IsEnabledProperty = new AutomationProperty("AutomationElement.IsEnabledProperty");
        public static readonly AutomationProperty IsGridPatternAvailableProperty = new AutomationProperty("AutomationElement.IsGridPatternAvailableProperty");
        public static readonly AutomationProperty IsGridItemPatternAvailableProperty = new AutomationProperty("AutomationElement.IsGridItemPatternAvailableProperty");
        public static readonly AutomationProperty IsValuePatternAvailableProperty = new AutomationProperty("AutomationElement.IsValuePatternAvailableProperty");
        public static readonly AutomationProperty IsExpandCollapsePatternAvailableProperty = new AutomationProperty("AutomationElement.IsExpandCollapsePatternAvailableProperty");
        public static readonly AutomationProperty IsSelectionItemPatternAvailableProperty = new AutomationProperty("AutomationElement.IsSelectionItemPatternAvailableProperty");
        public static readonly AutomationProperty IsInvokePatternAvailableProperty = new AutomationProperty("AutomationElement.IsInvokePatternAvailableProperty");
        public static readonly AutomationProperty HelpTextProperty = new AutomationProperty("AutomationElement.HelpTextProperty");
    }

    public static class GridPatternIdentifiers { public static readonly AutomationPattern Pattern = new AutomationPattern("GridPatternIdentifiers.Pattern"); }

    public static class GridItemPatternIdentifiers { public static readonly AutomationPattern Pattern = new AutomationPattern("GridItemPatternIdentifiers.Pattern"); }

    public static class ValuePatternIdentifiers { public static readonly AutomationPattern Pattern = new AutomationPattern("ValuePatternIdentifiers.Pattern"); }

    public static class TogglePatternIdentifiers { public static readonly AutomationPattern Pattern = new AutomationPattern("TogglePatternIdentifiers.Pattern"); }

    public static class ExpandCollapsePatternIdentifiers { public static readonly AutomationPattern Pattern = new AutomationPattern("ExpandCollapsePatternIdentifiers.Pattern"); }

    public static class SelectionItemPatternIdentifiers { public static readonly AutomationPattern Pattern = new AutomationPattern("SelectionItemPatternIdentifiers.Pattern"); }

    public static class InvokePatternIdentifiers { public static readonly AutomationPattern Pattern = new AutomationPattern("InvokePatternIdentifiers.Pattern"); }

    public static class SelectionPatternIdentifiers { public static readonly AutomationPattern Pattern = new AutomationPattern("SelectionPatternIdentifiers.Pattern"); }

    public enum ToggleState
    {
        Off,
        On,
        Indeterminate
    }

    public enum ExpandCollapseState
    {
        Collapsed,
        Expanded,
        PartiallyExpanded,
        LeafNode
    }
}
