/*
 * Holds an ST implementation object as an NWL item, stored under the STSnippet serialization name.
 */
namespace _3S.ElreVia.NWLObject
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ImplementationObject;
    using PELTELOR.ElreVia.STObject;

    [TypeGuid("{B2131366-6917-4304-87A9-64C0585560A8}")]
    [StorageVersion("3.5.6.0")]

    internal class STSnippet : AbstractNWLItem, ISTSnippet
    {
        [DefaultSerialization("STSnippet")]
        [StorageVersion("3.5.6.0")] // must be the version the property was inserted (must be incremented when new data added)
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private ISTImplementationObject _stSnippet;

        #region ISTSnippet Members

        /// <summary>
        /// Exposed only through the explicit interface implementation, so code needs an ISTSnippet
        /// reference to read or replace the snippet.
        /// </summary>
        ISTImplementationObject ISTSnippet.Snippet
        {
            get { return _stSnippet; }
            set { _stSnippet = value; }
        }

        #endregion

        public void Initialize()
        {
            // Replaces any snippet already held with a new one created by the environment.
            _stSnippet = APEnvironment.CreateSTImplementationObject();
        }
    }
}
