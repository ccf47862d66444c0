/*
 * Defines the auto-declare component's exception, which carries only a message and passes it to
 * its ApplicationException base.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AutoDeclare
{
    internal class AutoDeclareException : ApplicationException
    {
        public AutoDeclareException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
