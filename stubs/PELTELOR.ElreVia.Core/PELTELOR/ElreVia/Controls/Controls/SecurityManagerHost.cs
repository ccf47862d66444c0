// Stand-in for the IDE platform's host members that the security manager plug-in (644) calls (the host that loads
// the plug-in parts is not rebuilt): the vertical tab control of the security screen, the editable area of a label
// cell, the cancellation of a project's saving, the multiple-choice prompt of the message service and the password
// policy text without a custom description. Called members only.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A tab control whose tabs stand on its side, with a marker on the selected tab.</summary>
    public class VerticalTabControl : TabControl
    {
        public VerticalTabControl()
        {
            Alignment = TabAlignment.Left;
        }

        /// <summary>The colour of the selected tab's marker.</summary>
        public Color MarkerColor { get; set; }
    }

    public partial class LabelTreeTableViewRenderer
    {
        /// <summary>The area of a cell in which its editor opens: the cell's value.</summary>
        public virtual Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
        }
    }
}

namespace PELTELOR.ElreVia.Core.Objects
{
    public partial class ProjectSavingEventArgs
    {
        /// <summary>The exception that cancels the saving; null while it goes on.</summary>
        public Exception Exception { get; private set; }

        /// <summary>Cancels the saving with the exception the object manager throws.</summary>
        public void Cancel(Exception exception) { Exception = exception; }
    }
}

namespace PELTELOR.ElreVia.Core
{
    public static class SecurityManagerHostMembers
    {
        /// <summary>Asks the user to choose one of the options, through the service's multiple-choice prompt.</summary>
        public static int MultipleChoicePrompt(this IMessageServiceWithKeys service, string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
        {
            return ((IMessageServiceWithKeys2)service).MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
        }
    }
}

namespace PELTELOR.ElreVia.Core.Online
{
    public static class SecurityManagerPasswordPolicyMembers
    {
        /// <summary>The text of the policy's rules; this policy has no custom description to put in their place.</summary>
        public static string GetFormattedPasswordPolicy(this IRuntimePasswordPolicy policy, bool considerCustomDescription)
        {
            return policy.GetFormattedPasswordPolicy(false);
        }
    }
}
