/*
 * Library item standing for a placeholder that was redirected to a fixed library, so that such
 * redirections can be listed as update candidates next to ordinary items. It holds only the
 * placeholder name and its resolution. The remaining members return empty, null or -1 values, or
 * do nothing.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Library item that stands for a placeholder which has been redirected to a fixed library.
    /// </summary>
    [TypeGuid("{9610F4DC-063C-4483-B9AA-3B9A6D4FAFC4}")]
    [StorageVersion("3.5.13.0")]
    internal class RedirectedPlaceholderItem : GenericObject2, IPlaceholderLibManItem, ILibManItem
    {
        internal RedirectedPlaceholderItem()
        {
        }

        internal RedirectedPlaceholderItem(string placeHolderName, string placeholderRes)
        {
            PlaceholderName = placeHolderName;
            DefaultResolution = placeholderRes;
        }

        /// <summary>
        /// Name is the placeholder name; the display-name code uses DefaultResolution instead.
        /// </summary>
        public string Name => PlaceholderName;

        public string PlaceholderName { get; }

        /// <summary>
        /// Resolution reported by the placeholder redirection, which is the title of the referenced
        /// library.
        /// </summary>
        public string DefaultResolution { get; set; }

        public IFileReference FileReference => null;

        public long Id => -1L;

        public string Namespace
        {
            get { return string.Empty; }
            set { }
        }

        /// <summary>
        /// Returning false keeps this item from being skipped as a system library when candidates
        /// are collected.
        /// </summary>
        public bool SystemLibrary => false;

        public IManagedLibrary EffectiveResolution => null;

        public ILibManItem[] GetDependencies()
        {
            return Array.Empty<ILibManItem>();
        }

        public void Load()
        {
        }

        public void Release()
        {
        }

        public event EventHandler Changed;

        public event EventHandler ContentChanged;
    }
}
