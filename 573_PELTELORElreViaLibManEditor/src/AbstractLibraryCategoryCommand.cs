/*
 * Base for the library manager commands: it places each one in LibraryManagerCommandCategory and
 * leaves the UI add and remove hooks empty.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using System;

namespace PELTELOR.ElreVia.LibManEditor
{
    public abstract class AbstractLibraryCategoryCommand
    {
        public void AddedToUI()
        {
        }

        public Guid Category
        {
            get { return LibraryManagerCommandCategory.TypeGuid; }
        }

        public void RemovedFromUI()
        {
        }
    }
}
