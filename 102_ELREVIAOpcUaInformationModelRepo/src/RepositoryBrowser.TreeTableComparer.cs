using System.Collections;

namespace ELREVIA.OpcUaInformationModelRepository
{
    /// <summary>
    /// Orders sibling rows of the browser tree. Two nodes of the same known type are compared by
    /// their own Compare method, and any other pair gets a fixed result.
    /// </summary>
    internal class InformationModelBrowserComparer : IComparer
    {
        /// <summary>
        /// Shared stateless instance; callers can reuse it and do not need to create their own.
        /// </summary>
        internal static readonly InformationModelBrowserComparer Singleton = new InformationModelBrowserComparer();

        public int Compare(object x, object y)
        {
            // This stays 1 when the two arguments are of different types, of none of the three
            // node types, or null, so x then sorts after y.
            int result = 1;
            InformationModelPublisherNode ipnx = (x as InformationModelPublisherNode);
            InformationModelPublisherNode ipny = (y as InformationModelPublisherNode);
            if (ipnx != null && ipny != null)
            {
                result = ipnx.Compare(ipny);
            }
            else
            {
                InformationModelVersionNode ivnx = (x as InformationModelVersionNode);
                InformationModelVersionNode ivny = (y as InformationModelVersionNode);
                if (ivnx != null && ivny != null)
                {
                    result = ivnx.Compare(ivny);
                }
                else
                {
                    InformationModelVersionPublisherNode ivpnx = (x as InformationModelVersionPublisherNode);
                    InformationModelVersionPublisherNode ivpny = (y as InformationModelVersionPublisherNode);
                    if (ivpnx != null && ivpny != null)
                    {
                        result = ivpnx.Compare(ivpny);
                    }
                }
            }

            return result;
        }
    }
}
