/*
 * Properties page that shows and edits two settings of a text list's TextListPropertiesObject:
 * whether it is internal, and which target it is downloaded for. Initialize must supply the
 * hosting editor first, because object access and the project and object identity all delegate to
 * it. Reload fills the controls from the read-only object, while the change handlers fetch the
 * object for modification and create the property if it is missing. The _bDuringReload flag keeps
 * the handlers from writing back values the control sets itself.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

#pragma warning disable 1591
namespace PELTELOR.ElreVia.TextList
{
    public partial class TextListPropertiesControl : UserControl, IPropertiesEditorView, IEditor
    {
        public TextListPropertiesControl()
        {
            InitializeComponent();
        }

        #region IObjectEditorView
        /// <summary>
        /// Must run before Reload or any IEditor member, since they all dereference _editor.
        /// </summary>
        public void Initialize(IEditor editor)
        {
            if (editor == null) throw new ArgumentNullException("editor");
            _editor = editor;
        }
        #endregion

        #region IEditorView Members

        public Control Control
        {
            get { return this; }
        }

        #endregion

        #region IEditor Members

        public Int32 ProjectHandle
        {
            get
            {
                return _editor.ProjectHandle;
            }
        }

        public Guid ObjectGuid
        {
            get
            {
                return _editor.ObjectGuid;
            }
        }

        /// <summary>
        /// Does nothing, because ProjectHandle and ObjectGuid are always taken from the hosting
        /// editor.
        /// </summary>
        public void SetObject(Int32 nProjectHandle, Guid objectGuid)
        {

        }

        public void Reload()
        {
            try
            {
                _bDuringReload = true;

                // The item order must match the DownloadForVisu, DownloadForApplication and
                // NoDownload index constants.
                List<string> _items = new List<string>();
                _items.Add(Strings.ComboBoxDownloadByVisualization);
                _items.Add(Strings.ComboBoxDownloadByApplication);
                _items.Add(Strings.ComboBoxDownloadByNone);

                _cbDownloadBy.Items.Clear();
                _cbDownloadBy.Items.AddRange(_items.ToArray());
                
                // Kept when the object has no properties, so such a text list shows visualization
                // download and an unchecked box.
                int nIndex = DownloadForVisu;
                TextListPropertiesObject prop = GetProperty(false);
                if (prop != null)
                {
                    // Visualization wins when both flags are set; for example, both true selects
                    // index 0 and both false selects index 2.
                    if (prop.DownloadForVisu)
                    {
                        nIndex = DownloadForVisu;
                    }
                    else if (prop.DownloadForApplication)
                    {
                        nIndex = DownloadForApplication;
                    }
                    else
                    {
                        nIndex = NoDownload;
                    }
                    _cbInternalUsage.Checked = prop.Internal;
                }
                else
                {
                    _cbInternalUsage.Checked = false;
                }
                // Setting the index raises SelectedIndexChanged, which returns early because the
                // flag is still set.
                _cbDownloadBy.SelectedIndex = nIndex;
            }
            finally
            {
                // Cleared in finally, so an exception during reload cannot leave the handlers
                // disabled.
                _bDuringReload = false;
            }
        }

        /// <summary>
        /// Empty because the handlers write straight into the object obtained for modification.
        /// </summary>
        public void Save(Boolean bCommit)
        {
        }

        public IMetaObject GetObjectToRead()
        {
            return _editor.GetObjectToRead();
        }

        #endregion

        #region IMetaObjectProvider Members

        public IMetaObject GetObjectToModify()
        {
            return _editor.GetObjectToModify();
        }

        #endregion

        #region InternalMethods

        #region ResetValue
        /// <summary>
        /// Runs the callback with the reload flag set, so control changes it makes are not written
        /// back to the object.
        /// </summary>
        private void ResetValue(VoidDelegate callback)
        {
            if (callback == null) throw new ArgumentNullException("callback");
            try
            {
                _bDuringReload = true;
                callback();
            }
            finally
            {
                _bDuringReload = false;
            }
        }

        delegate void VoidDelegate();
        #endregion

        private TextListPropertiesObject GetProperty(bool bToModify)
        {
            IMetaObject mo;
            if (bToModify)
            {
                // Any failure to get the object for modification is treated as unavailable, and
                // the handlers then revert or ignore the edit.
                try
                {
                    mo = GetObjectToModify();
                }
                catch
                {
                    mo = null;
                }
            }
            else
            {
                mo = GetObjectToRead();
            }

            if (mo != null)
            {
                TextListPropertiesObject objectProperty = (TextListPropertiesObject)mo.GetProperty(TextListPropertiesObject.TypeGuid);
                // A missing property is created and attached only when modifying; reading returns
                // null instead.
                if (objectProperty == null && bToModify)
                {
                    objectProperty = new TextListPropertiesObject();
                    mo.AddProperty(objectProperty);
                }
                return objectProperty;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region Events

        #region CheckedChanged
        private void _cbInternalUsage_CheckedChanged(object sender, EventArgs e)
        {
            if (_bDuringReload) return;
            TextListPropertiesObject prop = GetProperty(true);
            if (prop == null)
            {
                // Without a modifiable object the checkbox is flipped back, inside ResetValue so
                // the flip does not re-enter the write below.
                ResetValue(delegate { _cbInternalUsage.Checked = !_cbInternalUsage.Checked; });
                return;
            }
            prop.Internal = _cbInternalUsage.Checked;
        }
        #endregion
        private void _cbDownloadBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_bDuringReload) return;
            TextListPropertiesObject prop = GetProperty(true);
            if (prop != null)
            {
                prop.DownloadForVisu = false;
                prop.DownloadForApplication = false;

                // At most one flag ends up true: index 0 sets visualization, index 1 sets
                // application, and index 2 clears both.
                prop.DownloadForVisu = _cbDownloadBy.SelectedIndex == DownloadForVisu;
                prop.DownloadForApplication = _cbDownloadBy.SelectedIndex == DownloadForApplication;

                if (prop.DownloadForApplication)
                {
                    // Only the application choice triggers the library call, which gets the guid
                    // of the object being modified.
                    LibraryUtilities.InsertNecessaryLibraries(GetObjectToModify().ObjectGuid);
                }

            }
        }

        #endregion

        #region Fileds
        private IEditor _editor;
        /// <summary>
        /// True while the control sets its own values in Reload or ResetValue.
        /// </summary>
        private bool _bDuringReload = false;

        private const int DownloadForVisu = 0;
        private const int DownloadForApplication = 1;
        private const int NoDownload = 2;
        #endregion
    }
}
#pragma warning restore 1591
