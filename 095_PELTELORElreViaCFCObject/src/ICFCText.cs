/*
 * A CFC item with a settable text string and a Modifiable flag.
 */
namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.ReleasedInterface]
    public interface ICFCText : ICFCItem
	{
		bool Modifiable { get; set; }
	
		string Text { get; set;}   
	}
}
