/*
 * Defines the message category under which SaveArchiveReporter files its archive messages; callers
 * share the one Singleton instance, and Text is looked up in the engine's resources on every read.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ObjectManager
{
	[TypeGuid("{81A03426-D862-48bc-B069-61860C0CA737}")]
    public class ArchiveReporterMessageCategory : IMessageCategory
    {
        internal static readonly IMessageCategory Singleton = new ArchiveReporterMessageCategory();

        public string Text
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "ArchiveReporterMessageCategory");}
        }

        public Icon Icon
        {
            get { return null; }
        }
    }
}
