using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Object
{
    /// <summary>
    /// Lists the alarm classes or alarm groups (the objects of the dialog's type) below the element's application,
    /// by name, each name once. Written from its caller (the multiple selection editor, when no data source is active).
    /// </summary>
    internal sealed class AlarmConfigMultipleSelectionProvider : IMultipleSelectionProvider
    {
        private readonly Type _typeForDialog;
        private readonly List<IMetaObjectStub> _mosApplObjects;

        internal AlarmConfigMultipleSelectionProvider(Type typeForDialog, List<IMetaObjectStub> mosApplObjects)
        {
            _typeForDialog = typeForDialog;
            _mosApplObjects = mosApplObjects;
        }

        public ICollection<IMultipleSelectionItem> GetSelectableItems()
        {
            List<IMultipleSelectionItem> selectableItems = new List<IMultipleSelectionItem>();
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (_mosApplObjects == null)
            {
                return selectableItems;
            }
            foreach (IMetaObjectStub mosAppl in _mosApplObjects)
            {
                List<IMetaObjectStub> objects = ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).GetAllMetaObjectStubs(mosAppl.ProjectHandle, _typeForDialog, mosAppl.ObjectGuid);
                if (objects == null)
                {
                    continue;
                }
                foreach (IMetaObjectStub mos in objects)
                {
                    if (names.Add(mos.Name))
                    {
                        selectableItems.Add(new DataSourceMultipleSelectionItem(mos.Name));
                    }
                }
            }
            return selectableItems;
        }
    }
}
