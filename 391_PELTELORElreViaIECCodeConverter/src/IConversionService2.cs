/*
 * Extends the service with a query over element interface names and their identifier types under a
 * configuration, and an Execute overload that also takes a profile, an extension name and an
 * element interface.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;


namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IConversionService2 : IConversionService
    {
        string[] DetermineObfuscatedElementInterface(IConversionConfiguration conversionConfiguration, string[] stElementInterface, IdentifierType[] identifierTypes);

        string Execute(Guid applGuid, string stPou, IConversionConfiguration conversionConfiguration, string stVersionInfo, out List<IConverterMessage> messages, out string stBuildResultFilePath, string stProfileToLink, string stExtensionName, IVisualElementInterface elementInterface);
    }
}
