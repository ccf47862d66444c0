/*
 * Describes one installed executable of a program: its path, version, registry key and service
 * pack. It can be ordered against others, and it keeps per-culture links stored with AddUrl and
 * read back with GetUrl.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Win32;

namespace Lanrovel.Engineering.ZenmeTo.Contracts.Model
{
  public interface IExecutableInfo : IComparable
  {
    string Name { get; }

    string DisplayName { get; }

    FileInfo ExecutablePath { get; }

    Version Version { get; }

    RegistryKey RegistryKey { get; }

    void AddUrl(CultureInfo culture, Uri url);

    Uri GetUrl(CultureInfo culture);

    string ServicePack { get; }

    string ServicePackVersion { get; }

    string ProgramGroupTitle { get; }
  }
}
