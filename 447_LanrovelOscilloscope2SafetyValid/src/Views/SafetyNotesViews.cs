using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.SafetyValidation.Views
{
    /// <summary>The warning the user confirms before a safety validation starts.</summary>
    internal sealed class SafetyNotesWarningView : SafetyView, ISafetyNotesWarningView
    {
        internal SafetyNotesWarningView(IToolBase toolBase) : base(toolBase, Resources.SafetyNotesTitle)
        {
            AddCommitButton(Resources.Confirm);
            AddDismissButton(Resources.Cancel);
            AddText(Resources.SafetyNotesWarning);
        }
    }

    /// <summary>The danger note the user confirms after the warning.</summary>
    internal sealed class SafetyNotesDangerView : SafetyView, ISafetyNotesDangerView
    {
        internal SafetyNotesDangerView(IToolBase toolBase) : base(toolBase, Resources.SafetyNotesTitle)
        {
            AddCommitButton(Resources.Confirm);
            AddDismissButton(Resources.Cancel);
            AddText(Resources.SafetyNotesDanger);
        }
    }

    /// <summary>What the user prepares at the machine before the tests.</summary>
    internal sealed class SafetyPreparationView : SafetyView, ISafetyPreparationView
    {
        internal SafetyPreparationView(IToolBase toolBase) : base(toolBase, Resources.SafetyPreparationTitle)
        {
            AddCommitButton(Resources.Continue);
            AddDismissButton(Resources.Cancel);
            AddText(Resources.SafetyPreparation);
        }
    }
}
