/*
 * Loads a gearbox catalogue from a fixed XML file into a static tree of houses, sizes and types,
 * and looks up a reduction ratio's numerator and denominator in that tree. Search starts the load
 * itself the first time it finds the list empty. Load walks the document and passes each house
 * element to LgtBgRootHouse.Read, which hands size elements to the size reader, which in turn
 * hands type elements to the type reader. GetCountOfEntries only counts what is already in memory
 * and never loads.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.Motor
{
    internal class GearboxData
    {
        /// <summary>
        /// Shared by all callers. Load clears it before refilling, and while it stays empty every
        /// Search call tries the load again.
        /// </summary>
        internal static List<LgtBgRootHouse> lgtBgRootHouseList = new List<LgtBgRootHouse>();

        private static void Load()
        {
            // Clearing first keeps a reload from adding the same houses twice.
            lgtBgRootHouseList.Clear();
            string filePath = GetGearboxDataFilePath();
            // If the file is missing, the list stays empty, so Search finds nothing and retries
            // the load on its next call.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) return;

            XmlReader xmlReader = null;

            // Any read or parse error is swallowed by the empty catch, so the houses added before
            // the error stay in the list.
            try
            {
                xmlReader = XmlReader.Create(filePath);

                // After a house has been read, the reader sits on that house's end tag, so the
                // next Read moves on to the following node.
                while (!xmlReader.EOF && xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element && 
                        xmlReader.Name == LgtBgRootHouse.LGT_BG_ROOT_HOUSE)
                    {
                        LgtBgRootHouse lgtBgRootHouse = LgtBgRootHouse.Read(xmlReader);
                        if (lgtBgRootHouse != null)
                            lgtBgRootHouseList.Add(lgtBgRootHouse);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                xmlReader?.Close();
            }
        }

        private static string GetGearboxDataFilePath()
        {
            if (File.Exists(@"C:\ProgramData\Lanrovel\EDS\LGT_BG_TYPE.xml"))
                return @"C:\ProgramData\Lanrovel\EDS\LGT_BG_TYPE.xml";
            return null;
        }

        /// <summary>
        /// search for reduction ratio in xml file 
        /// </summary>
        internal static void Search(string nTypeGearbox, string nReductionRatio, out int? numerator, out int? denominator)
        {
            numerator = null;
            denominator = null;

            // At least eight characters are needed because indexes 0 to 7 are read below.
            // Characters after the eighth are ignored.
            if (string.IsNullOrEmpty(nTypeGearbox) || nTypeGearbox.Length < 8) return;
            if (string.IsNullOrEmpty(nReductionRatio)) return;

            if (lgtBgRootHouseList.Count == 0)
            {
                Load();
            }

            //convert first character to lower case letter
            string strTypeGearbox = nTypeGearbox.ToLowerInvariant();
            //build series sap search string, e.g. 'g' + "14" + 'a' + "0-1"
            string seriesSap = string.Format("{0}{1}{2}{3}0-{4}", strTypeGearbox[0], nTypeGearbox[1], nTypeGearbox[2], nTypeGearbox[3], nTypeGearbox[4]);
            //build gear size expansion search string, e.g. "358"
            string gearSizeExp = string.Format("{0}{1}{2}", nTypeGearbox[5], nTypeGearbox[6], nTypeGearbox[7]);

            // For type "G1421358", the series string is "g1420-1": the lower-cased first
            // character, characters 1 to 3 as given, a literal "0-", then character 4. The size
            // string is "358", taken from characters 5 to 7. A house is used only if both strings
            // match exactly.
            foreach (LgtBgRootHouse lgtBgRootHouse in lgtBgRootHouseList)
            {
                //check gear size expansion and series sap
                if (lgtBgRootHouse.LgtBgGearSizeExp.Equals(gearSizeExp) &&
                    lgtBgRootHouse.LgtBgSeriesSap.Equals(seriesSap))
                {
                    //found match, go deeper
                    foreach (LgtBgRootSize lgtBgRootSize in lgtBgRootHouse.LgtBgRootSizeList)
                    {
                        // The first type whose display text equals the ratio and whose numerator
                        // and denominator both parse as int wins. If either value fails to parse,
                        // the search goes on. With no hit, both outputs stay null.
                        foreach (LgtBgType lgtBgType in lgtBgRootSize.LgtBgTypeList)
                        {
                            //check reduction ratio 
                            //also read numerator and denominator
                            if (lgtBgType.LgtBgIDisplay.Equals(nReductionRatio) &&
                                int.TryParse(lgtBgType.LgtBgINum, out int num) &&
                                int.TryParse(lgtBgType.LgtBgIDenom, out int denom))
                            {
                                numerator = num;
                                denominator = denom;
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns zeros until a Search has filled the list, because it never calls Load. The type
        /// count adds up the list length of each size.
        /// </summary>
        internal static void GetCountOfEntries(out int lgtBgRootHouseEntries, out int lgtBgRootSizeEntries, out int lgtBgTypeEntries)
        {
            lgtBgRootHouseEntries = 0;
            lgtBgRootSizeEntries = 0;
            lgtBgTypeEntries = 0;

            foreach (LgtBgRootHouse lgtBgRootHouse in lgtBgRootHouseList)
            {
                lgtBgRootHouseEntries++;
                foreach (LgtBgRootSize lgtBgRootSize in lgtBgRootHouse.LgtBgRootSizeList)
                {
                    lgtBgRootSizeEntries++;
                    lgtBgTypeEntries += lgtBgRootSize.LgtBgTypeList.Count;
                }
            }
        }
    }
}
