using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineUI
{
	/// <summary>
	/// This interface is defined as a service. A service is similar to a command or main entry and can be called from any project.
	/// The service is called from within the online confiugration.
	/// 
	/// Actual implementation calls the function CmpWatchList in order to prepare the variable
	/// which is to be forced.
	/// 
	/// May be used to create an own new force value dialog that includes some special functionality</summary>
	[ReleasedInterface]
	public interface IChangeForceValueService
	{
		/// <summary>
		/// Prepare a force value by calling the function CmpWatchList</summary>
		/// <param name="stExpression">Name of accessed variable</param>
		/// <param name="stType">declaration type of accessed variable</param>
		/// <param name="stCurrentValue">Current value of variable</param>
		/// <param name="oPreparedValue">Forcevalue prepared, if invoke return true</param>
		/// <param name="bForced">represents state of initial value checkbox</param>
		/// <returns>true if dialog state is 'ok'</returns>
		bool Invoke(string stExpression, string stType, string stCurrentValue, ref object oPreparedValue, bool bForced);
	}
	
	/// <summary>
	/// This interface is defined as a service. A service is similar to a command or main entry and can be called from any project.
	/// The service is called from within the online confiugration.
	/// 
	/// Actual implementation calls the function CmpWatchList in order to prepare the variable
	/// which is to be forced.
	/// 
	/// May be used to create an own new force value dialog that includes some special functionality</summary>
	[ReleasedInterface]
	public interface IChangeForceValueService2 : IChangeForceValueService
	{
		/// <summary>
		/// Prepare a force value by calling the function CmpWatchList</summary>
		/// <param name="stExpression">Name of accessed variable</param>
		/// <param name="cType">Compiled type of accessed variable</param>
		/// <param name="stCurrentValue">Current value of variable</param>
		/// <param name="oPreparedValue">Forcevalue prepared, if invoke return true</param>
		/// <param name="bForced">represents state of initial value checkbox</param>
		/// <param name="application">guid of application with error markers or empty guid</param>
		/// <returns>true if dialog state is 'OK'</returns>
		bool Invoke(string stExpression, PELTELOR.ElreVia.Core.LanguageModel.ICompiledType cType, string stCurrentValue, ref object oPreparedValue, bool bForced, Guid application);
	}
}
