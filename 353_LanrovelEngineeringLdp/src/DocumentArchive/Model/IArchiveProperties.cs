/*
 * Contract for archive metadata: version, name, content type, creation and modification stamps
 * with their authors, a name/value property bag, and per-file signatures with one key id.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Ldp.DocumentArchive.Model;
public interface IArchiveProperties
{
    Version Version { get; set; }

    string Name { get; set; }

    string ContentType { get; set; }

    DateTime Created { get; set; }

    string CreatedBy { get; set; }

    DateTime Modified { get; set; }

    string ModifiedBy { get; set; }

    IDictionary<string, string> PropertyBag { get; }

    IDictionary<string, string> Signatures { get; }

    string SignatureKeyId { get; set; }
}
