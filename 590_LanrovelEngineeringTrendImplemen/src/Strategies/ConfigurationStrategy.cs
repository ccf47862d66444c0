using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Strategies;
using System.Xml;

namespace Lanrovel.Engineering.Trend.Implementation.Strategies
{
    public class ConfigurationStrategy : IConfigurationStrategy
    {
        public string Name => Strings.ConfigurationStrategy;

        /// <summary>
        /// This strategy reads comments only; the datalogger strategy writes a data set with the device identity.
        /// </summary>
        public virtual string CreateDataSetConfiguration(IDataSet onlineDataSet, string deviceName, string devicePrefix, bool deviceConnectionStatus, bool saveCurveData)
        {
            throw new System.NotSupportedException();
        }

        public string GetComment(string filePath)
        {
            XmlDocument doc = new XmlDocument();
            string comment = string.Empty;

            // Load the file
            doc.Load(filePath);

            // Attempt to find the comment node
            XmlElement commentNode = (XmlElement)doc.SelectSingleNode("/GDO/Comment");
            // The /GDO/Comment path is tried first, so a file holding both layouts yields the GDO
            // text. The casts assume each path selects an element.
            if (commentNode == null)
            {
                XmlElement commentNode1 = (XmlElement)doc.SelectSingleNode("/Trend/Comment");
                if (commentNode1 == null)
                {
                    comment = string.Empty;
                }
                else
                {
                    comment = commentNode1.InnerText;
                }

               
            }
            else
            {
                comment = commentNode.InnerText;
            }

            // InnerText joins all descendant text, and a comment element that is present but empty
            // also returns empty text. doc.Load throws on a missing or malformed file instead of
            // returning empty text.
            return comment; // Return the comment or an empty string if not found
        }
    }
}
