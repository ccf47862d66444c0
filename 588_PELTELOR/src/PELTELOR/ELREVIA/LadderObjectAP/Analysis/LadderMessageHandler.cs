/*
 * Reports ladder analysis findings as messages whose details handler opens a context menu to
 * normalize the affected network, the whole object, or every ladder object in the project. Each
 * menu choice runs PerformNormalization. It first refuses when the object is gone or its
 * application, found by walking up the parent chain, is logged in. It then checks the object out
 * for modification, replaces one network or the whole data model with the normalization service's
 * result, and hands the object back. Only after a successful replacement are the matching analysis
 * messages removed from message storage.
 */
using PELTELOR.ELREVIA.LadderObjectAP.Properties;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ELREVIA.LadderObjectAP.Analysis
{
    /// <summary>
    /// Immutable message whose properties are captured by the menu item handlers, so the position
    /// stored here selects the network for network-level normalization.
    /// </summary>
    public class LadderAnalyzationMessage : IMessage3, IMessage2, IMessage
    {
        public LadderAnalyzationMessage(int projectHandle, Guid objectGuid, long position, string text, Severity severity)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
            Position = position;
            Text = text;
            Severity = severity;
        }

        public int ProjectHandle { get; }
        
        public Guid ObjectGuid { get; }
        
        public long Position { get; }
        
        public string Text { get; }
        
        public Severity Severity { get; }

        /// <summary>
        /// No sub-position or highlighted length is reported, so Position alone locates the
        /// finding.
        /// </summary>
        public short PositionOffset => 0;
        
        public short Length => 0;

        public Color FontColor => Color.Empty;

        /// <summary>
        /// A new handler delegate is created on each read; it builds and shows the menu when the
        /// message details are requested.
        /// </summary>
        public MessageDetailsHandler DetailsHandler => new MessageDetailsHandler(Normalizations);
        
        public object DetailsHandlerData => null;
        
        private void Normalizations(IMessage message, object data)
        {
            MenuItem itemNormalizeNetwork = new MenuItem(Resources.NormalizeNetwork);
            itemNormalizeNetwork.Click += (object sender, EventArgs e) => PerformNormalization(ProjectHandle, ObjectGuid, Position);

            MenuItem itemNormalizeObject = new MenuItem(Resources.NormalizeObject);
            // Passing -1 tells PerformNormalization to normalize the whole data model instead of a
            // single network.
            itemNormalizeObject.Click += (object sender, EventArgs e) => PerformNormalization(ProjectHandle, ObjectGuid, -1);

            MenuItem itemNormalizeProject = new MenuItem(Resources.NormalizeProject);
            itemNormalizeProject.Click += (object sender, EventArgs e) =>
            {
                // The project-wide run is skipped if any application is logged in or the online
                // query fails; each object is still checked again inside PerformNormalization.
                if (IsAnyApplicationOnline())
                {
                    return;
                }

                foreach (var guid in AnalysisController.GetObjectsWithLadderImplementations(ProjectHandle))
                {
                    PerformNormalization(ProjectHandle, guid, -1);
                }
            };

            ContextMenu menu = new ContextMenu();
            menu.MenuItems.Add(itemNormalizeNetwork);
            menu.MenuItems.Add(itemNormalizeObject);
            menu.MenuItems.Add(itemNormalizeProject);

            // The menu appears only when the active view is a WinForms control, and is placed at
            // the cursor converted to that control's coordinates.
            if (APEnvironment.Engine.Frame.ActiveView is Control activeView)
            {
                menu.Show(activeView, activeView.PointToClient(Cursor.Position));
            }
        }

        private void PerformNormalization(int nProjectHandle, Guid guidObject, long position)
        {
            if (OperationRefused(nProjectHandle, guidObject))
            {
                return;
            }

            // Records that the model was replaced; the finally block uses it both as the commit
            // flag for the checkout and to decide whether to clear messages.
            bool save = false;
            ILadderImplementationObject ladderImplementation = null;
            IMetaObject meta = null;
            try
            {
                if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidObject))
                {
                    return;
                }

                meta = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidObject);
                if (meta == null)
                {
                    return;
                }

                var all = meta.Object.EmbeddedObjects;

                if (all == null)
                {
                    return;
                }

                // When several ladder implementations are embedded, the last one is the one
                // normalized.
                ladderImplementation = all.OfType<ILadderImplementationObject>().LastOrDefault();

                if (ladderImplementation == null)
                {
                    return;
                }

                var model = APEnvironment.IdentificationService.CreateIdentificationModel(ladderImplementation.DataModel, null);
                // Any position other than -1 is converted to a ladder path, and that path's
                // network id is looked up in the current network list.
                if (position != -1)
                {
                    var iPath = model.Convert(position, out short iCol);

                    var networksOld = ladderImplementation.DataModel.Networks;
                    int nIndex = 0;
                    if (iPath != null)
                    {
                        nIndex = GetIndexOfNetworkWithId(networksOld, iPath);
                    }

                    if (nIndex == -1)
                    {
                        return;
                    }

                    var targetNetwork = model.GetObject(Position) as LadderObject.Network;
                    if (targetNetwork == null)
                    {
                        return;
                    }

                    var normalized = APEnvironment.NormalizationService.Normalize(targetNetwork, out bool isModified, out var objectTranslation);
                    if (normalized == null)
                    {
                        return;
                    }

                    // The list is copied and the normalized network is put back at the same index,
                    // so the other networks keep their order in the new data model.
                    var networks = networksOld.ToList();
                    networks.RemoveAt(nIndex);
                    networks.Insert(nIndex, normalized);

                    ladderImplementation.SetModels(new LadderObject.LadderDataModel(networks.ToArray()), null);
                }
                else
                {
                    var normalized = APEnvironment.NormalizationService.Normalize(ladderImplementation.DataModel, out int[] networkTranslation, out var objectTranslation);
                    if (normalized == null)
                    {
                        return;
                    }

                    ladderImplementation.SetModels(normalized, null);
                }

                save = true;
            }
            finally
            {
                // Runs on every exit after a successful checkout, including the early returns, so
                // the object is always handed back with save as its commit flag.
                if (meta != null)
                {
                    APEnvironment.ObjectMgr.SetObject(meta, save, this);
                }

                if (save)
                {
                    // With position -1 every analysis message of the object is cleared; otherwise
                    // only messages at that exact position, so normalizing at position 5 leaves a
                    // message at position 9.
                    APEnvironment.MessageStorage.RemoveMessages(
                        LadderObjectSystemInterface.LadderAnalysisMessageCategory, 
                        msg => msg.ProjectHandle == nProjectHandle && msg.ObjectGuid == guidObject && (position == -1 || msg.Position == position));
                }
            }
        }

        /// <summary>
        /// Returns true to block normalization when the object is missing, when its owning
        /// application is logged in, or, if no application ancestor exists, when any application is
        /// logged in. An application with no online counterpart is not refused.
        /// </summary>
        private bool OperationRefused(int nProjectHandle, Guid guidObject)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidObject))
            {
                return true;
            }

            Guid application = GetApplication(nProjectHandle, guidObject);
            if (application != Guid.Empty)
            {
                var oa = APEnvironment.OnlineMgr.GetApplication(application);
                if (oa == null)
                {
                    return false;
                }

                return oa.IsLoggedIn;
            }
            else
            {
                return IsAnyApplicationOnline();
            }
        }

        private bool IsAnyApplicationOnline()
        {
            try
            {
                var onlineApps = APEnvironment.OnlineMgr.GetLoggedInApplications(false);
                return onlineApps != null && onlineApps.Any();
            }
            catch
            {
                // A failing query counts as online, which makes callers refuse normalization.
                return true;
            }
        }

        /// <summary>
        /// Linear search by network id; -1 means no match, and the caller then returns without
        /// changes.
        /// </summary>
        private int GetIndexOfNetworkWithId(LadderObject.Network[] networksOld, ILadderPath path)
        {
            for (int i = 0; i < networksOld.Length; i++)
            {
                if (networksOld[i].Id == path.NetworkId)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Follows ParentObjectGuid upward until an object whose type implements IApplicationObject
        /// is found; returns Guid.Empty if the chain ends or reaches an object that does not exist.
        /// </summary>
        private Guid GetApplication(int nProjectHandle, Guid guidObject)
        {
            Guid application = Guid.Empty;
            Guid currentGuid = guidObject;

            while (currentGuid != Guid.Empty)
            {
                if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, currentGuid))
                {
                    IMetaObjectStub parentMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, currentGuid);
                    Type parentType = parentMetaObject.ObjectType;
                    if (typeof(IApplicationObject).IsAssignableFrom(parentType))
                    {
                        application = currentGuid;
                        break;
                    }

                    currentGuid = parentMetaObject.ParentObjectGuid;
                }
                else
                {
                    break;
                }
            }

            return application;
        }
    }

    /// <summary>
    /// Category identified by its type GUID; Text is the title shown for the category, and no icon
    /// is supplied.
    /// </summary>
    [TypeGuid("{16E9E881-E9A7-477B-A0FB-3624819005DA}")]
    public class LadderAnalysisMessageCategory : IMessageCategory
    {
        public string Text => Resources.LadderInspectionCategory;
        
        public Icon Icon => null;
    }
}
