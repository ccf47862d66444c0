using System;
using System.Collections.Generic;
using System.Xml;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.LoggerTexts
{
    /// <summary>
    /// Allows to replace LoggerText identifiers with translated texts
    /// </summary>
    internal class LoggerTextTranslator : ILoggerTextTranslator2
    {
        /// <summary>
        /// Stays null when neither the object nor its PLC is an IDeviceObject3. Then no lookup is
        /// done and the default text is always used.
        /// </summary>
        private IDeviceObject3 _device;
        /// <summary>
        /// Keyed by MakeIdentifierString. Misses are stored too, as null or empty, so a failed
        /// lookup is not repeated until an event clears the cache.
        /// </summary>
        private Dictionary<String, String> _stringcache;
        private bool _bEventsRegistered = false;
        private DeviceIterator _deviceIterator;

        /// <summary>
        /// Creates a new LoggerTextTranslator
        /// </summary>
        /// <param name="metaObject">the MetaObject using the translated texts</param>
        public LoggerTextTranslator(IMetaObject metaObject)
        {
            _stringcache = new Dictionary<String, String>();
            if (metaObject.Object is IDeviceObject3)
            {
                _device = metaObject.Object as IDeviceObject3;
            }
            else
            {
                // The object is not a device itself, so the string tables of the PLC device that
                // owns it are used.
                var plcstub = APEnvironment.DeviceMgr.GetPlcDevice(metaObject.ProjectHandle, metaObject.ObjectGuid);
                if (plcstub != null)
                {
                    var plc_metaobject = APEnvironment.ObjectMgr.GetObjectToRead(plcstub.ProjectHandle, plcstub.ObjectGuid);
                    if (plc_metaobject.Object is IDeviceObject3)
                    {
                        _device = plc_metaobject.Object as IDeviceObject3;
                    }
                }
            }

            // Handlers are attached here and removed only by Dispose(). The finalizer path,
            // Dispose(false), leaves them attached.
            RegisterEvents();
        }

        void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            // Any added device may bring new string tables. The cache and the iterator are both
            // dropped so the tree is walked again.
            if (metaObject != null && typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
            {
                _stringcache?.Clear();
                _deviceIterator = null;
            }
        }

        void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (e.MetaObject != null && typeof(IDeviceObject).IsAssignableFrom(e.MetaObject.Object.GetType()))
            {
                _stringcache?.Clear();
                _deviceIterator = null;
            }
        }

        void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            // A changed or plugged device can change string tables and the tree shape, so all
            // cached state is discarded.
            _stringcache?.Clear();
            _deviceIterator = null;
        }

        private void OnDevicePlugged(object sender, DeviceEventArgs e)
        {
            _stringcache?.Clear();
            _deviceIterator = null;
        }

        /// <summary>
        /// Returns a translted text or if no translated text is found the 
        /// source text supplied by stSourceText
        /// </summary>
        /// <param name="stComponentName">the Name of the Component (e.g. CANdrv of CANdrv.log)</param>
        /// <param name="uiInfoID">the Id of the LoggerText</param>
        /// <param name="stDefaultText">the Text that should be returned if no translated text could be found</param>
        /// <returns>translated LoggerText or stSourceText</returns>
        public string GetTranslatedLoggerText(string stComponentName, uint uiInfoID, string stDefaultText)
        {
            return GetTranslatedLoggerText(stComponentName, uiInfoID, stDefaultText, null);
        }

        /// <summary>
        /// Returns a translted text or if no translated text is found the 
        /// source text supplied by stSourceText
        /// </summary>
        /// <param name="stComponentName">the Name of the Component (e.g. CANdrv of CANdrv.log)</param>
        /// <param name="uiInfoID">the Id of the LoggerText</param>
        /// <param name="stDefaultText">the Text that should be returned if no translated text could be found</param>
        /// <param name="stFallbackLanguage">the language to search in, if nothing is found try in fallback language</param>
        /// <returns>translated LoggerText or stSourceText</returns>
        public string GetTranslatedLoggerText(string stComponentName, uint uiInfoID, string stDefaultText, string stFallbackLanguage)
        {
            string stValue = string.Empty;
            bool bStringFound = false;

            string key = string.Empty;

            if (_device != null)
            {
                // For example, "CANdrv" and ID 26 give "CANdrv_0000001A".
                key = MakeIdentifierString(stComponentName, uiInfoID);

                bStringFound = _stringcache.TryGetValue(key, out stValue);

                // An empty cached value marks an earlier miss. It is reported as not found without
                // searching again.
                if (bStringFound && string.IsNullOrEmpty(stValue))
                    bStringFound = false;

                else if (!bStringFound)
                {
                    // The iterator is shared and is left wherever the last search stopped, so each
                    // search must start from the translator's device.
                    Iterator.Reset();
                    if (!string.IsNullOrEmpty(stFallbackLanguage))
                    {
                        bStringFound = GetInfoValue(Iterator, Guid.Empty, stComponentName, stFallbackLanguage, uiInfoID, ref stValue);
                    }
                    else
                    {
                        bStringFound = GetInfoValue(Iterator, Guid.Empty, stComponentName, uiInfoID, ref stValue);
                    }
                    // Reached only when TryGetValue failed, so Add cannot hit a duplicate key.
                    _stringcache.Add(key, stValue);
                }
            }

            // replace variables with arguments
            stValue = ReplaceVariables(stComponentName, stValue, stDefaultText, !bStringFound);

            // remove unneeded characters
            return stValue.Trim();
        }

        /// <summary>
        /// Rebuilt lazily after the event handlers null it. It is read only when _device is not
        /// null.
        /// </summary>
        private DeviceIterator Iterator
        {
            get
            {
                if (_deviceIterator == null)
                {
                    _deviceIterator = new DeviceIterator(_device.MetaObject);
                }

                return _deviceIterator;
            }
        }

        /// <summary>
        /// Disposes the LoggerTextTranslator
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the LoggerTextTranslator
        /// </summary>
        /// <param name="bDisposing">true if the class calls itself, false otherwise</param>
        protected virtual void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                UnregisterEvents();
                _stringcache.Clear();
                _deviceIterator = null;
            }
        }

        private void RegisterEvents()
        {
            if (!_bEventsRegistered)
            {
                // we can't notify when we don't have a current application, but luckily
                // we don't ever need one, so ignore it anyway
                APEnvironment.DeviceMgr.DevicePlugged += OnDevicePlugged;
                // with ObjectAdded we are informed that new LoggerTexts could be added
                APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
                APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
                APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;
            }

            // Set after the check, so repeated calls never attach the handlers twice.
            _bEventsRegistered = true;
        }

        private void UnregisterEvents()
        {
            // unregister the events
            if (_bEventsRegistered)
            {
                APEnvironment.DeviceMgr.DevicePlugged -= OnDevicePlugged;
                APEnvironment.ObjectMgr.ObjectAdded -= OnObjectAdded;
                APEnvironment.ObjectMgr.ObjectRemoved -= OnObjectRemoved;
                APEnvironment.DeviceMgr.DeviceUpdated -= OnDeviceUpdated;
            }

            // Cleared so a later RegisterEvents attaches the handlers again.
            _bEventsRegistered = false;
        }

        ~LoggerTextTranslator()
        {
            Dispose(false);
        }

        private String MakeIdentifierString(string stCmpName, uint uiInfoID)
        {
            // Always 8 uppercase hex digits, since a uint has at most 8. For example, 255 gives
            // "000000FF".
            string hexid = uiInfoID.ToString("X").PadLeft(8, '0');
            return stCmpName + "_" + hexid;
        }

        private bool GetInfoValue(DeviceIterator iterator, Guid guidLastObject, string stComponentName, uint uiInfoID, ref string stValue)
        {
            return GetInfoValue(iterator, guidLastObject, stComponentName, null, uiInfoID, ref stValue);
        }

        /// <summary>
        /// Depth-first search. Check the current device's table, then recurse into each child in
        /// order. Only the outermost call then climbs to the ancestors. guidLastObject is the
        /// device the caller just searched; its table is not read again.
        /// </summary>
        private bool GetInfoValue(DeviceIterator iterator,
            Guid guidLastObject, string stComponentName,
            string stLanguage, uint uiInfoID, ref string stValue)
        {
            bool bStringFound = false;
            DeviceReference currentDevice = iterator.Current;
            Guid guidCurrent = currentDevice.ObjectGuid;
            IStringTable2 stringTable = null;
            var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            Int32 projectHandle = primaryProject.Handle;

            if (currentDevice.ObjectGuid != guidLastObject)
            {
                stringTable = GetStringTable(currentDevice, stringTable);
            }
            if (stringTable != null)
            {
                bStringFound = ResolveStringFromStringTable(stringTable, stLanguage, stComponentName, uiInfoID, ref stValue);
            }

            if (!bStringFound && iterator.MoveToFirstChild())
            {
                bStringFound = GetInfoValue(iterator, guidCurrent, stComponentName, stLanguage, uiInfoID, ref stValue);
                if (bStringFound)
                {
                    return true;
                }

                if (!bStringFound)
                {
                    while (iterator.MoveToNextSibling())
                    {
                        bStringFound = GetInfoValue(iterator, guidCurrent, stComponentName, stLanguage, uiInfoID, ref stValue);

                        if (bStringFound)
                        {
                            return true;
                        }
                    }
                }
                // Returns the iterator to this device so the caller's MoveToNextSibling continues
                // at the right level. A hit returns early and leaves the iterator on the found
                // device; the next search calls Reset first.
                iterator.MoveToParent();
            }

            // Recursive calls pass a non-empty guid, so only the top-level call climbs, and it
            // does not climb twice.
            if (!bStringFound && guidLastObject == Guid.Empty)
            {
                while (iterator.MoveToParent())
                {
                    // When an ancestor is not an IDeviceObject6, the previous table is kept and
                    // queried again.
                    stringTable = GetStringTable(iterator.Current, stringTable);
                    bStringFound = ResolveStringFromStringTable(stringTable, stLanguage, stComponentName, uiInfoID, ref stValue);

                    if (bStringFound)
                        break;
                }
            }

            return bStringFound;
        }

        private static bool ResolveStringFromStringTable(IStringTable2 stringTable, string stLanguage, string stComponentName, uint uiInfoID, ref string stValue)
        {
            bool bStringFound;
            try
            {
                // Section "RTSLog_<component>" and key "ID_<8 hex digits>", e.g. "RTSLog_CANdrv" /
                // "ID_0000001A". The default language is tried first. The given language is tried
                // only if that fails and the table is an IStringTable4.
                bStringFound = stringTable.ResolveString("RTSLog_" + stComponentName, "ID_" + uiInfoID.ToString("X").PadLeft(8, '0'), string.Empty, out stValue);

                if (!bStringFound && stringTable is IStringTable4 && string.IsNullOrEmpty(stLanguage) == false)
                {
                    bStringFound = (stringTable as IStringTable4).ResolveString("RTSLog_" + stComponentName, stLanguage, "ID_" + uiInfoID.ToString("X").PadLeft(8, '0'), string.Empty, out stValue);
                }
            }
            catch
            {
                // Any exception from a table, including a null table, counts as not found, so the
                // search goes on.
                bStringFound = false;
            }

            return bStringFound;
        }

        private static IStringTable2 GetStringTable(DeviceReference deviceReference, IStringTable2 stringTable)
        {
            if (deviceReference.Device != null && deviceReference.Device is IDeviceObject6)
            {
                // Only IDeviceObject6 devices expose a table. Otherwise the table passed in is
                // returned unchanged.
                stringTable = (deviceReference.Device as IDeviceObject6).StringTable;
            }

            return stringTable;
        }

        private string ReplaceVariables(String stComponentName, String stValue, String stDefaultText, bool bUseDefaultText)
        {
            try
            {
                // Translated path. stDefaultText is an XML fragment whose elements carry the
                // argument values. It is wrapped in <root> so that several top-level nodes and
                // loose text still parse.
                if (bUseDefaultText == false && stValue != String.Empty)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml("<root>" + stDefaultText + "</root>");
                    XmlElement documentElement = xmlDoc.FirstChild as XmlElement;
                    // string to be appended to the component logger
                    // reason of this solution:
                    // we append text before calling the component logger
                    // so we try to keep the layout as close as it was before the component call
                    // but we can only append elements in XmlNodeList
                    // so we must append a text element
                    String stTextAppend = String.Empty;

                    foreach (XmlNode varName in documentElement.ChildNodes)
                    {
                        if (varName is XmlElement)
                        {
                            const String strFormat = "format";
                            // For element <Arg1> this matches "{Arg1}" or "{arg1:X}" with format
                            // "X", ignoring case.
                            Regex re = new Regex("{" + varName.Name + "(:(?<" + strFormat + ">[^}]*))?}", RegexOptions.IgnoreCase);
                            MatchCollection matches = re.Matches(stValue);
                            foreach (Match matched in matches)
                            {
                                String varValue = string.Empty;
                                if (matched.Success)
                                {
                                    varValue = varName.InnerText;
                                    // format value
                                    if (matched.Groups[strFormat].Success)
                                    {
                                        // format text on behalf of 'format-info'
                                        Group formatGroup = matched.Groups[strFormat];
                                        ILoggerTextFormatProvider formatProvider = GetLoggerTextFormatProvider(stComponentName);
                                        if (formatProvider != null)
                                        {
                                            varValue = formatProvider.Format(formatGroup.Value, varValue);
                                        }
                                    }
                                    // Count 1 replaces only the first remaining placeholder. Each
                                    // match therefore gets its own formatted value, in order.
                                    stValue = re.Replace(stValue, varValue, 1);
                                    // not replaced defaultText, append to the LoggerText
                                } else
                                {
                                    stTextAppend += varName.OuterXml;
                                }
                            }
                        }
                    }
                    // logger should append text element
                    if (String.IsNullOrEmpty(stTextAppend) == false)
                    {
                        // Arguments not placed in the text are appended after a single space.
                        stValue += " " + stTextAppend;
                    }
                }
                else
                {
                    // remove argumentID XML element
                    XmlDocument xmlDoc = new XmlDocument() { PreserveWhitespace = true };
                    // Untranslated path. PreserveWhitespace keeps the default text's spacing.
                    // InnerText drops the argument tags but keeps their values, e.g. "Error
                    // <a>5</a> on bus" becomes "Error 5 on bus".
                    xmlDoc.LoadXml("<root>" + stDefaultText + "</root>");
                    stValue = (xmlDoc.FirstChild as XmlElement).InnerText;
                }
            }
            catch
            {
                // if an exception occurs e.g. ILoggerTextFormatProviders are buggy
                // the textmustn't be manipulated (replaced)
                stValue = stDefaultText;
            }

            return stValue;
        }

        /// <summary>
        /// Shared by all translators and keyed by lowercased component name. Only hits are stored,
        /// so a component without a provider rescans all providers on every call.
        /// </summary>
        private static LDictionary<string, ILoggerTextFormatProvider> s_FormatProviderByComponentName = new LDictionary<string, ILoggerTextFormatProvider>();

        private static ILoggerTextFormatProvider GetLoggerTextFormatProvider(string stComponentName)
        {
            ILoggerTextFormatProvider formatProvider = null;
            if (!s_FormatProviderByComponentName.TryGetValue(stComponentName.ToLowerInvariant(), out formatProvider))
            {
                foreach (ILoggerTextFormatProvider provider in APEnvironment.LoggerTextFormatProviders)
                {
                    // The first provider that accepts the component name wins.
                    if (provider.GetMatch(stComponentName))
                    {
                        formatProvider = provider;
                        s_FormatProviderByComponentName[stComponentName.ToLowerInvariant()] = provider;
                        break;
                    }
                }
            }

            return formatProvider;
        }
    }

    /// <summary>
    /// Creates new LoggerTextTranslator-objects on request
    /// </summary>
    [TypeGuid("{9B0A3E3E-17E2-43b7-9915-7E4F7F52D885}")]
    internal class LoggerTextTranslatorFactory : PELTELOR.ElreVia.Logging.ILoggerTextTranslatorFactory2
    {
        /// <summary>
        /// Create an instance of a <see cref="PELTELOR.ElreVia.Logging.ILoggerTextTranslator"/>
        /// </summary>
        /// <param name="metaObject">metaObject using the LoggerTextTranslator</param>
        /// <returns><see cref="PELTELOR.ElreVia.Logging.ILoggerTextTranslator"/> object.</returns>
        public ILoggerTextTranslator CreateLoggerTextTranslator(IMetaObject metaObject)
        {
            // A null meta object yields no translator rather than an exception.
            if (metaObject != null)
            {
                return new LoggerTextTranslator(metaObject);
            }
            return null;
        }

        /// <summary>
        /// Create an instance of a <see cref="PELTELOR.ElreVia.Logging.ILoggerTextTranslator"/>
        /// </summary>
        /// <param name="device">device using the LoggerTextTranslator</param>
        /// <returns><see cref="PELTELOR.ElreVia.Logging.ILoggerTextTranslator"/> object.</returns>
        public ILoggerTextTranslator CreateLoggerTextTranslator(IDeviceObject3 device)
        {
            if (device != null)
            {
                return CreateLoggerTextTranslator(device.MetaObject);
            }
            return null;
        }
    }
}
