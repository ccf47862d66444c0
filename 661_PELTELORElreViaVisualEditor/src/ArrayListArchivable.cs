using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// A two-way archivable wrapper for array list. It is needed because the cloneable framework
    /// always expects to know the type of what it's copying.
    /// </summary>
    [TypeGuid("{1D5DE842-194B-4ADE-B875-1C0131BE88B9}")]
    [StorageVersion("4.2.0.0")]
    public class ArrayListArchivable : GenericObject2
    {
        /// <summary>
        /// The list is duplicated as an object and serialized under this name, so copies do not
        /// share the same ArrayList.
        /// </summary>
        [DefaultSerialization("ArrayListClipboardData")]
        [StorageVersion("4.2.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        ArrayList _al;

        public ArrayListArchivable()
        {

        }

        /// <summary>
        /// Keeps the given list itself rather than a copy; later changes to it show through.
        /// </summary>
        public ArrayListArchivable(ArrayList al)
        {
            _al = al;
        }

        public ArrayList ArrayList
        {
            get { return _al; }
        }
    }
}
