/*
 * Empty type used only as the key for the localized string lookups in this assembly.
 */
namespace PELTELOR.ElreVia.POUImage
{
	internal class Strings
    {
	}
}
