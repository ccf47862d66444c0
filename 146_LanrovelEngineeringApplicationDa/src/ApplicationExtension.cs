/*
 * Pairs an application type flag with its file extension, as GetKnownDataTypes builds them, and
 * gives the pair value equality over both members.
 */
namespace Lanrovel.Engineering.ApplicationData.Contracts.Model
{
    /// <summary>
    /// The Extension of the supported Applications.
    /// </summary>
    public struct ApplicationExtension
    {
        /// <summary>
        /// The enum application index.
        /// </summary>
        public ApplicationIndexes Index
        {
            get; set;
        }

        /// <summary>
        /// The Extension.
        /// </summary>
        public string Extension
        {
            get; set;
        }

        /// <summary>
        /// Every value gets the same hash, which stays consistent with Equals whatever Index and
        /// Extension hold.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ApplicationExtension))
            {
                return false;
            }
            ApplicationExtension other = (ApplicationExtension)obj;
            // String == compares ordinally and is case-sensitive, so "lfl" and "LFL" with the same
            // Index are not equal.
            return Index == other.Index && Extension == other.Extension;
        }

        public static bool operator ==(ApplicationExtension appIndex1, ApplicationExtension appIndex2)
        {
            return appIndex1.Equals(appIndex2);
        }

        public static bool operator !=(ApplicationExtension appIndex1, ApplicationExtension appIndex2)
        {
            return !appIndex1.Equals(appIndex2);
        }
    }
}
