/*
 * Identifies an information model by its URI, publisher and publication date, with an Alias that
 * is carried along but takes no part in identity. Equals and GetHashCode use the same three
 * fields, so instances can serve as dictionary or set keys.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.OpcUaInformationModelRepository
{
    [System.Diagnostics.DebuggerDisplay("{DisplayName}")]
    [TypeGuid("{A5E68127-6AE5-4905-B711-47AB75736EEE}")]
    [StorageVersion("4.0.0.0")]
    public class OpcUaInformationModelIdentification : GenericObject2, IOpcUaInformationModelIdentification
    {
        /// <summary>
        /// Publisher is checked before modelUri, so when both are null the exception names
        /// stPublisher.
        /// </summary>
        internal OpcUaInformationModelIdentification(string modelUri, string stPublisher,
            DateTime publicationDate)
        {
            if (stPublisher == null)
                throw new ArgumentNullException("stPublisher");

            if (modelUri == null)
                throw new ArgumentNullException("modelUri");

            ModelUri = modelUri;
            Publisher = stPublisher;
            // Keeps only the calendar day of the value as given, with no time zone conversion, and
            // marks it Utc: 14:30 on some day becomes 00:00 of that day, so any two times on the
            // same day give equal identities.
            PublicationDate = new DateTime(publicationDate.Year, publicationDate.Month, publicationDate.Day,
                0, 0, 0, DateTimeKind.Utc);
        }

        /// <summary>
        /// Copies the stored values as they are, including Alias; unlike the other constructor it
        /// neither checks for null nor truncates the date.
        /// </summary>
        internal OpcUaInformationModelIdentification(ModelIdSerialization serializedValues)
        {
            ModelUri = serializedValues.ModelUri;
            Publisher = serializedValues.Publisher;
            PublicationDate = serializedValues.PublicationDate;
            Alias = serializedValues.Alias;
        }

        public OpcUaInformationModelIdentification()
        {
        }

        [DefaultSerialization("ModelUri")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [StorageVersion("4.0.0.0")]
        public string ModelUri { get; private set; }

        [DefaultSerialization("Publisher")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [StorageVersion("4.0.0.0")]
        public string Publisher { get; private set; }

        [DefaultSerialization("PublicationDate")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [StorageVersion("4.0.0.0")]
        public DateTime PublicationDate { get; private set; }

        public string DisplayName => DisplayNameHelper.BuildDisplayName(this, false);

        public string Alias { get; set; }


        public override bool Equals(object obj)
        {
            var o = obj as OpcUaInformationModelIdentification;
            // Alias is ignored, and DateTime equality compares ticks only, so the Kind set in the
            // constructor never affects the result.
            return (o != null) && (ModelUri == o.ModelUri) && (Publisher == o.Publisher) &&
                   (PublicationDate == o.PublicationDate);
        }

        public override int GetHashCode()
        {
            var hashCode = 833251067;
            // Null strings contribute 0; the multiplications rely on integer wraparound.
            hashCode = hashCode*-1521134295 + (ModelUri != null ? ModelUri.GetHashCode() : 0);
            hashCode = hashCode*-1521134295 + (Publisher != null ? Publisher.GetHashCode() : 0);
            hashCode = hashCode*-1521134295 + PublicationDate.GetHashCode();
            return hashCode;
        }
    }
}
