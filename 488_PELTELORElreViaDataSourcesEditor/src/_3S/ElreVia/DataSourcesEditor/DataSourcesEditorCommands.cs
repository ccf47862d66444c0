/*
 * Defines the data source editor command that jumps to the definition of the selected data source
 * type, and a storable object that carries an absolute address. The command reads the active data
 * source editor through the shared helper for its enabled and visible state and for batch
 * execution. The address object keeps area, offset, bit offset and size. It serializes them under
 * fixed names and copies them on duplication.
 */
using System;
using System.Resources;
using System.Drawing;
using Windows = System.Windows;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OptionStorage;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_data_source.htm")]
    [TypeGuid("{CB7C20D0-19B8-45F5-AE50-0F2F806EFEAB}")]
    public class GoToTypeDefinition : IStandardCommand
    {
        #region IStandardCommand Members

        /// <summary>
        /// The batch name is made of two parts, the editor and the command name.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "datasourceseditor", "gototypedefinition" };

        public string[] CreateBatchArguments()
        {
            // The command takes no batch arguments, so an empty array is returned.
            return new string[] { };
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return DataSourcesEditorCommandCategory.Guid;
            }
        }

        public string Name
        {
            get
            {
                return DataSourcesEditor.Strings.GotoDefinitionCommand_Name;
            }
        }

        public string Description
        {
            get
            {
                return DataSourcesEditor.Strings.GotoDefinitionCommand_Description;
            }
        }

        public string ToolTipText
        {
            get
            {
                return Description;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(
                    this.GetType(), "PELTELOR.ElreVia.DataSourcesEditor.Resources.GoToDefinitionSmall.ico");
            }
        }

        public Icon LargeIcon
        {
            get
            {
                // The small icon is reused for the large one.
                return SmallIcon;
            }
        }



        public bool Enabled
        {
            get
            {
                // The command is enabled only when a data source editor is the active view and a
                // data source type is selected in it.
                return (DataSourcesEditorCommandHelper.CurrentActiveDataSourceEditor != null)
                   && (DataSourcesEditorCommandHelper.CurrentActiveDataSourceEditor.IsDataSourceTypeSelected);
            }
        }


        public bool IsVisible(bool bContextMenu)
        {
            // The command is shown whenever a data source editor is active, even when it is
            // disabled because no type is selected.
            return DataSourcesEditorCommandHelper.CurrentActiveDataSourceEditor != null;
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            // Without a frame there is no editor to act on, so the command reports that it needs
            // an interactive session.
            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(BatchCommand);
            }

            // The jump is delegated to the active editor, which must exist here.
            DataSourcesEditorCommandHelper.CurrentActiveDataSourceEditor.GoToTypeDefinition();
        }

        #endregion
    }


    /// <summary>
    /// A value object for an absolute address; all four fields are serialized under the names in
    /// their attributes and copied as they are when the object is duplicated.
    /// </summary>
    [TypeGuid("{3AADF788-AC3D-4506-B455-9A304CF661BC}")]
    [StorageVersion("3.5.10.0")]
    public class AbsoluteAddressInfo : GenericObject2, Core.LanguageModel.IAbsoluteAddressInfo
    {
        [DefaultSerialization("Area")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [StorageVersion("3.5.10.0")]
        private int _iArea = 0;

        [DefaultSerialization("Offset")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [StorageVersion("3.5.10.0")]
        private int _iOffset = 0;

        [DefaultSerialization("BitOffset")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [StorageVersion("3.5.10.0")]
        private byte _byBitOffset = 0;

        [DefaultSerialization("Size")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [StorageVersion("3.5.10.0")]
        private int _iSize = 0;


        /// <summary>
        /// Leaves all four values at zero.
        /// </summary>
        public AbsoluteAddressInfo()
        { }

        public AbsoluteAddressInfo(int iArea, int iOffset, byte byBitOffset, int iSize)
        {
            this._iArea = iArea;
            this._iOffset = iOffset;
            this._byBitOffset = byBitOffset;
            this._iSize = iSize;
        }

        #region IAbsoluteAddressInfo Members

        /// <summary>
        /// The properties are read-only, so values can be set only through the four-argument
        /// constructor.
        /// </summary>
        public int Area
        {
            get
            {
                return _iArea;
            }
        }

        public int Offset
        {
            get
            {
                return _iOffset;
            }
        }

        public byte BitOffset
        {
            get
            {
                return _byBitOffset;
            }
        }

        public int Size
        {
            get
            {
                return _iSize;
            }
        }

        #endregion
    }
}
