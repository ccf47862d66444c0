/*
 * Adds a rendering callback to the navigator that decorates the names of safety NVL receiver and
 * sender objects with their link partner. For a receiver, the label gains the parent and name of
 * its associated sender. For a sender, every object of the primary project is scanned for
 * receivers that point at it. Both branches read objects through the primary project's handle and
 * leave the text unchanged when no primary project is open. GetAdditionalFilterCallback returns
 * null, so only the rendering callback is supplied.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Engine;
using System.Drawing;

namespace PELTELOR.ElreVia.Safety.NetVar
{
	[TypeGuid("{857E43A6-1109-45A0-AD66-00E1731DBDCC}")]
	public class SafetyNVLNavigatorControlExtension : _3S.ElreVia.NavigatorControl.INavigatorControlExtension
	{
		public SafetyNVLNavigatorControlExtension()
		{
		}

		public _3S.ElreVia.NavigatorControl.NavigatorControlFilterCallback GetAdditionalFilterCallback(_3S.ElreVia.NavigatorControl.INavigatorControl control)
		{
			return null;
		}

		public _3S.ElreVia.NavigatorControl.NavigatorRenderingCallback GetAdditionalRenderingCallback(_3S.ElreVia.NavigatorControl.INavigatorControl control)
		{
			return new _3S.ElreVia.NavigatorControl.NavigatorRenderingCallback(RenderingCallback);
		}

		/// <summary>
		/// Only stText is ever changed here; the colors, the font style and the icons pass through
		/// as they came in.
		/// </summary>
		private static void RenderingCallback(_3S.ElreVia.NavigatorControl.INavigatorControl control, IMetaObjectStub metaObjectStub, object data, ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons)
		{
			if (typeof(ISafetyNVLReceiverObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                if (_3S.ElreVia.SafetyEditor.APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    int nHandle = _3S.ElreVia.SafetyEditor.APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    SafetyNVLReceiverObject receiverObj = (SafetyNVLReceiverObject)_3S.ElreVia.SafetyEditor.APEnvironment.ObjectMgr.GetObjectToRead(nHandle, metaObjectStub.ObjectGuid).Object;
                    if (receiverObj != null)
                    {
                        Guid senderGuid = receiverObj.AssociatedSender;
                        // display appropriate name of the corresponding sender
					    if (senderGuid != Guid.Empty && SafetyNVLHelper.IsAssociatedSenderValid(senderGuid))
                        {
                            // Only a non-empty sender guid that SafetyNVLHelper reports as valid
                            // gets a label; otherwise the receiver keeps its plain name. Example:
                            // receiver R linked to sender S under parent P is shown as "R
                            // [->P.S]".
                            IMetaObjectStub senderObj = _3S.ElreVia.SafetyEditor.APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, senderGuid);
                            IMetaObjectStub senderParentObj = _3S.ElreVia.SafetyEditor.APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, senderObj.ParentObjectGuid);
                            stText = metaObjectStub.Name + " [->" + senderParentObj.Name + "." + senderObj.Name + "]";
						    // Asks the control, on the primary thread, to update the sender's
						    // node, so that the sender label built in the branch below is computed
						    // again.
						    _3S.ElreVia.SafetyEditor.APEnvironment.Engine.InvokeInPrimaryThread(new Action(delegate { control.UpdateNodes(new Guid[] { senderGuid }); }), (object[])null, true);
                        }
                    }
                }
			}
			else if (typeof(ISafetyNVLSenderObject).IsAssignableFrom(metaObjectStub.ObjectType))
			{
                if (_3S.ElreVia.SafetyEditor.APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    int nHandle = _3S.ElreVia.SafetyEditor.APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    // Every object of the project is looked up on each render of a sender node, so
                    // the cost grows with the size of the project.
                    Guid[] guidObjectSystemObjects = _3S.ElreVia.SafetyEditor.APEnvironment.ObjectMgr.GetAllObjects(nHandle);

                    int nCounter = 0;
                    // run throw all other objects to detect the assigned receivers
                    for (int counter = 0; counter < guidObjectSystemObjects.Length; counter++)
                    {
                        IMetaObjectStub sysObjMetaStub = _3S.ElreVia.SafetyEditor.APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, guidObjectSystemObjects[counter]);
                        // we are only interessted in SafetyNVLReceiver(s)
                        if (sysObjMetaStub != null && typeof(ISafetyNVLReceiverObject).IsAssignableFrom(sysObjMetaStub.ObjectType))
                        {
                            // get assigned sender
                            SafetyNVLReceiverObject receiverObj = (SafetyNVLReceiverObject)_3S.ElreVia.SafetyEditor.APEnvironment.ObjectMgr.GetObjectToRead(nHandle, guidObjectSystemObjects[counter]).Object;
                            if (receiverObj != null && metaObjectStub.ObjectGuid == receiverObj.AssociatedSender)
                            {
                                // With no matching receiver, stText is left as given. One match
                                // shows "S [<-P.R]". A second match replaces this with "S [<-...]"
                                // and ends the scan, so the count never exceeds 2.
                                ++nCounter;
                                // display the name of the first one including a extra "..." if more then 1 currently assigned
                                if (nCounter == 1)
                                {
                                    IMetaObjectStub receiverParentObj = _3S.ElreVia.SafetyEditor.APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, sysObjMetaStub.ParentObjectGuid);
                                    stText = metaObjectStub.Name + " [<-" + receiverParentObj.Name + "." + receiverObj.ObjectName + "]";
                                }
                                else
                                {
                                    stText = metaObjectStub.Name + " [<-...]";
                                    break;  // we are done here, so abort the loop
                                }
                            }
                        }
                    }
                }
            }
		}
	}
}
