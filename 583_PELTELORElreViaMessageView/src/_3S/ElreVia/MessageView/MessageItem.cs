using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
#if LIBMAN
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
#endif
using PELTELOR.ElreVia.MessageStorage;
#if OPTIONSTORAGE // namespace of 316 (out); nothing here uses it
using PELTELOR.ElreVia.OptionStorage;
#endif
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace PELTELOR.ElreVia.MessageView
{
    internal class MessageItem : ITreeTableNode
    {
        private readonly IMessage _message;
        private string _stPosition;
        private static readonly Image IMAGE_FATALERROR = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(MessageItem), "_3S.ElreVia.MessageView.Resources.FatalError.bmp");
        private static readonly Image IMAGE_ERROR = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(MessageItem), "_3S.ElreVia.MessageView.Resources.Error.bmp");
        private static readonly Image IMAGE_WARNING = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(MessageItem), "_3S.ElreVia.MessageView.Resources.Warning.bmp");
        private static readonly Image IMAGE_INFO = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(MessageItem), "_3S.ElreVia.MessageView.Resources.Info.bmp");
        private static readonly Image IMAGE_EMPTY = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(MessageItem), "_3S.ElreVia.MessageView.Resources.Empty.bmp");

        public const int COLUMNINDEX_DESCRIPTION = 0;
        public const int COLUMNINDEX_DETAILS = 1;
        public const int COLUMNINDEX_PROJECT = 2;
        public const int COLUMNINDEX_OBJECT = 3;
        public const int COLUMNINDEX_POSITION = 4;


        /// <summary>
        /// Each bitmap's top-left pixel is taken as the background colour and made transparent;
        /// this runs once for the shared static images.
        /// </summary>
        static MessageItem()
        {
            ((Bitmap)IMAGE_FATALERROR).MakeTransparent(((Bitmap)IMAGE_FATALERROR).GetPixel(0, 0));
            ((Bitmap)IMAGE_ERROR).MakeTransparent(((Bitmap)IMAGE_ERROR).GetPixel(0, 0));
            ((Bitmap)IMAGE_WARNING).MakeTransparent(((Bitmap)IMAGE_WARNING).GetPixel(0, 0));
            ((Bitmap)IMAGE_INFO).MakeTransparent(((Bitmap)IMAGE_INFO).GetPixel(0, 0));
            ((Bitmap)IMAGE_EMPTY).MakeTransparent(((Bitmap)IMAGE_EMPTY).GetPixel(0, 0));
        }


        public MessageItem(IMessage message)
        {
            // A null message is rejected up front because every column and navigation path reads
            // from it.
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            _message = message;
        }


        public IMessage Message
        {
            get
            {
                return _message;
            }
        }


        #region ITreeTableNode implementation

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        private Image GetSeverityImage(Severity severity)
        {
            Image image;
            switch (severity)
            {
                case Severity.FatalError:
                    image = IMAGE_FATALERROR;
                    break;
                case Severity.Error:
                    image = IMAGE_ERROR;
                    break;
                case Severity.Warning:
                    image = IMAGE_WARNING;
                    break;
                case Severity.Information:
                    image = IMAGE_INFO;
                    break;
                default:
                    image = IMAGE_EMPTY;
                    break;
            }
            return image;
        }

        // This method is called to retrieve the image, element label, and data at the given column index.
        // The return value is the value of the respective column for that message.
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high",
            Justification = "its better readable this way than with several helper-methods")]
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMNINDEX_DESCRIPTION:
                    Image image = GetSeverityImage(_message.Severity);
                    string prefixNumberText = string.Empty;
                    IMessage4 message4 = _message as IMessage4;
                    // A message-specific icon replaces the severity image whenever one is
                    // supplied.
                    if (message4 != null && message4.Icon != null)
                        image = Bitmap.FromHicon(message4.Icon.Handle);
                    if (message4 != null && message4.Number != null && !string.IsNullOrEmpty(message4.Prefix))
                        prefixNumberText = string.Format("{0}{1:d4}:  ", message4.Prefix, message4.Number);
                    string text = prefixNumberText + _message.Text;
                    // Line breaks are normalised in this order so that "\r\n" becomes one space
                    // rather than two; the list shows each message on a single line.
                    text = text.Replace("\r\n", "\n");
                    text = text.Replace("\r", "\n");
                    text = text.Replace("\n", " ");
                    return new IconLabelTreeTableViewCellData(image, text);
                case COLUMNINDEX_DETAILS:
                    IMessage3 message3 = _message as IMessage3;
                    if (message3 != null && message3.DetailsHandler != null)
                        return "...";
                    else
                        return string.Empty;
                case COLUMNINDEX_PROJECT:
                    return MessageListModel.GetProjectName(GetEffectiveProjectHandle());
                case COLUMNINDEX_OBJECT:
                    return MessageListModel.GetObjectName(GetEffectiveProjectHandle(), _message.ObjectGuid);
                case COLUMNINDEX_POSITION:
                    // The position text is computed once and cached; null means not yet resolved,
                    // while an empty string is a final "no position" result.
                    if (_stPosition != null)
                        return _stPosition;
                    try
                    {
                        IMetaObject object1 = GetMetaObject();
                        // A missing object caches an empty string, so it is never retried, unlike
                        // an object that exists but is not loaded yet, which leaves the cache
                        // null.
                        if (object1 == null)
                            _stPosition = string.Empty;
                        else if (APEnvironment.ObjectMgr.IsObjectLoaded(GetEffectiveProjectHandle(), _message.ObjectGuid))
                            _stPosition = object1.Object.GetPositionText(_message.Position);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // If the object was not loaded or the lookup threw, the position stays
                        // null and the item is queued in IncompleteMessageItems so it can be asked
                        // again later; the Contains check keeps the item from being queued twice.
                        if (_stPosition == null && !MessageListModel.IncompleteMessageItems.Contains(this))
                            MessageListModel.IncompleteMessageItems.Add(this);
                    }
                    return _stPosition != null ? _stPosition : string.Empty;
            }

            // Only column indexes 0 to 4 are valid.
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        // For the MessageItem, we do not support editing, as it is a read-only tree table.
        public void SetValue(int nColumnIndex, object value)
        {
            // Always throws; IsEditable returns false for every column, so callers should never
            // reach this.
            throw new System.InvalidOperationException("This node is read-only.");
        }

        public int GetIndex(ITreeTableNode node)
        {
            // no children of MessageItems
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // no children of MessageItems
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // no children of MessageItems
            return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            // No, as this is fully a read-only tree table.
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                // no tree structure
                return null;
            }
        }

        #endregion


#if LIBMAN
        private bool ContainsLibrary(int nProjectHandle, Guid guidLibMan, IProject proj, bool bRecursiv)
        {
            IMetaObject lmo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidLibMan);
            if (lmo != null)
            {
                ILibManObject obj = lmo.Object as ILibManObject;
                if (obj != null)
                {
                    ILibManItem[] echtem = obj.GetAllLibraries(bRecursiv);

                    foreach (ILibManItem item in echtem)
                    {
                        // A library matches when its file reference's relative path equals the
                        // project's path; references without a file are skipped.
                        if (item.FileReference != null && item.FileReference.RelativePath == proj.Path)
                            return true;
                    }
                }
            }
            return false;
        }

        private Guid GetApplicationLibMan(int nProjectHandle, Guid guidApp)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidApp))
                return Guid.Empty;
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidApp);
            foreach (Guid guidSub in mos.SubObjectGuids)
            {
                IMetaObjectStub mos2 = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidSub);
                // Returns the first direct child of the application whose type is a library
                // manager; an application that does not exist yields Guid.Empty.
                if (typeof(ILibManObject).IsAssignableFrom(mos2.ObjectType))
                    return guidSub;
            }

            return Guid.Empty;
        }

        private Guid GetPoolLibMan(int nProjectHandle)
        {
            foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
                // A library manager with no parent object counts as a top-level (pool) manager;
                // the first one found in enumeration order is returned.
                if (typeof(ILibManObject).IsAssignableFrom(metaStub.ObjectType) && metaStub.ParentObjectGuid == Guid.Empty)
                    return objGuid;
            }

            return Guid.Empty;
        }

        private Guid[] GetProjectLibMans(int nProjectHandle)
        {
            List<Guid> list = new List<Guid>();
            foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
                if (typeof(ILibManObject).IsAssignableFrom(metaStub.ObjectType) && metaStub.ParentObjectGuid == Guid.Empty)
                    list.Add(objGuid);
            }

            return list.ToArray();
        }

        private Guid FindLibMan(IProject proj, bool bRecursiv)
        {
            int procHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid appGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;

            // Library managers are searched in priority order: the active application's, then the
            // first top-level one, then every top-level one, all in the primary project.
            Guid libman = GetApplicationLibMan(procHandle, appGuid);
            if (libman != Guid.Empty && ContainsLibrary(procHandle, libman, proj, bRecursiv))
                return libman;
            libman = GetPoolLibMan(procHandle);
            if (libman != Guid.Empty && ContainsLibrary(procHandle, libman, proj, bRecursiv))
                return libman;

            Guid[] libs = GetProjectLibMans(procHandle);
            foreach (Guid guid in libs)
            {
                if (ContainsLibrary(procHandle, guid, proj, bRecursiv))
                    return guid;
            }

            return Guid.Empty;
        }
#endif

        public void GotoSourcePosition()
        {
            try
            {
                IMessageWithCustomActivationMethod messageWithCustomActivationMethod =
                    _message as IMessageWithCustomActivationMethod;
                // Messages that provide their own activation handle navigation entirely and skip
                // the editor lookup below.
                if (messageWithCustomActivationMethod != null)
                {
                    messageWithCustomActivationMethod.Activate();
                    return;
                }

                int nProjHandle = GetEffectiveProjectHandle();
                IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjHandle, _message.ObjectGuid);
                Debug.Assert(metaStub != null);
                Type objType = metaStub.ObjectType;
                Type[] subObjects = metaStub.EmbeddedObjectTypes;

                Guid defaultEditorViewFactoryGuid =
                    APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(objType, subObjects);
                IEditorView view = APEnvironment.Engine.Frame.OpenEditorView(metaStub, defaultEditorViewFactoryGuid, null);
                if (view != null)
                {
                    // The editor selects by one combined value built from the position and its
                    // offset, with the message length as the selection size.
                    long combinedPosition = PositionHelper.CombinePosition(_message.Position, _message.PositionOffset);
                    view.Select(combinedPosition, (int)_message.Length);
                }
#if LIBMAN
                else
                {
                    // When no editor opens, the message may come from a compiled library; this
                    // uses the message's own handle, not the effective one, because only a real
                    // library project carries that attribute.
                    IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(_message.ProjectHandle);
                    if (proj != null && proj.HasAttribute(ProjectAttributes.CompiledLibrary))
                    {
                        int mainProcHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                        Guid guidLib = Guid.Empty;
                        // A non-recursive search is tried first only when the object also exists
                        // in the primary project; otherwise, or if it finds nothing, the search
                        // falls back to nested library references.
                        if (APEnvironment.ObjectMgr.ExistsObject(mainProcHandle, _message.ObjectGuid))
                            guidLib = FindLibMan(proj, false);
                        if (guidLib == Guid.Empty)
                            guidLib = FindLibMan(proj, true);
                        if (guidLib != Guid.Empty)
                        {
                            IMetaObjectStub lmoStub = APEnvironment.ObjectMgr.GetMetaObjectStub(mainProcHandle, guidLib);
                            if (lmoStub != null)
                            {
                                ILibManEditor2 libMan =
                                    APEnvironment.Engine.Frame.OpenEditorView(lmoStub, Guid.Empty, null) as ILibManEditor2;
                                libMan?.SelectObject(_message.ProjectHandle, _message.ObjectGuid);
                            }
                        }
                    }
                }
#endif
            }
            catch
            {
            }
        }

        public bool CanGotoSourcePosition()
        {
            // Both checks go through GetValue, so asking this can itself resolve and cache the
            // position or queue the item as incomplete.
            return !string.IsNullOrEmpty((string)GetValue(COLUMNINDEX_OBJECT))
                && !string.IsNullOrEmpty((string)GetValue(COLUMNINDEX_POSITION));
        }


        public override string ToString()
        {
            string stSeverity = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), _message.Severity.ToString());
            string stProject = (string)GetValue(COLUMNINDEX_PROJECT);
            string stObject = (string)GetValue(COLUMNINDEX_OBJECT);
            string stPosition = (string)GetValue(COLUMNINDEX_POSITION);
            // Reuses the description cell so the copied line carries the same prefix, number and
            // single-line text as the list.
            string stText = (string)(((IconLabelTreeTableViewCellData)GetValue(COLUMNINDEX_DESCRIPTION)).Label);

            string stLine = string.Empty;

            if (stSeverity == null)
                stSeverity = string.Empty;
            // Pads the severity to a 16-character column and always adds at least one space, so
            // "Warning" gets 9 spaces and a 20-character name still gets 1.
            stLine += string.Format("{0}{1}", stSeverity, new string(' ', Math.Max(1, 16 - stSeverity.Length)));

            if (stProject.Length > 0)
                stLine += string.Format("{0}: ", stProject);

            if (stObject.Length > 0)
            {
                if (stPosition.Length > 0)
                    stLine += string.Format("{0}({1}): ", stObject, stPosition);
                else
                    stLine += string.Format("{0}: ", stObject);
            }

            stLine += stText;
            stLine += Environment.NewLine;
            return stLine;
        }

        private int GetEffectiveProjectHandle()
        {
            // A non-negative handle on the message wins; otherwise a message tied to an object is
            // assumed to belong to the primary project, and -1 means no project can be resolved.
            if (_message.ProjectHandle >= 0)
                return _message.ProjectHandle;

            if (_message.ObjectGuid != Guid.Empty)
            {
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    return APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }

            return -1;
        }

        private IMetaObject GetMetaObject()
        {
            int nProjectHandle = GetEffectiveProjectHandle();
            if (nProjectHandle < 0)
                return null;

            // The existence check comes first so that a stale object GUID yields null instead of a
            // read attempt.
            if (_message.ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, _message.ObjectGuid))
                return APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, _message.ObjectGuid);

            return null;
        }
    }
}
