// Moved unchanged from 663's ChangeVisuInputAction.cs (its factory implements it) and made public: the script driver
// (184) sets the change of the shown visualization through it.
namespace PELTELOR.ElreVia.VisualElem
{
	public interface IChangeVisuInputActionCreator : IInputActionCreator
	{
		ChangeType Type { set; }
		string Assign { set; }
		string AssignExpression { set; }
	}
}
