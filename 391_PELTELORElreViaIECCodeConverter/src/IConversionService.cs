/*
 * Conversion service that runs a conversion for an application id and stPou text, exposes its
 * options, and keeps a deprecated query for published functions.
 */
using System.Collections.Generic;
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IConversionService
    {
        string Execute(Guid applGuid, string stPou, IConversionConfiguration conversionConfiguration, string stVersionInfo, out List<IConverterMessage> messages, out string stBuildResultFilePath);

        IConversionOptions Options { get; }

        /// <summary>
        /// Obsolete without the error flag, so existing calls still compile, with a warning only.
        /// </summary>
        [Obsolete("This method is obsolete and should no longer be called due to missing arguments. Consider using IConversionService4.DeterminePublishedFunctions instead")]
        string[] DeterminePublishedFunctions(string[] stPredefinedInterfaceAssemblies);
    }
}
