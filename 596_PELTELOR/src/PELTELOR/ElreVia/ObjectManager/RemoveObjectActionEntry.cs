/*
 * Snapshot of one removed object, kept by RemoveObjectAction and RemoveSVNodeAction: its guid,
 * parent info, a swapped copy of its content, cloned properties, name, index and folder flag. All
 * fields are set once in the constructor, which rejects a null parent info; Dispose releases only
 * the swapped copy.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.ObjectManager
{
    internal sealed class RemoveObjectActionEntry : IDisposable
    {
        private readonly Guid _objectGuid;
        private readonly IParentInfo _parentInfo;
        private SwappedObject _object;
        private readonly IObjectProperty[] _properties;
        private readonly string _stName;
        private readonly int _nIndex;
        private readonly bool _isFolder;

        public RemoveObjectActionEntry(
            Guid objectGuid, 
            IParentInfo parentInfo, 
            SwappedObject obj, 
            IObjectProperty[] properties, 
            string stName, 
            int nIndex, 
            bool isFolder)
        {
            _objectGuid = objectGuid;
            _parentInfo = parentInfo ?? throw new ArgumentNullException("parentInfo");
            _object = obj;
            _properties = properties;
            _stName = stName;
            _nIndex = nIndex;
            _isFolder = isFolder;
        }

        public Guid ObjectGuid => _objectGuid;

        public IParentInfo ParentInfo => _parentInfo;

        public SwappedObject Object => _object;

        public IObjectProperty[] Properties => _properties;

        public string Name => _stName;

        public int Index => _nIndex;

        public bool IsFolder => _isFolder;

		/// <summary>
		/// Yields the swapped copy for the owning action's memory handling, or nothing when _object
		/// is null.
		/// </summary>
		internal IEnumerable<SwappedObject> GetSwappedObjects()
		{
			if (_object != null)
				yield return _object;
		}

		public void Dispose()
		{
			Common.DisposeAndReset(ref _object);
		}
	}
}
