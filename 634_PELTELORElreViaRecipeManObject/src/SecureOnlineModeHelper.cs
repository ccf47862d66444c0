/*
 * Decides whether writing a recipe must first be confirmed by the user. The check follows the
 * application object to its device and reads the secure online mode flag from the device's
 * communication settings. It uses ICommunicationSettings2 when that is available, or else calls
 * the generic function GetSecureOnlineMode. A missing application, device or settings object
 * counts as not secure, so the write then goes ahead without a prompt.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

using System.Xml;
using System.Diagnostics;

namespace PELTELOR.ElreVia.RecipeManObject
{
    class SecureOnlineModeHelper
    {
        int _nProjectHandle;
        Guid _gdApp;

        public SecureOnlineModeHelper(int nProjectHandle, Guid gdApplication)
        {
            _nProjectHandle = nProjectHandle;
            _gdApp = gdApplication;
        }

        /// <summary>
        /// Returns true when the write may proceed: always if secure mode is off or cannot be
        /// determined, and otherwise only when the user answers Yes to a prompt whose default
        /// answer is No.
        /// </summary>
        internal bool PromptWriteRecipeIfNecessary(string stRecipeName)
        {
            if (stRecipeName == null)
                throw new ArgumentNullException("stRecipeName");
            if (!IsApplicationInSecureOnlineMode()) // don't introduce a login dialoge
                return true;

            string stOperation = string.Format(Strings.WriteRecipeOperation, stRecipeName);
            string stMsg = string.Format(Strings.PromptExecuteOperation, stOperation);
            return APEnvironment.MessageService.Prompt(stMsg, PromptChoice.YesNo, PromptResult.No, "RecipeManObject_WriteRecipe_Prompt") == PromptResult.Yes;
        }

        bool IsApplicationInSecureOnlineMode()
        {
            // online application = app compiled from project files
            if (!APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _gdApp))
                return false; // since it is an online app, we need the project file

            IMetaObject moApplication = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _gdApp);
            Debug.Assert(moApplication != null);
            IApplicationObject appObject = moApplication.Object as IApplicationObject;
            if (appObject == null)
                return false; // online application could not be found

            // Looks up the device through the DeviceGuid stored on the application object, within
            // the same project.
            if (!APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, appObject.DeviceGuid))
                return false;// compiled application, but still we have no device where we can check for sec online mode.
            
            IMetaObject moDevice = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, appObject.DeviceGuid);
            Debug.Assert(moDevice != null);
            IDeviceObject deviceObject = moDevice.Object as IDeviceObject;
            if (deviceObject == null)
                return false;

            ICommunicationSettings setts = deviceObject.CommunicationSettings;
            // The typed interface is checked first; the generic extension function is only a
            // fallback for settings that expose it.
            if (setts != null && setts is ICommunicationSettings2)
            {
                return ((ICommunicationSettings2)setts).SecureOnlineMode;
            }
            else if (setts != null && setts is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)setts).IsFunctionAvailable("GetSecureOnlineMode"))
            {
                // Sends a document whose root is an empty Input element. XmlConvert.ToBoolean
                // parses the inner text of the returned root, accepting "true", "false", "1" or
                // "0" and throwing on anything else.
                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateElement("Input"));
                return XmlConvert.ToBoolean(((IGenericInterfaceExtensionProvider)setts).CallFunction("GetSecureOnlineMode", doc).DocumentElement.InnerText);
            }
            return false;
        }
    }
}
