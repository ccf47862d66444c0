/*
 * Handles a device type whose password travels inside the device application as an XML file named
 * by DevicePasswordFileName. When a device is created from an application, that file is opened and
 * parsed, and its password goes to the offline device facade. When the application is saved, the
 * facade's password is turned back into XML and added to the application. Insertion is refused
 * unless the Automotive add-on is installed. Slot types map to module slots, and both services are
 * resolved lazily from the system manager on first use.
 */
using System;
using System.IO;
using System.Xml;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.DeviceApplication.DeviceStrategies
{
    internal class LdaDeviceStrategy8400 : LdaDeviceStrategyBase
    {
        /// <summary>
        /// The one file name shared by DeviceCreated, SavingDeviceApplication, VerifyPasswords and
        /// ReadDevicePassword, so a file saved here is found again when the application is loaded.
        /// </summary>
        private const string DevicePasswordFileName = @"UserPar.xml";

        public object Context { get; set; }

        private IDeviceApplicationBuilder deviceApplicationBuilder;
        /// <summary>
        /// The first access calls GetService and caches the result. If the service comes back null,
        /// the ?? sees null again and the lookup is repeated on the next access.
        /// </summary>
        private IDeviceApplicationBuilder DeviceApplicationBuilder => deviceApplicationBuilder ?? (deviceApplicationBuilder = Engineering.SystemManager.GetService<IDeviceApplicationBuilder>());

        private IOfflineDeviceFacade offlineDeviceFacade;
        private IOfflineDeviceFacade OfflineDeviceFacade => offlineDeviceFacade ?? (offlineDeviceFacade = Engineering.SystemManager.GetService<IOfflineDeviceFacade>());

        public override Engineering.IResult<bool> CanInsertDevice(DeviceApplicationPreview deviceApplicationPreview)
        {
            // The add-on check runs before the base rules. Without the add-on those rules are
            // never consulted, and the result carries the DeviceTypeNotSupported message.
            if (!Lanrovel.Engineering.AddOns.AddOnManager.IsInstalled(Lanrovel.Engineering.AddOns.AddOns.Automotive))
            {
                return new Lanrovel.Engineering.Result<bool>(false, global::Lanrovel.Implementations.DeviceApplication.Properties.Resources.DeviceTypeNotSupported);
            }

            return base.CanInsertDevice(deviceApplicationPreview);
        }

        public override void DeviceCreated(IDevice device, Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplication)
        {
            Stream passwordStream = this.DeviceApplicationBuilder.OpenFile(deviceApplication, DevicePasswordFileName, FileType.General);
            // A null stream means the application holds no password file, and the device's
            // password is left untouched.
            if (null != passwordStream)
            {
                // The helper closes the stream itself. If the XML has no Security/Password node,
                // it returns null, and that null is still passed to SetDevicePassword.
                string password = ReadDevicePassword(passwordStream);
                passwordStream.Close();

                OfflineDeviceFacade.SetDevicePassword(device, password);
            }
        }

        public override void SavingDeviceApplication(IDevice device, Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplicationFile)
        {
            string password = OfflineDeviceFacade.GetDevicePassword(device);
            // A null or empty password writes no file, so a later DeviceCreated on this
            // application finds nothing to set.
            if (string.IsNullOrEmpty(password) == false)
            {
                MemoryStream devicePasswordStream = new MemoryStream();
                CreateDevicePasswordFile(devicePasswordStream, password);
                devicePasswordStream.Position = 0;

                // The bytes are stored as a General file under the same name that DeviceCreated
                // and the preview readers open.
                this.DeviceApplicationBuilder.AddFile(deviceApplicationFile, devicePasswordStream.ToArray(), FileType.General, DevicePasswordFileName);
                devicePasswordStream.Close();
            }
        }

        /// <summary>
        /// Opens and parses the password file when one exists, but returns true whatever it
        /// contains. Only an exception from opening or parsing changes the outcome.
        /// </summary>
        public override bool VerifyPasswords(DeviceApplicationPreview deviceApplicationPreview)
        {
            string devicePassword = null;
            using (Stream stream = OpenRead(deviceApplicationPreview, DevicePasswordFileName, FileType.General))
            {
                if (null != stream)
                {
                    devicePassword = ReadDevicePassword(stream);
                    stream.Close();
                }
            }

            // do not ask for password of stored device
            return true;
        }

        /// <summary>
        /// Gives the password text from a preview, or null when the file is absent or has no
        /// Security/Password node.
        /// </summary>
        public override string ReadDevicePassword(DeviceApplicationPreview deviceApplicationPreview)
        {
            string devicePassword = null;
            using (Stream stream = OpenRead(deviceApplicationPreview, DevicePasswordFileName, FileType.General))
            {
                if (null != stream)
                {
                    devicePassword = ReadDevicePassword(stream);
                    stream.Close();
                }
            }

            return devicePassword;
        }

        /// <summary>
        /// Matches slot.Type with an ordinal, case-sensitive string switch. "MCI8400" maps to
        /// CommunicationModule1Slot, "MSI8400" to SafetyModuleSlot, and any other value stays
        /// Reserved.
        /// </summary>
        public override ModuleSlot GetModuleSlot(ISlot slot)
        {
            ModuleSlot reserved = ModuleSlot.Reserved;

            switch (slot.Type)
            {
                case "MCI8400":
                    reserved = ModuleSlot.CommunicationModule1Slot;
                    break;

                case "MSI8400":
                    reserved = ModuleSlot.SafetyModuleSlot;
                    break;
            }

            return reserved;
        }

        /// <summary>
        /// SelectSingleNode with "Security/Password" starts at the document node, so Security must
        /// be the root element. An empty Password element yields an empty string, not null.
        /// </summary>
        private static string ReadDevicePassword(Stream stream)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, Load does not fetch external resources that the document
            // references.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(stream);
            stream.Close();

            XmlNode passwordNode = xmlDoc.SelectSingleNode(@"Security/Password");
            if (null != passwordNode)
            {
                return passwordNode.InnerText;
            }

            return null;
        }

        /// <summary>
        /// Writes &lt;Security
        /// FileVersion="1"&gt;&lt;Password&gt;text&lt;/Password&gt;&lt;/Security&gt; to the stream.
        /// For a null password nothing is written and the stream stays empty.
        /// </summary>
        private static void CreateDevicePasswordFile(Stream stream, string password)
        {
            if (null != password)
            {
                XmlDocument xmlDoc = new XmlDocument();

                XmlElement securityNode = xmlDoc.CreateElement("Security");
                xmlDoc.AppendChild(securityNode);
                securityNode.SetAttribute("FileVersion", @"1"); // The file format must be set to Version 1

                XmlNode passwordNode = securityNode.AppendChild(xmlDoc.CreateElement("Password"));
                passwordNode.InnerText = password;

                xmlDoc.Save(stream);
            }
        }
    }
}
