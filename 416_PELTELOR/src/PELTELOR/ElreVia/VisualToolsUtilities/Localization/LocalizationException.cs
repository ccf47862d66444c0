/*
 * Holds the application-specific exception used for localization errors, such as adding a
 * duplicate text key.
 */
using System;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    public class LocalizationException : ApplicationException
    {
        public LocalizationException() : base() { }
        public LocalizationException(string stMsg) : base(stMsg) { }
        public LocalizationException(string stMsg, Exception inner) : base(stMsg, inner) { }
    }
}
