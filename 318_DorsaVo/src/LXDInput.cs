namespace DorsaVo
{
	/// <summary>
	/// Function block input connector.
	/// </summary>
	public class LXDInput : LXDConnector
	{
		public const string LXD_INPUT = "Input";

		public LXDInput(LXDElement parentLXDElement) : base (parentLXDElement)
  		{
			// This tag name is what the connector list matches when it creates inputs.
			_elementName = LXD_INPUT;
		}
	}
}
