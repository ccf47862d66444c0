/*
 * Declares an empty class that serves only as the key for looking up this assembly's resource
 * texts.
 */
namespace PELTELOR.ElreVia.TaskConfigObject
{
	/// <summary>
	/// Common.I18N passes typeof(Resources) to the resource manager's GetString, so this type picks
	/// which texts are read.
	/// </summary>
	class Resources
	{
	}
}
