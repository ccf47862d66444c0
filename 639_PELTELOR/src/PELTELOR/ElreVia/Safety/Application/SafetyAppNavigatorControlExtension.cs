/*
 * Adds a rendering hook to two navigator views, recognized by their persistence GUIDs, that
 * decorates the tree nodes of safety objects. For a loaded safety application, safety code object
 * or device, it asks the parent safety application whether the object belongs to its pin, and if
 * so it appends a pin icon to the node's decoration icons. Safety POUs also get a text color: gray
 * for a function block whose compile signature lists no declarers, black otherwise. Any exception
 * raised while rendering is caught, and changes already made to the ref parameters stay in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
 
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Controls;
 
using PELTELOR.ElreVia.NavigatorControl;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Safety.POU;

namespace PELTELOR.ElreVia.Safety.Application
{
    [TypeGuid("{C8A3C977-90DD-4dba-8C9C-B442B28B2058}")]
    public class SafetyAppNavigatorControlExtension : INavigatorControlExtension
    {
        /// <summary>
        /// Persistence GUIDs of the only two navigators the callback acts on; nodes shown in any
        /// other navigator keep their appearance.
        /// </summary>
        public static readonly Guid GUID_DEVICENAVIGATORFACTORY = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
        public static readonly Guid GUID_POUSNAVIGATORFACTORY = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");

        public SafetyAppNavigatorControlExtension()
        {
        }

        #region INavigatorControlExtension Members

        /// <summary>
        /// Returns null, so this extension adds no filtering to the navigator.
        /// </summary>
        public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
        {
            NavigatorControlFilterCallback filterCallback = null;

            return filterCallback;
        }

        /// <summary>
        /// Hands the navigator a delegate to the static RenderingCallback below; the extension
        /// keeps no state of its own.
        /// </summary>
        public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
        {
            NavigatorRenderingCallback renderingCallback = new NavigatorRenderingCallback(RenderingCallback);

            return renderingCallback;
        }

        /// <summary>
        /// The node's appearance changes only through the ref parameters, so any parameter left
        /// unassigned keeps the value the navigator passed in.
        /// </summary>
        private static void RenderingCallback(
            INavigatorControl control,
            IMetaObjectStub metaObjectStub,
            object data,
            ref string stText,
            ref Color foreColor,
            ref Color backColor,
            ref FontStyle fontStyle,
            ref Icon[] decoratingIcons)
        {
            // Set when the object belongs to the pin of its safety application; it decides whether
            // the pin icon is appended.
            bool bInPin = false;

            try
            {
                if ((GUID_DEVICENAVIGATORFACTORY == control.PersistenceGuid) ||
                    (GUID_POUSNAVIGATORFACTORY == control.PersistenceGuid))
                {
                    // Only objects that are already loaded are examined, so nodes of unloaded
                    // objects keep their default look.
                    if ((APEnvironment.ObjectMgr != null) && APEnvironment.ObjectMgr.IsObjectLoaded(
                            metaObjectStub.ProjectHandle,
                            metaObjectStub.ObjectGuid))
                    {
                        // An application node counts as pinned only when all of its objects are
                        // part of the pin.
                        if (typeof(SafetyApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
                        {
                            SafetyApplicationObject safetyApplicationObj =
                                (SafetyApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(
                                    metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid).Object;

                            bool containsPinReference = safetyApplicationObj.AreAllObjectsPartOfPin();
                            if (containsPinReference)
                            {
                                bInPin = true;
                            }
                        }
                        else if (typeof(AbstractSafetyCodeObject).IsAssignableFrom(metaObjectStub.ObjectType))
                        {
                            AbstractSafetyCodeObject codeObj =
                                (AbstractSafetyCodeObject)APEnvironment.ObjectMgr.GetObjectToRead(
                                    metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid).Object;

                            // Code objects are looked up in the parent application's pin by name,
                            // version and content CRC, whereas devices below are looked up by
                            // object GUID.
                            SafetyApplicationObject appObject = ObjectsCommon.FindParentSafetyAppObject(codeObj);
                            if (appObject != null)
                            {
                                bool isPartOfPin = appObject.IsObjectPartOfPin(
                                    codeObj.ObjectName, codeObj.ObjectVersion, codeObj.ContentCRC);
                                if (isPartOfPin)
                                {
                                    bInPin = true;
                                }
                            }

                        }
                        else if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                        {
                            IDeviceObject deviceObj =
                                (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(
                                    metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid).Object;

                            // A device with no parent safety application returns here, with no
                            // icon and no color change.
                            SafetyApplicationObject appObject = ObjectsCommon.FindParentSafetyAppObject(deviceObj);
                            if ((appObject != null) && (deviceObj != null))
                            {
                                bInPin = appObject.IsObjectPartOfPin(deviceObj.MetaObject.ObjectGuid);
                            }
                            else
                            {
                                // No overlays for standard I/O modules
                                return;
                            }

                        }
                        else
                        {
                            // No overlays for other types
                            return;
                        }

                        // Builds an icon array one longer than the existing one with the pin icon
                        // last. For example, two existing icons give a three-element array with
                        // the pin icon at index 2; a null array becomes a one-element array.
                        Icon[] icons = null;
                        if (bInPin)
                        {
                            if (decoratingIcons == null)
                            {
                                icons = new Icon[] { Resources.PinOk };
                            }
                            else
                            {
                                icons = new Icon[decoratingIcons.Length + 1];
                                decoratingIcons.CopyTo(icons, 0);
                                icons[decoratingIcons.Length] = Resources.PinOk;
                            }
                            decoratingIcons = icons;
                        }

                        // The color step applies only to safety POUs; every other object type
                        // keeps the color the navigator supplied.
                        if (typeof(AbstractSafetyPOUObject).IsAssignableFrom(metaObjectStub.ObjectType))
                        {
                            AbstractSafetyPOUObject pouObj =
                                (AbstractSafetyPOUObject)APEnvironment.ObjectMgr.GetObjectToRead(
                                metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid).Object;

                            SafetyApplicationObject appObj = ObjectsCommon.FindParentSafetyAppObject(pouObj);
                            if (appObj != null)
                            {
                                // The signature comes from the compile context of the parent
                                // application. If the context or signature is missing, or the POU
                                // type is not "FUNCTION_BLOCK", control falls through to the black
                                // default.
                                ICompileContext compileContext = APEnvironment.LanguageModelMgr.
                                    GetCompileContext(appObj.MetaObject.ObjectGuid);
                                if (compileContext != null)
                                {
                                    ISignature signature = compileContext.GetSignature(metaObjectStub.ObjectGuid);
                                    if (signature != null)
                                    {
                                        if ("FUNCTION_BLOCK" == pouObj.POUType)
                                        {
                                            // Function blocks without declarers are shown in gray
                                            if (signature is ISignature9 && ((ISignature9)signature).DeclarerIds.Length == 0)
                                            {
                                                // Returning here skips the black default below,
                                                // which would otherwise overwrite the gray.
                                                foreColor = Color.Gray;
                                                return;
                                            }
                                        }
                                    }
                                }
                            }

                            // Default color
                            foreColor = Color.Black;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
