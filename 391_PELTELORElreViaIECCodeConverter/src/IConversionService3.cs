using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	/// <summary>
	/// IConversionService3 provides services for coming from the editor.
	/// </summary>
	[ReleasedInterface]
    public interface IConversionService3 : IConversionService2
	{
        /// <summary>
        /// Adds the previous element interface so the earlier result can be taken into account.
        /// </summary>
        string[] DetermineObfuscatedElementInterface(IConversionConfiguration conversionConfiguration, string[] stElementInterface, IdentifierType[] identifierTypes, IVisualElementInterface prevElementInterface);
	}
}
