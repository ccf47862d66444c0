/*
 * Exposes the pick list through the IPickListService and IPickListService2 interfaces. Every
 * member forwards to the PickList returned by OptionsHelper.PickList, so indexes, limits and the
 * version counter follow that list's rules.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.FileCommands
{
    // Is used to accessing the pick list
    [TypeGuid("{860231d4-1e86-47a0-9acf-5c3a60af7ed7}")]
    public class PickListService : IPickListService2, IPickListService
    {
        #region IPickList Members

        /// <summary>
        /// The one-argument form adds the path as not read-only.
        /// </summary>
        public void Add(string stPath)
        {
            this.Add(stPath, false);
        }

        public int Count
        {
            get
            {
                return OptionsHelper.PickList.Count;
            }
        }

        public string GetPath(int index)
        {
            return OptionsHelper.PickList.GetPath(index);
        }

        public bool IsPinned(int index)
        {
            return OptionsHelper.PickList.IsPinned(index);
        }

        public void Remove(int index)
        {
            OptionsHelper.PickList.Remove(index);
        }

        public void SetPin(int index, bool pin)
        {
            OptionsHelper.PickList.SetPin(index, pin);
        }

        public int Version
        {
            get
            {
                return OptionsHelper.PickList.Version;
            }
        }

        #endregion

        #region IPickListService2 Members

        /// <summary>
        /// The existing entry for the same path, compared case-insensitively, is moved to the front
        /// rather than duplicated.
        /// </summary>
        public void Add(string path, bool readOnly)
        {
            OptionsHelper.PickList.Add(path, readOnly);
        }

        public bool IsReadOnly(int index)
        {
            return OptionsHelper.PickList.IsReadOnly(index);
        }

        #endregion
    }
}
