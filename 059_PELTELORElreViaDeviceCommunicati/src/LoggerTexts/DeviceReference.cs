using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.LoggerTexts
{
    /// <summary>
    /// A small helper class for arbitrary navigation through the tree of
    /// device-objects
    /// </summary>
    public class DeviceReference
    {
        /// <summary>
        /// the GUID of the referenced object
        /// </summary>
        private Guid _guidObject;

        /// <summary>
        /// a valid projecthandle
        /// </summary>
        private Int32 _projectHandle;

        /// <summary>
        /// here the initialized object is stored internally
        /// </summary>
        private IMetaObject _meta;


        /// <summary>
        /// Created on first use from the device's active child connector or its first IO child. It
        /// stays null when neither exists, and then it is looked up again on each access.
        /// </summary>
        private IIoProvider _ioProvider;

        /// <summary>
        /// a list of references to the child-devices
        /// </summary>
        private List<DeviceReference> _children;

        /// <summary>
        /// backreference to parent-objekt
        /// </summary>
        private DeviceReference _parent;

        /// <summary>
        /// -1 means the position has not been found yet. The search is repeated on every access
        /// until it succeeds, so a device missing from its parent's list keeps -1.
        /// </summary>
        private int _childIndex = -1;

        /// <summary>
        /// Constructor from a guid of an known device
        /// </summary>
        /// <param name="projectHandle">projecthandle to use</param>
        /// <param name="guidObject">guid of the device</param>
        public DeviceReference(Int32 projectHandle, Guid guidObject)
        {
            _guidObject = guidObject;
            _projectHandle = projectHandle;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="meta">the meta-object of the device</param>
        public DeviceReference(IMetaObject meta)
        {
            _meta = meta;
            _projectHandle = _meta.ProjectHandle;
            _guidObject = _meta.ObjectGuid;
        }

        /// <summary>
        /// The guid of the device
        /// </summary>
        public Guid ObjectGuid => _guidObject;

        /// <summary>
        /// The referenced projecthandle
        /// </summary>
        public Int32 ProjectHandle => _projectHandle;

        /// <summary>
        /// The IMetaObject of this device
        /// </summary>
        private IMetaObject MetaObject
        {
            get
            {
                if (_meta == null)
                {
                    // Only the guid constructor leaves _meta empty, so the object is read here on
                    // first access. A null result is not cached and is read again next time.
                    _meta = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
                }

                return _meta;
            }
        }

        /// <summary>
        /// Returns the device object stored in the MetaObject
        /// </summary>
        public IDeviceObject Device
        {
            get
            {
                IDeviceObject device = null;

                // A slot object wraps its device, so it is unwrapped. Anything else is taken as a
                // device directly and gives null when it is not one.
                if (MetaObject != null && MetaObject.Object is ISlotDeviceObject)
                {
                    device = (MetaObject.Object as ISlotDeviceObject).GetDeviceObject();
                }
                else
                {
                    device = MetaObject?.Object as IDeviceObject;
                }
                return device;
            }
        }

        /// <summary>
        /// Gets the IoProvider for the object
        /// </summary>
        private IIoProvider IoProvider
        {
            get
            {
                if (_ioProvider == null)
                {
                    // This uses the raw object, not the Device property, so a slot object that is
                    // not itself an IDeviceObject yields a null provider here.
                    _ioProvider = CreateIoProvider(MetaObject?.Object as IDeviceObject);
                }

                return _ioProvider;
            }
        }

        /// <summary>
        /// Children of the device
        /// </summary>
        private List<DeviceReference> Children
        {
            get
            {
                if (_children == null)
                {
                    _children = GetChildren();
                }

                return _children;
            }
        }

        /// <summary>
        /// the reference to the parent device
        /// </summary>
        private DeviceReference Parent
        {
            get
            {
                // A parent exists only when the provider's parent is a connector, so a root device
                // returns null. Once found, the parent is cached and not re-read.
                if (_parent == null && IoProvider != null && IoProvider.Parent != null && IoProvider.Parent is IConnector)
                {
                    _parent = new DeviceReference(IoProvider.Parent.GetMetaObject());
                }

                return _parent;
            }
        }

        private int ChildIndex
        {
            get
            {
                if (_childIndex == -1 && Parent != null)
                {
                    // Matches by guid because the parent builds new DeviceReference objects for
                    // its children, so reference equality would never match.
                    for (int index = 0; index < Parent.Children.Count; index++)
                    {
                        if (Parent.Children[index].ObjectGuid == ObjectGuid)
                        {
                            _childIndex = index;
                            break;
                        }
                    }
                }

                return _childIndex;
            }
        }

        /// <summary>
        /// Returns the children of the device
        /// </summary>
        /// <returns>List of DeviceReference of child objects</returns>
        private List<DeviceReference> GetChildren()
        {
            // First choose which providers to walk. For a child-role connector, take its children.
            // For a parent-role connector, take the children of its parent. Otherwise take the
            // provider itself. The children of each chosen provider become the result.
            List<DeviceReference> meta_children = new List<DeviceReference>();
            List<IIoProvider> io_children = new List<IIoProvider>();
            HashSet<Guid> child_guids = new HashSet<Guid>();

            if (IoProvider != null)
            {
                if (IoProvider is IConnector && (IoProvider as IConnector).ConnectorRole == ConnectorRole.Child)
                {
                    io_children.AddRange(IoProvider.Children);
                }
                else if (IoProvider is IConnector && ((IConnector)IoProvider).ConnectorRole == ConnectorRole.Parent && IoProvider.Parent != null)
                {
                    io_children.AddRange(IoProvider.Parent.Children);
                }
                else
                {
                    io_children.Add(IoProvider);
                }

                foreach (var io in io_children)
                {
                    foreach (var child in io.Children)
                    {
                        var meta_child = child.GetMetaObject();

                        // do not add objects twice to the list of children and ignore self-references
                        if (meta_child.ObjectGuid != ObjectGuid && !child_guids.Contains(meta_child.ObjectGuid))
                        {
                            meta_children.Add(new DeviceReference(meta_child));
                            child_guids.Add(meta_child.ObjectGuid);
                        }
                    }
                }
            }

            return meta_children;
        }

        /// <summary>
        /// Gets the parent of the object
        /// </summary>
        /// <returns>the parent object</returns>
        internal DeviceReference GetParent()
        {
            return Parent;
        }

        /// <summary>
        /// returns the first child of the device
        /// </summary>
        /// <returns></returns>
        internal DeviceReference GetFirstChild()
        {
            DeviceReference firstChild = null;
            if (Children.Count > 0)
            {
                firstChild = Children[0];
            }

            return firstChild;
        }

        internal DeviceReference GetNextSibling()
        {
            // A next sibling needs both a parent and a found index. The last child returns null.
            if (Parent != null && ChildIndex >= 0 && ChildIndex + 1 < Parent.Children.Count)
            {
                return Parent.Children[ChildIndex + 1];
            }

            return null;
        }

        internal DeviceReference GetPrevSibling()
        {
            // ChildIndex > 0 excludes the first child, which has no previous sibling.
            if (Parent != null && ChildIndex > 0 && ChildIndex - 1 < Parent.Children.Count)
            {
                return Parent.Children[ChildIndex - 1];
            }

            return null;
        }

        /// <summary>
        /// Prefers the device's active child connector. Without one, it falls back to the device's
        /// first IO child. A null device gives a null provider.
        /// </summary>
        private static IIoProvider CreateIoProvider(IDeviceObject device)
        {
            IIoProvider ioProvider = null;

            if (device != null)
            {
                IConnector activeConnector = APEnvironment.DeviceMgr.ActiveChildConnector(device);

                if (activeConnector != null)
                {
                    ioProvider = activeConnector as IIoProvider;
                }
                else
                {
                    // Otherwise, try using the device object directly.
                    IIoProvider deviceAsIoProvider = device as IIoProvider;
                    if (deviceAsIoProvider.Children.GetLength(0) > 0)
                    {
                        ioProvider = deviceAsIoProvider.Children[0];
                    }
                }
            }

            return ioProvider;
        }
    }
}
