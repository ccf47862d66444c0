namespace DorsaVo
{
	/// <summary>
	/// Function block output connector.
	/// </summary>
	public class LXDOutput : LXDConnector
	{
		public const string LXD_OUTPUT = "Output";

		public LXDOutput(LXDElement parentLXDElement) : base (parentLXDElement)
  		{
			// The connector list creates outputs by matching this tag name.
			_elementName = LXD_OUTPUT;  
		}
	}
}
