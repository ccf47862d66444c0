/*
 * An element named EKZCondition that adds nothing to the base element beyond its name.
 */
namespace DorsaVo
{
	public class LXDEKZCondition : LXDElement
	{
		public const string LXD_EKZCONDITION = "EKZCondition";

		public LXDEKZCondition(LXDElement parentLXDElement)
			: base(parentLXDElement)
		{
			this._elementName = LXD_EKZCONDITION;
		}
	}
}
