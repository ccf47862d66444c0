using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Iodd.Abstractions;
using XmlSchema = System.Xml.Schema.XmlSchema;

namespace Iodd
{
    /// <summary>
    /// Represents a ProcessDataCollection.
    /// 
    /// Elements:
    ///     ProcessData    Defines a collection of process-data elements including (eg. input-ports)
    /// </summary>
    public class ProcessDataCollectionT : ElementT
    {
        /// <summary>
        /// Constant value that represents the XML root element
        /// e.g.&lt;ProcessDataCollection>
        /// </summary>
        public const string ConstProcessDataCollection = "ProcessDataCollection";

        /// <summary>
        /// Create a child of type ProcessDataCollectionT.
        /// </summary>
        /// <param name="typeOfChild">Type of element to be created.</param>
        /// <returns>True if allowed. Otherwise false.</returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Only ProcessData entries are accepted as children.
            if (typeOfChild == typeof(ProcessDataT)) return true;

            return false;
        }

        /// <summary>
        /// Constructor to create an instance of ProcessDataCollectionT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        public ProcessDataCollectionT(ElementT parentElement) : base(parentElement)
        {
        }

        /// <summary>
        /// Create an instance of child depending on
        /// name.
        /// </summary>
        /// <param name="childElementName"> Name of child to be created.</param>
        /// <returns>Instance of new element type.</returns>
        internal override ElementT CreateChild(string childElementName)
        {
            ElementT child;
            switch (childElementName)
            {
                case ProcessDataT.ConstProcessData:
                    child = new ProcessDataT(this);
                    break;

                default:
                    child = base.CreateChild(childElementName);
                    break;
            }

            return child;
        }

        /// <summary>
        /// Reads the processdata with the given id.
        /// </summary>
        /// <param name="id">Unique id of processdata.</param>
        /// <returns>
        /// ProcessDataT element with given id. Otherwise null.
        /// </returns>
        public ProcessDataT GetProcessData(string id)
        {
            // Null or empty ids never match, so skip the search.
            if (string.IsNullOrEmpty(id))
                return null;

            if (ProcessDataItems == null) // This device has no processdata
                return null;

            // Iterate over all ProcessDataT items and return instance with given name
            foreach (var processData in ProcessDataItems)
            {
                // Comparison is ordinal and case-sensitive; the first match wins when ids repeat.
                // An item with no id attribute has a null Id and throws here.
                if (processData.Id.Equals(id))
                    return processData;
            }

            return null;
        }

        /// <summary>
        /// Name of the XML element.
        /// </summary>
        public override string ElementName
        {
            get
            {
                if (_elementName != null) return _elementName;

                return ConstProcessDataCollection;
            }
        }

        /// <summary>
        /// All process data
        /// </summary>
        public IEnumerable<ProcessDataT> ProcessDataItems => GetChildren<ProcessDataT>(null);

        /// <summary>
        ///   Gradient and offset of the pdout 0 process data, defined in the profile head.
        /// </summary>
        public PdCollectionDescription PdCollectionDescription { get; internal set; }
    }
}
