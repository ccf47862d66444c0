/*
 * Empty class whose type is the resource lookup key for exception messages.
 */
namespace PELTELOR.ElreVia.XmlArchive 
{ 
	internal class Strings
	{
	}
}
