/*
 * Exception that carries the identification of a missing visual object; it passes no message to
 * the base class.
 */
namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude/>
	[PELTELOR.ElreVia.Core.Components.ReleasedClass()]
	public class VisualObjectNotExistingException: System.Exception
	{
		IVisualObjectIdentification _id;
		
		/// <exclude/>
		public VisualObjectNotExistingException (IVisualObjectIdentification id)
		{
			// Stored as given, including null.
			_id = id;
		}

		/// <exclude/>
		public IVisualObjectIdentification Identification
		{
			get
			{
				return _id;
			}
		}
	}
}
