/*
 * Declares a window that receives a collection of SafetyError entries through AddErrorList.
 */
using System.Collections.Generic;
using System.Security.Policy;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.View
{
	public interface IErrorTextWindow : IWindow
	{
		void AddErrorList(IEnumerable<SafetyError> errorList);
	}
}
