using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections;
using System.Text;

namespace PELTELOR.ElreVia.TextList
{
    abstract class TextListCommandHelper
    {
        public static bool TextListEditorActive
        {
            // True when the active view is a text list editor, or a switchable editor whose active
            // page is one.
            get { return CurrentTextListEditor != null; }
        }

        public static TextListEditor CurrentTextListEditor
        {
            get
            {
                // A switchable enumeration editor wraps the text list editor, so the inner active
                // editor is unwrapped first.
                if (APEnvironment.Engine.Frame.ActiveView is ISwitchableTextListEnumerationEditor2 tlswEditor2)
                {
                    return tlswEditor2.ActiveEditor as TextListEditor;
                }

                return APEnvironment.Engine.Frame.ActiveView as TextListEditor;
            }
        }

        /// <summary>
        /// Builds a combined string from the list of error/warning messages.
        /// </summary>
        /// <param name="alMessages">The list of messages to combine</param>
        /// <param name="stTitle">A title for the combined message</param>
        /// <param name="iMaxExplicitMessages">The maximum number that will be printed explicitly, after that only "&lt;...&gt;"</param>
        /// <returns></returns>
        public static string BuildMessageBoxText(ArrayList alMessages, string stTitle, int iMaxExplicitMessages)
        {
            if (alMessages == null) throw new ArgumentNullException("alMessages");
            // An empty list or one not starting with a string is rejected; only the first item's
            // type is checked.
            if ((alMessages.Count == 0) || (!(alMessages[0] is string))) throw new ArgumentException("alMessages");       //only string lists are supported at the moment
            if (stTitle == null) throw new ArgumentNullException("stTitle");

            StringBuilder sbMessages = new StringBuilder();
            // The title is used as a format string, so braces in it can make this throw
            // FormatException.
            sbMessages.AppendFormat(stTitle);
            sbMessages.Append(Environment.NewLine);
            sbMessages.Append(Environment.NewLine);
            // At most iMaxExplicitMessages items are listed; e.g. 12 messages with a limit of 10
            // print 10 bullets and then "<...>".
            for (int i = 0; i < Math.Min(alMessages.Count, iMaxExplicitMessages); i++)
            {
                sbMessages.Append("• ");
                sbMessages.Append(alMessages[i]);
                sbMessages.Append(Environment.NewLine);
            }
            if (alMessages.Count > iMaxExplicitMessages)
            {
                sbMessages.Append("<...>");
                sbMessages.Append(Environment.NewLine);
            }
            sbMessages.Append(Environment.NewLine);
            return sbMessages.ToString();
        }
    }
}
