using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice8 : IOnlineDevice7
	{
		/// <summary>
		/// Extended version of method <see cref="ReadApplicationList"/>.
		/// </summary>
		/// <remarks>
		/// Version 2.3.9 of the runtime or higher is needed in order to support this feature.
		/// </remarks>
		/// <param name="nStartIndex">
		/// Specifies the start index in the list of loaded applications.
		/// This enables you to read all loaded applications in steps.
		/// </param>
		/// <param name="nMaxCount">
		/// This parameter specifies the maximum number of application which will be read.
		/// The parameter allows you to read the applications in steps.
		/// This enables you to read all loaded applications in steps.
		/// For example, if you use the value 10, then the names of the first 10 loaded applications
		/// will be restured in the out parameter appNames. In further calls, you may use 10 as n index to
		/// read the next 10 applications.
		/// Note that the output parameters will adapted depending on the value of nMaxCount.
		/// </param>
		/// <param name="appNames">
		/// Out parameter that returns all applications without a parent project. Boot applications will be marked with its original project name + "/BOOTAPP"
		/// </param>
		/// <param name="appInfos">
		/// Out parameter that returns the according application information.
		/// </param>
		void ReadApplicationList2(int nStartIndex, int nMaxCount, out string[] appNames, out IOnlineApplicationInfo[] appInfos);

		/// <summary>
		/// Extended version of method <see cref="ReadApplicationList"/> using the default values for parameters nStartIndex and nMaxCount.
		/// </summary>
		/// <remarks>
		/// Version 2.3.9 of the runtime or higher is needed in order to support this feature.
		/// </remarks>
		/// <param name="appNames">
		/// Out parameter that returns all applications without a parent project. Boot applications will be marked with its original project name + "/BOOTAPP"
		/// </param>
		/// <param name="appInfos">
		/// Out parameter that returns the according application information.
		/// </param>
		void ReadApplicationList2(out string[] appNames, out IOnlineApplicationInfo[] appInfos);
	}
}
