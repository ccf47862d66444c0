	
namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude />
	[PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ICharacterSet 
	{

	/// <exclude />
		int Identification  { get; }

	/// <exclude />
		string  Name { get; }
	
	}
}
