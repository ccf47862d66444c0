using PELTELOR.ElreVia.Core.Objects;
using System;
namespace _3S.ElreVia.NWLObject
{
    /// <summary>
    /// Helper class for object, that shall be checked if signature is valid after project load.
    /// </summary>
    public class ObjectToCheckAfterProjectLoad
    {
        /// <summary>
        /// Guid of object to load.
        /// </summary>
        public Guid ObjectGuidToLoad
        {
            // Set only by the constructor, so an instance never changes after creation.
            get;
            private set;
        }

        /// <summary>
        /// Guid of object signature.
        /// </summary>
        public Guid ObjectGuidSignature
        {
            get;
            private set;
        }

        /// <summary>
        /// Signature name.
        /// </summary>
        public string SignatureName
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the ObjectToCheckAfterProjectLoad class.
        /// </summary>
        /// <param name="objectGuidToLoad">Guid of object to load.</param>
        /// <param name="objectGuidSignature">Guid of object signature.</param>
        /// <param name="stSignatureName">Signature name.</param>
        public ObjectToCheckAfterProjectLoad(Guid objectGuidToLoad, Guid objectGuidSignature, string stSignatureName)
        {
            // Holds the object to load, the guid of its signature and the signature name, so the
            // signature can be checked once the project has finished loading.
            ObjectGuidToLoad = objectGuidToLoad;
            ObjectGuidSignature = objectGuidSignature;
            SignatureName = stSignatureName;
        }
    }
}
