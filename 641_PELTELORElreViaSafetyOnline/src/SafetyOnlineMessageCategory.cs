/*
 * Names the message category "SafetyOnline" with no icon; CommDebug creates one only in debug mode
 * outside nunit runs and files its messages under it.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System.Drawing;

namespace PELTELOR.ElreVia.SafetyOnline
{
    [TypeGuid("{891FD499-10C4-410C-9DCA-2CDFD6BB12CC}")]
    public class SafetyOnlineMessageCategory : IMessageCategory
    {
        /// <summary>
        /// Construktor for SafetyOnlineMessageCategory
        /// </summary>
        public SafetyOnlineMessageCategory()
        {
        }

        public string Text
        {
            get { return "SafetyOnline"; }
        }

        public Icon Icon
        {
            get { return null; }
        }
    }
}
