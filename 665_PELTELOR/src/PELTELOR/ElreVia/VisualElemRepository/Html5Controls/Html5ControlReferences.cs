/*
 * Keeps the set of Html5Control references, with at most one per name and company compared without
 * regard to case. _references is the persisted list, and the dictionary is a lookup index over it.
 * The index is rebuilt in AfterDeserialize and kept in step by AddReference and RemoveReference,
 * so every change must pass through those methods. CreateReference only builds a reference, which
 * joins the set only once passed to AddReference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    [TypeGuid("{B4E91BAD-82D0-4C79-ADA0-913B21FFD3BB}")]
    [StorageVersion("4.2.0.0")]
    public class Html5ControlReferences : GenericObject2, IHtml5ControlReferences
    {
        #region Private Members

        /// <summary>
        /// Persisted references in insertion order.
        /// </summary>
        [StorageVersion("4.2.0.0")]
        [DefaultSerialization("References"), DefaultDuplication(DuplicationMethod.Reference)]
        private readonly List<IHtml5ControlReference> _references = new List<IHtml5ControlReference>();

        #endregion

        /// <summary>
        /// Index over _references keyed by name and company; it must match the list entry for
        /// entry.
        /// </summary>
        private readonly Dictionary<Key, IHtml5ControlReference> _nameAndCompany2Refs = new Dictionary<Key, IHtml5ControlReference>();

        #region Public Properties

        #region IHTML5ControlReferences Members

        /// <summary>
        /// AsReadOnly wraps the list, so callers cannot add or remove through it and leave the
        /// index behind.
        /// </summary>
        public IEnumerable<IHtml5ControlReference> References { get { return _references.AsReadOnly(); } }

        public override void AfterDeserialize()
        {
            base.AfterDeserialize();

            // Rebuilds the index from the loaded list. Two stored references whose names and
            // companies differ only in case map to one key, and Dictionary.Add then throws
            // ArgumentException.
            foreach (var ptplinkref in _references)
                _nameAndCompany2Refs.Add(new Key(ptplinkref.Name, ptplinkref.Company), ptplinkref);
        }

        public void AddReference(IHtml5ControlReference reference)
        {
            if (reference == null) { throw new ArgumentNullException("reference"); }
            // FindReference first rejects a null or empty name or company with ArgumentException,
            // and a match that differs only in case counts as a duplicate.
            if (FindReference(reference.Name, reference.Company) != null) { throw new InvalidOperationException("Attempt to insert an ambigous reference"); }
            
            _references.Add(reference);
            _nameAndCompany2Refs.Add(new Key(reference), reference);
        }

        /// <summary>
        /// Validates the values and builds a reference, but does not add it.
        /// </summary>
        public IHtml5ControlReference CreateReference(string name, string company)
        {
            CheckNameCompany(name, company);
            return new Html5ControlReference(name, company);
        }

        public IHtml5ControlReference FindReference(string name, string company)
        {
            CheckNameCompany(name, company);

            IHtml5ControlReference obj;
            _nameAndCompany2Refs.TryGetValue(new Key(name, company), out obj);
            return obj;
        }

        public void RemoveReference(IHtml5ControlReference reference)
        {
            // List.Remove drops the first entry equal to the passed object, while the index entry
            // is removed by name and company.
            _references.Remove(reference);
            _nameAndCompany2Refs.Remove(new Key(reference));
        }

        #endregion

        #endregion

        #region Private Methods

        private void CheckNameCompany(string name, string company)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Name must not be null or empty", "name");
            if (string.IsNullOrEmpty(company))
                throw new ArgumentException("Company must not be null or empty", "company");
        }


        #endregion

        #region Private Helper Class

        /// <summary>
        /// Dictionary key pairing name and company under ordinal case-insensitive equality:
        /// ("Gauge", "Vendor") equals ("GAUGE", "vendor").
        /// </summary>
        private class Key
        {
            private readonly string _name;
            private readonly string _company;

            internal Key(IHtml5ControlReference reference) : this(reference.Name, reference.Company)
            { }

            internal Key(string name, string company)
            {
                Debug.Assert(!string.IsNullOrEmpty(name), "!string.IsNullOrEmpty(name");
                Debug.Assert(!string.IsNullOrEmpty(company), "!string.IsNullOrEmpty(company");

                this._name = name;
                this._company = company;
            }

            public override bool Equals(object obj)
            {
                var key = obj as Key;
                return key != null && (_name.Equals(key._name, StringComparison.OrdinalIgnoreCase) && _company.Equals(key._company, StringComparison.OrdinalIgnoreCase));
            }

            public override int GetHashCode()
            {
                // Both hashes use the same case-insensitive comparer as Equals, so equal keys hash
                // equally; XOR combines the two.
                return StringComparer.OrdinalIgnoreCase.GetHashCode(_name)
                    ^ StringComparer.OrdinalIgnoreCase.GetHashCode(_company);
            }
        }

        #endregion
    }
}
