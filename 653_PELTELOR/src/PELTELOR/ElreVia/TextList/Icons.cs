/*
 * Loads two icons once from embedded resources through the engine's resource manager, keyed by
 * this type and a resource path, for the text list diff nodes.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.TextList
{
	static class Icons
	{
    internal static readonly Icon LanguagesSmall = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.TextList.Resources.LanguageSmall.ico");
    internal static readonly Icon TextListSmall = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.TextList.Resources.TextListSmall.ico");
  }
}
