/*
 * An immutable pair of a model URI and its publication date, both set in the constructor.
 */
namespace ELREVIA.OpcUaDataModel.Infrastructure
{
    using System;
    using UI;

    internal class WellKnownModelId
    {
        internal WellKnownModelId(string uri, DateTime publicationDate)
        {
            ModelUri = uri;
            PublicationDate = publicationDate;
        }

        internal string ModelUri { get; }
        internal DateTime PublicationDate { get; }
    }
}
