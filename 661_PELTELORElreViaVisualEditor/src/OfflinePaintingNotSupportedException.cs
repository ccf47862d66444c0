/*
 * An exception whose Message is always the fixed localized offline-painting-not-supported text.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
    [Serializable]
    public class OfflinePaintingNotSupportedException : ApplicationException
    {
        public override string Message
        {
            get { return Strings.NoOfflinePaintingVisuProfile_Error; }
        }
    }
}
