using System;
using PELTELOR.ElreVia.Safety;
namespace PELTELOR.ElreVia.SafetyEditor.CodeFormat
{
	#region class CodeFormatException
	
	/// <summary>
	/// Exception for errors in code format 
    /// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	public class CodeFormatException : ApplicationException 
	{
		
		#region methods

		/// <summary>
		/// Constructor
		/// </summary>
		public CodeFormatException () : base ()
		{
		}
		#endregion
	}
	#endregion
}
