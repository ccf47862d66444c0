using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// This interface defines a generic element that is part of the
	/// logic data structure associated with the INWLImplementationObject of
	/// this plugin.
	/// </summary>
	[ReleasedInterface]
	public interface INWLItem
	{
		/// <summary>
		/// IDs must be unique within the object; ClearID sets them to 0.
		/// </summary>
		long Id	{ get; set; } // A unique identifier for each LGDItem.
	}
}
