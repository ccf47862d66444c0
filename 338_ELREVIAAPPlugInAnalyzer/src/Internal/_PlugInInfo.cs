/*
 * Mutable holder for plug-in metadata: an identifying Guid and key, key flags, an optional layer
 * number, and primary and alternative license protection data with optional resource references.
 */
using System;
using System.Collections.Generic;

namespace ELREVIA.APPlugInAnalyzer.Internal {

  internal class _PlugInInfo {
    public System.Guid Guid { get; set; } = default;

    public string Key { get; set; } = null!;

    /// <summary>
    /// Null until assigned despite its non-nullable type, as are the other collections here.
    /// </summary>
    public ICollection<string> KeyFlags { get; set; } = null!;

    public int? APLayer { get; set; }

    public ICollection<string> LicenseProtectionData { get; set; } = null!;

    public ICollection<string> AlternativeLicenseProtectionData { get; set; } = null!;

    public string? AlternativeLicenseInformationTextResourceName { get; set; }

    public string? AlternativeLicenseInformationTextResourceIdentifier { get; set; }
  }

}
