/*
 * Loads a compiler-version table from an XML file near the application and answers lookups against
 * it. Read streams the file once with one XmlTextReader. When it meets a section's start element,
 * it hands the reader to that section's parser, which consumes nodes up to the section's end
 * element and returns a dictionary that Read stores in a field. The two controller lookups find
 * entries by a key built from a device's type and id, and PlcDesignerVersions exposes the second
 * table. Read must run first: until then the lookups give an empty list or null, and the property
 * gives null.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using System.IO;
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard
{
    public class WizardCompileVersionsReader
    {
        /// <summary>
        /// Controller entries grouped by the "type_id" key from DeviceIdentification.GetKey. It
        /// stays null until Read finds a ControllerCompilerVersions section.
        /// </summary>
        private Dictionary<string, List<ControllerCompilerVersion>> controllerCompilerVersions;
        /// <summary>
        /// PLC Designer entries keyed by their ELREVIA compiler version. It stays null until Read
        /// finds a PLCDesignerCompilerVersions section.
        /// </summary>
        private Dictionary<string, PlcDesignerVersion> plcDesignerVersions;

        /// <summary>
        /// Fills both tables from the file. If the folder or the file is missing, nothing is read
        /// and no message is shown. A section absent from the file leaves its field unchanged, so a
        /// repeated call keeps values from an earlier read.
        /// </summary>
        public void Read()
        {
            FileInfo executableFileInfo = new FileInfo(Application.ExecutablePath);
            // The table is looked up beside the executable's parent folder. For an executable in
            // Root\Bin, the file is Root\LanrovelCompilerVersions\CompilerVersions.xml.
            DirectoryInfo compilerVersionDir = new DirectoryInfo(Path.Combine(executableFileInfo.Directory.Parent.FullName, "LanrovelCompilerVersions"));
            if (compilerVersionDir.Exists == true)
            {
                FileInfo fileCompilerVersions = new FileInfo(Path.Combine(compilerVersionDir.FullName, "CompilerVersions.xml"));
                if (fileCompilerVersions.Exists == true)
                {
                    using (XmlTextReader reader = new XmlTextReader(fileCompilerVersions.FullName))
                    {
                        // With no resolver, external resources that the XML refers to, such as a
                        // DTD, are not fetched.
                        reader.XmlResolver = null;
                        try
                        {
                            while (reader.Read())
                            {
                                // Node is the start of an element.
                                switch (reader.NodeType)
                                {
                                    case XmlNodeType.Element:
                                        // Only these two section names are acted on here. Each
                                        // section parser advances the shared reader past its own
                                        // end element, so the loop resumes after that section.
                                        switch (reader.Name)
                                        {
                                            case "ControllerCompilerVersions":
                                                this.controllerCompilerVersions = ReadControllerCompilerVersions(reader);
                                                break;
                                            case "PLCDesignerCompilerVersions":
                                                this.plcDesignerVersions = ReadPlcDesignerCompilerVersions(reader);
                                                break;
                                        }
                                        break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception that escapes the section parsers ends reading and is
                            // reported. Fields already assigned keep their values.
                            APEnvironment.Engine.MessageService.Error(string.Format("An error occurs in methode WizardCompileVersionsReaderRead\n\nError Message:\n{0}", ex.Message));
                        }
                        finally
                        {
                            reader.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored dictionary itself, or null before a section has been read.
        /// </summary>
        public Dictionary<string, PlcDesignerVersion> PlcDesignerVersions
        {
            get
            {
                return this.plcDesignerVersions;
            }
        }

        /// <summary>
        /// Returns the list held in the table, not a copy, so changes a caller makes to it show in
        /// later lookups. For an unknown device or an unread table, it returns a new empty list on
        /// each call.
        /// </summary>
        public List<ControllerCompilerVersion> GetAllCompilerVersionsBelongsToController(IDeviceIdentification deviceIdentification)
        {
            // A new DeviceIdentification is built only to reuse GetKey. For example, Type 4096 and
            // Id "1234" give the key "4096_1234".
            DeviceIdentification devicId = new DeviceIdentification(deviceIdentification.Type, deviceIdentification.Id);
            string key = devicId.GetKey();
            List<ControllerCompilerVersion> controllerCompilerVersions;
            if(this.controllerCompilerVersions != null && this.controllerCompilerVersions.TryGetValue(key, out controllerCompilerVersions))
            {
                return controllerCompilerVersions;
            }
            return new List<ControllerCompilerVersion>();
        }

        /// <summary>
        /// Picks an entry for the device's firmware version. It returns the first entry whose
        /// ControllerVersion equals it; otherwise it returns the highest ControllerVersion below
        /// it; otherwise null.
        /// </summary>
        public ControllerCompilerVersion GetFavoriteCompilerVersion(IDeviceIdentification deviceIdentification)
        {
            DeviceIdentification devicId = new DeviceIdentification(deviceIdentification.Type, deviceIdentification.Id);
            string key = devicId.GetKey();
            ControllerCompilerVersion favoriteCompilerVersion = null;
            List<ControllerCompilerVersion> controllerCompilerVersionsList;
            if (this.controllerCompilerVersions != null && this.controllerCompilerVersions.TryGetValue(key, out controllerCompilerVersionsList))
            {
                foreach(ControllerCompilerVersion controllerCompilerVersion in controllerCompilerVersionsList)
                {
                    // Positive rc means the entry is older than the device. For example, a device
                    // at "3.2" with entries "3.0", "3.1" and "4.0" skips "4.0", keeps "3.0", then
                    // replaces it with "3.1". The result is "3.1".
                    int rc = CompareVersions(deviceIdentification.Version, controllerCompilerVersion.ControllerVersion);
                    if(rc == 0)
                    {
                        return controllerCompilerVersion;
                    }
                    else if(rc > 0) 
                    {
                        if(favoriteCompilerVersion == null)
                        {
                            favoriteCompilerVersion = controllerCompilerVersion;
                        }
                        else
                        {
                            // Because the test is >= 0, among entries with the same
                            // ControllerVersion the later one in the list wins.
                            if(CompareVersions(controllerCompilerVersion.ControllerVersion, favoriteCompilerVersion.ControllerVersion) >= 0)
                            {
                                favoriteCompilerVersion = controllerCompilerVersion;
                            }
                        }
                    }
                }
            }
            // Null when no entry is equal to or older than the device version, or when the device
            // is unknown.
            return favoriteCompilerVersion;
        }

        /// <summary>
        /// Compares numerically when both strings parse as System.Version (two to four
        /// dot-separated parts). "3.10" is then greater than "3.2", and "3.2.0" counts as greater
        /// than "3.2", since a missing build part ranks below 0.
        /// </summary>
        private static int CompareVersions(string left, string right)
        {
            System.Version leftVersion;
            System.Version rightVersion;
            if (System.Version.TryParse(left, out leftVersion) && System.Version.TryParse(right, out rightVersion))
            {
                return leftVersion.CompareTo(rightVersion);
            }
            // If either side fails to parse, such as a single number like "3", plain string
            // comparison is used instead. A null left value throws here.
            return left.CompareTo(right);
        }

        /// <summary>
        /// Reads a flat run of elements. Each DeviceIdentification makes its key's list the current
        /// one, and the CompilerVersion elements after it are appended to that list. Reading ends
        /// at the ControllerCompilerVersions end element or at the end of the document.
        /// </summary>
        private Dictionary<string, List<ControllerCompilerVersion>> ReadControllerCompilerVersions(XmlTextReader reader)
        {
            Dictionary<string, List<ControllerCompilerVersion>> controllerCompilerVersions = new Dictionary<string, List<ControllerCompilerVersion>>();
            List<ControllerCompilerVersion> controllerCompilerVersionsList = null;
            try
            {
                while (reader.Read())
                {
                    // Node is the start of an element.
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.Name)
                            {
                                case "DeviceIdentification":
                                    // A missing or non-numeric Type attribute throws from
                                    // int.Parse. The exception goes to the catch below, and only
                                    // the entries read so far are returned.
                                    DeviceIdentification deviceIdentification = new DeviceIdentification(int.Parse(reader.GetAttribute("Type")), reader.GetAttribute("Id"));
                                    string key = deviceIdentification.GetKey();
                                    // A repeated DeviceIdentification with the same key reuses the
                                    // existing list, so its later CompilerVersion elements are
                                    // appended rather than replacing the earlier ones.
                                    if (!controllerCompilerVersions.TryGetValue(key, out controllerCompilerVersionsList))
                                    {
                                        controllerCompilerVersionsList = new List<ControllerCompilerVersion>();
                                        controllerCompilerVersions.Add(key, controllerCompilerVersionsList);
                                    }
                                    break;
                                case "CompilerVersion":
                                    ControllerCompilerVersion controllerCompilerVersion = new ControllerCompilerVersion();
                                    controllerCompilerVersion.ControllerVersion = reader.GetAttribute("ControllerVersion");
                                    controllerCompilerVersion.CompilerVersionElreVia = reader.GetAttribute("ElreVia");
                                    // A CompilerVersion that comes before any DeviceIdentification
                                    // has no current list. The resulting exception is reported
                                    // with the reader's line and column.
                                    controllerCompilerVersionsList.Add(controllerCompilerVersion);
                                    break;
                            }

                            break;
                        case XmlNodeType.EndElement:
                            if (reader.Name == "ControllerCompilerVersions")
                            {
                                return controllerCompilerVersions;
                            }
                            break;
                    }
                }
            }
            catch(Exception exc)
            {
                // The error is shown here and not rethrown, so Read still stores the partial
                // dictionary below.
                APEnvironment.Engine.MessageService.Error(string.Format("An error occurs when reading the controller version XML-File.\nPosition: Line {0}, Column{1} \n\nError Message:\n{2}", reader.LineNumber, reader.LinePosition, exc.Message));
            }
            return controllerCompilerVersions;
        }

        /// <summary>
        /// Collects every PLCDesignerVersion element until the PLCDesignerCompilerVersions end
        /// element. Other element names inside the section are ignored.
        /// </summary>
        private Dictionary<string, PlcDesignerVersion> ReadPlcDesignerCompilerVersions(XmlTextReader reader)
        {
            Dictionary<string, PlcDesignerVersion> plcDesignerVersions = new Dictionary<string, PlcDesignerVersion>();
            try
            {
                while (reader.Read())
                {
                    // Node is the start of an element.
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if(reader.Name == "PLCDesignerVersion")
                            {
                                PlcDesignerVersion plcDesignerVersion = new PlcDesignerVersion();
                                plcDesignerVersion.PLCDesignerVersion = reader.GetAttribute("PlcDesigner");
                                plcDesignerVersion.CompilerVersionElreVia = reader.GetAttribute("ElreVia");
                                // Entries are keyed by ELREVIA compiler version. For a duplicate,
                                // the first entry is kept and the later one is only reported. A
                                // missing ElreVia attribute gives a null key, which makes
                                // ContainsKey throw into the catch below.
                                if(plcDesignerVersions.ContainsKey(plcDesignerVersion.CompilerVersionElreVia))
                                {
                                    APEnvironment.Engine.MessageService.Error("Internal error:\nIn file 'CompilerVersions.xml' in tag <PLCDesignerCompilerVersions> \nhave more than one PLC Designer the same ELREVIA Compiler version!");
                                }
                                else
                                {
                                    plcDesignerVersions.Add(plcDesignerVersion.CompilerVersionElreVia, plcDesignerVersion);
                                }
                            }
                            break;
                        case XmlNodeType.EndElement:
                            if (reader.Name == "PLCDesignerCompilerVersions")
                            {
                                return plcDesignerVersions;
                            }
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                APEnvironment.Engine.MessageService.Error(string.Format("An error occurs when reading the controller version XML-File.\nPosition: Line {0}, Column{1} \n\nError Message:\n{2}", reader.LineNumber, reader.LinePosition, exc.Message));
            }
            // Reached when the document ends before the section's end element, or after an error
            // was reported. The entries gathered so far are returned.
            return plcDesignerVersions;
        }


        /// <summary>
        /// Pairs a numeric device type with a string id so that both the file parser and the
        /// lookups derive the same dictionary key.
        /// </summary>
        public class DeviceIdentification
        {
            private int type;
            private string id;

            public DeviceIdentification(int type, string id)
            {
                this.type = type;
                this.id = id;
            }

            public string Id
            {
                get
                {
                    return this.id;
                }
            }

            public int Type
            {
                get
                {
                    return this.type;
                }
            }

            /// <summary>
            /// Because the type is printed as a number, the first underscore always separates the
            /// type from an id that contains underscores of its own. A null id gives a key ending
            /// in "_".
            /// </summary>
            public string GetKey()
            {
                return string.Format("{0}_{1}", this.type, this.id);
            }
        }

        /// <summary>
        /// One row of a controller's table: the firmware version it applies to and the ELREVIA
        /// compiler version that goes with it.
        /// </summary>
        public class ControllerCompilerVersion
        {
            /// <summary>
            /// Controller firmware version
            /// </summary>
            public string ControllerVersion;

            /// ElreVia compiler version (PLC Designer uses ElreVia compiler)
            public string CompilerVersionElreVia;

            /// PLC Designer compiler version
            public string CompilerVersionPlcDesigner;

            public ControllerCompilerVersion()
            {
            }

            /// <summary>
            /// Sets only the ELREVIA compiler version, from the string form of the given version.
            /// ControllerVersion stays null.
            /// </summary>
            public ControllerCompilerVersion(Version version)
            {
                this.CompilerVersionElreVia = version.ToString();
            }

            /// <summary>
            /// With the PLC Designer version set, this gives "V3.5 (PLC Designer: V2.0)"; without
            /// it, just "V3.5". The file parser never sets that field.
            /// </summary>
            public override string ToString()
            {
                if (this.CompilerVersionPlcDesigner != null)
                {
                    return string.Format("V{0} (PLC Designer: V{1})", this.CompilerVersionElreVia, this.CompilerVersionPlcDesigner);
                }
                return string.Format("V{0}", this.CompilerVersionElreVia);
            }


        }

        /// <summary>
        /// One row of the PLC Designer table, linking a PLC Designer version to the ELREVIA
        /// compiler version it uses.
        /// </summary>
        public class PlcDesignerVersion
        {
            /// <summary>
            /// PLC Designer version
            /// </summary>
            public string PLCDesignerVersion;

            /// ElreVia compiler version (PLC Designer uses ElreVia compiler)
            public string CompilerVersionElreVia;

            public PlcDesignerVersion()
            {
            }

            /// <summary>
            /// Returns null when the PlcDesigner attribute was absent from the file.
            /// </summary>
            public override string ToString()
            {
                return PLCDesignerVersion;
            }
        }
    }
}
