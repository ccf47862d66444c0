/*
 * Caches parsed GSDML device descriptions (ISO15745Profile) per registered editor, so repeated
 * lookups avoid re-reading and deserializing the XML. Editors register with AddEditor, which also
 * hooks the device manager's DeviceUpdated event once; any device update clears every cached
 * entry, so the next GetGsdml reloads. GetGsdml fills an empty entry by borrowing the profile
 * already held by another editor for the same device Id, Type and Version. Otherwise it loads the
 * profile through GetFileRef and LoadGsdmlFile, which open the native description file from the
 * device's additional files and deserialize it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Language;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.Conversion;
using PELTELOR.ElreVia.DeviceObject.PropertyPageUI;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Threading;

namespace PELTELOR.ElreVia.ProfinetIO
{
    internal static class GsdmlBuffer
    {
        private class GsdmlData
        {
            internal IDeviceIdentification deviceID;
            internal ISO15745Profile xml;
            internal void Clear()
            {
                deviceID = null;
                xml = null;
            }
        }
        private static bool s_initialized = false;
        /// <summary>
        /// Keyed by editor object; entries stay until RemoveEditor is called.
        /// </summary>
        private static Dictionary<object, GsdmlData> editorRefs = new Dictionary<object, GsdmlData>();
        internal static void AddEditor(object editor)
        {
            Init();
            // Registering again replaces the entry and drops any cached profile for that editor.
            editorRefs[editor] = new GsdmlData();
        }
        internal static void RemoveEditor(object editor)
        {
            editorRefs.Remove(editor);
        }
        private static void Init()
        {
            if (!s_initialized)
            {
                APEnvironment.DeviceMgr.DeviceUpdated += deviceManager_DeviceUpdated;
                s_initialized = true;
            }
        }

        private static void deviceManager_DeviceUpdated(object sender, DeviceObject.DeviceEventArgs e)
        {
            foreach (GsdmlData data in editorRefs.Values)
            {
                data.Clear();
            }
        }
        internal static ISO15745Profile GetGsdml(object editor, IDeviceObject device)
        {
            GsdmlData data = null;
            if (editor != null && editorRefs.TryGetValue(editor, out data))
            {
                // An entry is filled only while deviceID is null, that is, after registration or
                // after a device update; once set, the cached profile is returned whichever device
                // is passed.
                if (data.deviceID == null)
                {
                    data.deviceID = device.DeviceIdentification;
                    foreach (GsdmlData data2 in editorRefs.Values)
                    {
                        if (data2!=data && data2.deviceID != null)
                        {
                            // Two entries match only if Id, Type and Version are all equal; for
                            // example, the same Id with a different Version loads its own copy.
                            if (data2.deviceID.Id == data.deviceID.Id && data2.deviceID.Type == data.deviceID.Type && data2.deviceID.Version == data.deviceID.Version)
                            {
                                data.xml = data2.xml;
                                break;
                            }
                        }
                    }
                    if (data.xml == null)
                    {
                        data.xml = LoadGsdmlFile(device);
                    }
                }
                // If loading failed, deviceID stays set but xml is null, so each later call falls
                // through and reloads the file without caching it.
                if (data.xml != null)
                {
                    return data.xml;
                }
            }
            // Also reached for a null or unregistered editor, which loads a fresh profile on every
            // call.
            return LoadGsdmlFile(device);
        }
        internal static IRepositoryFileReference GetFileRef(IDeviceObject device)
        {
            if (device.DeviceInfo.AdditionalFiles != null)
            {
                IRepositoryFileReference fileRef = device.DeviceInfo.AdditionalFiles[GsdmlDeviceDescriptionConverter.NATIVE_DESCRIPTION];
                return fileRef;
            }
            return null;
        }
        internal static ISO15745Profile LoadGsdmlFile(IDeviceObject device)
        {
            IRepositoryFileReference fileRef = GetFileRef(device);
            return LoadGsdmlFile(fileRef);
        }
        internal static ISO15745Profile LoadGsdmlFile(IRepositoryFileReference fileref)
        {
            if (fileref != null)
            {
                Stream stm = null;
                try
                {
                    DateTime s = DateTime.Now;
                    stm = fileref.OpenFileStream();
                    XmlReader compiledXmlReader = XmlReader.Create(stm);
                    XmlSerializer s2 = new XmlSerializer(typeof(ISO15745Profile));
                    // CanDeserialize checks that the document's root element fits ISO15745Profile;
                    // if it does not, null is returned without an error message.
                    if (s2.CanDeserialize(compiledXmlReader))
                    {
                        var res = (ISO15745Profile)s2.Deserialize(compiledXmlReader);
                        if (res != null)
                        {
                            res.CultureInfo = Thread.CurrentThread.CurrentUICulture;
                        }
                        if (res != null)
                        {
                            res.RebuildBuffers();
                        }
                        return res;
                    }
                    return null;
                }
                catch (Exception e)
                {
                    // Any failure while opening or parsing is reported through the message
                    // service, and the method returns null.
                    APEnvironment.MessageService.Error(e.Message, "Exception");
                }
                finally
                {
                    if (stm != null)
                    {
                        stm.Close();
                    }
                }
            }
            return null;
        }
    }
}
