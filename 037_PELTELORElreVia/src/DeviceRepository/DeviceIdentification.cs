/*
 * Compares, hashes and reads device identifications from XML. DeviceIdentification holds a numeric
 * type plus interned id and version strings, set either directly or by walking a
 * DeviceIdentification element with an XmlReader. ModuleIdentification adds a module id to the
 * type, id and version of another identification. Both classes send Equals and GetHashCode through
 * the static comparer, so equality means CompareStatic returns zero: same id ignoring case, same
 * type, equal version and matching module ids. CompareStatic orders by id, then type, then
 * version, then by whether a module id is present.
 */
using PELTELOR.ElreVia.Core.Device;
using System;
using System.Xml;

namespace PELTELOR.ElreVia.DeviceRepository
{
    static public class DeviceIdentificationComparer
    {
        /// <summary>
        /// Combines type, id, version and, for module identifications, the module id with XOR; the
        /// strings are upper-cased invariantly first so ids differing only in letter case hash
        /// alike.
        /// </summary>
        static public int GetHashCodeStatic(IDeviceIdentification deviceId)
        {
            int iHashCode = deviceId.Type.GetHashCode() ^
                deviceId.Id.ToUpperInvariant().GetHashCode() ^
                deviceId.Version.ToUpperInvariant().GetHashCode();
            if (deviceId is IModuleIdentification) iHashCode ^= ((IModuleIdentification)deviceId).ModuleId.ToUpperInvariant().GetHashCode();
            return iHashCode;
        }

        /// <summary>
        /// Returns a negative, zero or positive value. A plain device identification sorts before a
        /// module identification with the same id, type and version.
        /// </summary>
        static public int CompareStatic(IDeviceIdentification x, IDeviceIdentification y)
        {
            int nResult;
            // compare device id (not version, because if we search for a device and the new one is present with 
            // another version we want to use this and not an item of the old type that is also present in the repository)
            nResult = String.Compare(x.Id, y.Id, StringComparison.InvariantCultureIgnoreCase);


            // if device ids are equal then compare device version or general version
            if (nResult == 0)
            {
                nResult = x.Type.CompareTo(y.Type);
                if (nResult == 0)
                {
                    Version versionX = DeviceIdentification.ParseVersion(x.Version);
                    Version versionY = DeviceIdentification.ParseVersion(y.Version);
                    if (versionX != null && versionY != null)
                    {
                        if (versionX < versionY)
                        {
                            nResult = -1;
                        }
                        else if (versionX == versionY)
                        {
                            nResult = 0;
                        }
                        else // (versionX > versionY)
                        {
                            nResult = 1;
                        }
                    }
                    else
                    {
                        nResult = String.Compare(x.Version, y.Version, StringComparison.InvariantCultureIgnoreCase);
                    }

                    // if device version is equal then compare module id if device ids are module ids
                    if (nResult == 0)
                    {
                        // Module ids are compared only when both sides are module identifications;
                        // when exactly one side is, that side counts as the larger one.
                        IModuleIdentification moduleIdX = x as IModuleIdentification;
                        IModuleIdentification moduleIdY = y as IModuleIdentification;

                        if (moduleIdX != null)
                        {
                            if (moduleIdY == null) // we want to use ModueIdentification for searching over all module versions
                            {
                                nResult = 1;
                            }
                            else
                            {
                                nResult = String.Compare(moduleIdX.ModuleId, moduleIdY.ModuleId, StringComparison.InvariantCultureIgnoreCase);
                            }
                        }
                        else
                        {
                            if (moduleIdY != null) // we want to use ModueIdentification for searching over all module versions
                            {
                                nResult = -1;
                            }
                            else
                            {
                                // device ids are no module ids
                            }
                        }
                    }
                }
            }

            return nResult;
        }
    }

    /// -----------------------------------------------------------------------------
    /// <summary>
    /// Helper class to handle a DeviceIdentification
    /// </summary>
    /// -----------------------------------------------------------------------------

    //##ModelId=405E91F6037E
    public class DeviceIdentification : IDeviceIdentification
    {
        /// <summary>
        /// A missing Type child leaves zero, and missing Id or Version children leave these empty
        /// strings rather than null.
        /// </summary>
        int _nType;
        string _stId = "";
        string _stVersion = "";

        /// <summary>
        /// string.Intern shares one instance per distinct string and throws ArgumentNullException
        /// when the id or version is null.
        /// </summary>
        public DeviceIdentification(int nType, string stId, string stVersion)
        {
            _nType = nType;
            _stId = string.Intern(stId);
            _stVersion = string.Intern(stVersion);
        }

        //##ModelId=405E91F6037F
        public DeviceIdentification(XmlNode xnDeviceIdentification)
        {
            // XmlNodeReader starts before the node, so this first Read places it on the
            // DeviceIdentification element that ReadDeviceIdentification expects.
            XmlNodeReader reader = new XmlNodeReader(xnDeviceIdentification);
            reader.Read();
            ReadDeviceIdentification(reader);
        }

        public DeviceIdentification(XmlReader reader)
        {
            ReadDeviceIdentification(reader);
        }

        //##ModelId=405E91F70386
        private void ReadDeviceIdentification(XmlReader reader)
        {
            // Expects the reader on the start tag of a DeviceIdentification element. The asserts
            // run only in debug builds, and an empty element is rejected with an XmlException.
            System.Diagnostics.Debug.Assert(reader.Name.Equals("DeviceIdentification"));
            System.Diagnostics.Debug.Assert(reader.NodeType == XmlNodeType.Element);
            if (reader.IsEmptyElement)
            {
                throw new XmlException("Node 'DeviceIdentification' must not be empty");
            }

            if (!reader.IsEmptyElement)
            {
                reader.Read();

                // Each pass either reads a whole child element or skips a node, which is what
                // moves the reader forward, so an override of ReadUnhandledNode must also consume
                // the element it is given.
                while ((reader.NodeType != XmlNodeType.EndElement) &&
                    (reader.NodeType != XmlNodeType.None))
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        string stNodeName = reader.Name;
                        switch (stNodeName)
                        {
                            case "Type":
                                {
                                    // The trimmed text is parsed as an integer; Int32.Parse throws
                                    // FormatException for text such as "abc".
                                    string stDeviceType = reader.ReadElementString().Trim();
                                    _nType = Int32.Parse(stDeviceType);
                                    break;
                                }
                            case "Id":
                                _stId = string.Intern(reader.ReadElementString().Trim());
                                break;
                            case "Version":
                                // Unlike Id, the version text is stored without trimming.
                                _stVersion = string.Intern(reader.ReadElementString());
                                break;
                            default:
                                ReadUnhandledNode(reader);
                                break;
                        }
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }

            // Consumes the closing DeviceIdentification tag so the reader ends up on whatever
            // follows the element.
            reader.Read();
        }

        #region implement IDeviceIdentification

        //##ModelId=42E390130130
        public override bool Equals(object obj)
        {
            // Equality comes from CompareStatic, so ids differing only in letter case count as
            // equal when type and version match.
            return DeviceIdentificationComparer.CompareStatic(this, (IDeviceIdentification)obj) == 0;
        }

        //##ModelId=42E390130280
        public override int GetHashCode()
        {
            return DeviceIdentificationComparer.GetHashCodeStatic(this);
        }

        //##ModelId=4296F2DD02EF
        public int Type
        {
            get { return _nType; }
        }

        //##ModelId=4296F2DD0303
        public string Id
        {
            get { return _stId; }
        }

        //##ModelId=4296F2DD036D
        public string Version
        {
            get { return _stVersion; }
        }

        //##ModelId=4296F2DD03F0
        protected virtual void ReadUnhandledNode(XmlReader reader)
        {
            // An unknown child element is skipped as a whole unless a derived class overrides this
            // to read it.
            reader.Skip();
        }
        #endregion

        //##ModelId=42BBDF220142
        static internal System.Version ParseVersion(string stVersion)
        {
            System.Version retVal;
            // Returns null for text System.Version cannot parse, such as a single number like "5";
            // CompareStatic takes null as the signal to compare the raw strings.
            if (System.Version.TryParse(stVersion, out retVal))
                return retVal;
            return null;
        }
    }

    /// -----------------------------------------------------------------------------
    /// <summary>
    /// Helper class to handle a DeviceIdentification
    /// </summary>
    /// -----------------------------------------------------------------------------

    //##ModelId=405E91F6037E
    public class ModuleIdentification : DeviceIdentification, IModuleIdentification
    {
        readonly private string _stModuleId;

        /// <summary>
        /// Type, id and version of deviceId go through the base constructor, which interns them;
        /// the module id is interned too, so a null one makes string.Intern throw
        /// ArgumentNullException.
        /// </summary>
        public ModuleIdentification(IDeviceIdentification deviceId, string stModuleId) : base(deviceId.Type, deviceId.Id, deviceId.Version)
        {
            _stModuleId = string.Intern(stModuleId);
        }

        public string ModuleId
        {
            get { return _stModuleId; }
        }

        public override bool Equals(object obj)
        {
            // A ModuleIdentification never equals a plain DeviceIdentification with the same id,
            // type and version, because CompareStatic returns 1 or -1 for such a pair.
            return DeviceIdentificationComparer.CompareStatic(this, (IDeviceIdentification)obj) == 0;
        }

        //##ModelId=42E390130280
        public override int GetHashCode()
        {
            return DeviceIdentificationComparer.GetHashCodeStatic(this);
        }

    }
}
