/*
 * Computes a content hash of an HTML5 control's root folder. CalculateHash leaves out a fixed set
 * of entries, so changes to only those entries give the same hash. CalculateHashFull hashes the
 * whole folder. Both return the hash string wrapped in a private value object that exposes it as
 * StringRepresentation.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    [TypeGuid("{E7597524-2F26-4EC4-90DD-BF2882BCD876}")]
    public class Html5ControlHashService : IHtml5ControlHashService
    {
        /// <summary>
        /// Names left out of the partial hash by CalculateHash; adding a name here changes hashes
        /// computed from then on.
        /// </summary>
        private static readonly string[] ExcludedFiles = { "description", "largeicon0.bmp", "smallicon0.bmp", "translatedtexts", "inputs" };

        public IHtml5ControlHashValue CalculateHash(IHtml5VisualElementIdentification html5element)
        {
            if (html5element == null)
            {
                throw new ArgumentNullException(nameof(html5element));
            }

            var hash = new DirectoryHash(html5element.ElementRootPath, ExcludedFiles);
            return new Html5ControlHashValue(hash.GetHash());
        }

        public IHtml5ControlHashValue CalculateHashFull(IHtml5VisualElementIdentification html5element)
        {
            if (html5element == null)
            {
                throw new ArgumentNullException(nameof(html5element));
            }

            var hash = new DirectoryHash(html5element.ElementRootPath);
            return new Html5ControlHashValue(hash.GetHash());
        }

        private class Html5ControlHashValue : IHtml5ControlHashValue
        {
            private readonly string _hash;

            /// <summary>
            /// The assert runs only in debug builds; in release an empty hash is stored unchanged.
            /// </summary>
            internal Html5ControlHashValue(string hash)
            {
                Debug.Assert(!string.IsNullOrEmpty(hash), "!string.IsNullOrEmpty(hash)");
                _hash = hash;
            }

            public string StringRepresentation => _hash;
        }
    }
}
