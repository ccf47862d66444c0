using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	/// <summary>
	/// IConversionService4 provides services for coming from the editor.
	/// </summary>
	[ReleasedInterface]
    public interface IConversionService4 : IConversionService3
	{
        /// <summary>
        /// Replaces the obsolete overload by adding the application guid.
        /// </summary>
        string[] DeterminePublishedFunctions(string[] stPredefinedInterfaceAssemblies, Guid applicationGuid);
	}
}
