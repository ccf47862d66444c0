/*
 * Persists a reference to one Html5Control, identified by name and company, together with a
 * version and an accepted hash, signature hash and verification result. The attributes mark it as
 * a stored object type: each field is serialized under the given name and copied by reference on
 * duplication. Name and company are fixed at construction, while the remaining values have public
 * setters.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    [TypeGuid("{95336098-92D0-4368-B14D-E1D28987AF80}")]
    [StorageVersion("4.2.0.0")]
    public class Html5ControlReference : GenericObject2, IHtml5ControlReference2
    {
        #region Private Members

        [StorageVersion("4.2.0.0")]
        [DefaultSerialization("Name"), DefaultDuplication(DuplicationMethod.Reference)]
        private readonly string _name;

        [StorageVersion("4.2.0.0")]
        [DefaultSerialization("Company"), DefaultDuplication(DuplicationMethod.Reference)]
        private readonly string _company;

        [StorageVersion("4.2.0.0")]
        [DefaultSerialization("Version"), DefaultDuplication(DuplicationMethod.Reference)]
        private string _version;

        [StorageVersion("4.2.0.0")]
        [DefaultSerialization("Hash"), DefaultDuplication(DuplicationMethod.Reference)]
        private string _acceptedHash;

        [StorageVersion("4.3.0.0")]
        [StorageDefaultValue(null)]
        [DefaultSerialization("SignatureHash"), DefaultDuplication(DuplicationMethod.Reference)]
        private string _acceptedSignatureHash;

        /// <summary>
        /// The field initializer gives a newly constructed instance the same Accepted value as the
        /// declared storage default.
        /// </summary>
        [StorageVersion("4.3.0.0")]
        [StorageDefaultValue(VerificationResult.Accepted)]
        [DefaultSerialization("VerificationResult"), DefaultDuplication(DuplicationMethod.Reference)]
        private VerificationResult _acceptedResult = VerificationResult.Accepted;

        #endregion

        /// <summary>
        /// Default constructor used by serialization and duplication.
        /// </summary>
        public Html5ControlReference()
        {

        }

        /// <summary>
        /// Only this constructor sets name and company; Html5ControlReferences.CreateReference
        /// rejects null or empty values before calling it.
        /// </summary>
        public Html5ControlReference(string name, string company)
        {
            Debug.Assert(!string.IsNullOrEmpty(name), "!string.IsNullOrEmpty(name)");
            Debug.Assert(!string.IsNullOrEmpty(company), "!string.IsNullOrEmpty(company)");

            this._name = name;
            this._company = company;
        }

        #region IHtml5ControlReference2 Members

        public string Name { get { return _name; } }

        public string Company { get { return _company; } }

        public string Version
        {
            get { return _version; }
            set { this._version = value; }
        }

        public string AcceptedHashValue
        {
            get { return _acceptedHash; }
            set { this._acceptedHash = value; }
        }

        public string AcceptedSignatureHashValue
        {
            get { return _acceptedSignatureHash; }
            set { _acceptedSignatureHash = value; }
        }

        public VerificationResult AcceptedVerificationResult
        {
            get { return _acceptedResult; }
            set { _acceptedResult = value; }
        }

        #endregion
    }
}
