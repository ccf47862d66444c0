/*
 * Reads the comment text from an XML file, and reports its name through a shared string resource;
 * building a data set configuration is not supported and throws. GetComment loads the file, tries
 * a GDO-rooted comment first, then a Trend-rooted one, and returns an empty string when neither is
 * found.
 */
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Lanrovel.Engineering.DataLogger.Contracts.Strategies;
using System.Xml;


namespace Lanrovel.Datalogger.Implementation.Strategies
{
    public class ConfigurationStrategy : IConfigurationStrategy, IStrategy
    {
        /// <summary>
        /// This strategy reads comments only; the datalogger strategy writes a data set with the device identity.
        /// </summary>
        public virtual string CreateDataSetConfiguration(IDataSet onlineDataSet, string deviceName, string devicePrefix, bool deviceConnectionStatus, bool saveCurveData)
        {
            // Always throws, so a subclass must override this virtual method to produce a
            // configuration.
            throw new System.NotSupportedException();
        }

        public string GetComment(string filePath)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, Load does not fetch external entities or DTDs that the file
            // references.
            doc.XmlResolver = null;
            string coment = string.Empty;
            // A missing file or malformed XML throws here and is not caught.
            doc.Load(filePath);

            //for gdo
            XmlElement gdocomment = (XmlElement)doc.SelectSingleNode("/GDO/Comment");
            // A GDO comment takes precedence; for example, a file rooted at Trend with Comment "x"
            // returns "x".
            if (gdocomment == null)
            {
                //for trend/ final curve
                XmlElement trendcomment = (XmlElement)doc.SelectSingleNode("/Trend/Comment");
                if (trendcomment == null)
                {
                    coment = string.Empty;
                }
                else
                {
                    coment = trendcomment.InnerText;
                }

            }
            else
            {
                coment = gdocomment.InnerText;
            }

            return coment;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get
            {
                return Strings.ConfigurationStrategy;
            }
        }

    }
}
