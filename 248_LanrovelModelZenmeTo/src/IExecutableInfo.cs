/*
 * Describes one installed executable: its names, file path, version, registry key, service pack
 * details, program group title, and URLs stored and looked up by culture. Implements IComparable,
 * so instances can be sorted.
 */
using Microsoft.Win32;
using System;
using System.Globalization;
using System.IO;

namespace Lanrovel.Model.ZenmeTo
{
    public interface IExecutableInfo : IComparable
    {
        string Name
        { get; }

        string DisplayName
        { get; }

        FileInfo ExecutablePath
        { get; }

        Version Version
        { get; }

        RegistryKey RegistryKey
        { get; }

        void AddUrl(CultureInfo culture, Uri url);
        Uri GetUrl(CultureInfo culture);

        string ServicePack
        { get; }

        string ServicePackVersion
        { get; }

        string ProgramGroupTitle
        { get; }
    }
}
