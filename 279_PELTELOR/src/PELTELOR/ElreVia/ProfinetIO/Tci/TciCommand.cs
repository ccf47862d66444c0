/*
 * Declares four command entry points that implement IStandardCommand and forward almost every
 * member to a TciCommandHelper, each created with a different number from 1 to 4. Category comes
 * from TciCommandCategory.GUID, both icons are null, Enabled is always true, and the hooks for
 * adding to and removing from the UI are empty. The classes differ only in their TypeGuid
 * attribute and the number passed to the helper, so any other difference in behavior must come
 * from the helper.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.ProfinetIO.TCI
{
    /// <summary>
    /// Built on a helper created with 1. The name, description, tooltip, batch command, batch
    /// arguments, execution and visibility all come from _helper, not from this class.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{1F74E700-BB1E-46E7-8EA1-7E57B79BC8FC}")]
    public class TciEntryPointCommand2 : IStandardCommand
    {
        internal TciCommandHelper _helper;
        public TciEntryPointCommand2()
        {
            // Apart from the TypeGuid, the number given to the helper is the only difference
            // between the four command classes.
            _helper = new TciCommandHelper(1);
        }
        #region ICommand Members

        public System.Guid Category
        {
            get { return TciCommandCategory.GUID; }
        }

        public string Name
        {
            get
            {
                return _helper.Name;
            }
        }

        public string Description
        {
            get { return _helper.Description; }
        }

        public string ToolTipText
        {
            get { return _helper.ToolTipText; }
        }

        /// <summary>
        /// No icons are provided; both icon properties return null.
        /// </summary>
        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Enabled is always true, so whether the command shows depends only on IsVisible as
        /// answered by the helper.
        /// </summary>
        public bool Enabled
        {
            get { return true; }
        }

        public string[] BatchCommand
        {
            get
            {
                return _helper.BatchCommand;
            }
        }

        /// <summary>
        /// AddedToUI and RemovedFromUI do nothing, so no setup or teardown is tied to UI
        /// registration in this class.
        /// </summary>
        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            return _helper.CreateBatchArguments();
        }

        public void ExecuteBatch(string[] arguments)
        {
            // The arguments are passed through unchanged; this class does no checking of its own.
            _helper.ExecuteBatch(arguments);
        }

        public bool IsVisible(bool bContextMenu)
        {
            return _helper.IsVisible(bContextMenu);
        }

        public void RemovedFromUI()
        {
        }

        #endregion
    }

    /// <summary>
    /// Same shape as TciEntryPointCommand2, with its own TypeGuid and a helper built with 2.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{F6C593BE-2A58-4000-A0EB-AB9D9D708836}")]
    public class TciEntryPointCommand3 : IStandardCommand
    {
        internal TciCommandHelper _helper;
        public TciEntryPointCommand3()
        {
            _helper = new TciCommandHelper(2);
        }
        #region ICommand Members

        public System.Guid Category
        {
            get { return TciCommandCategory.GUID; }
        }

        public string Name
        {
            get
            {
                return _helper.Name;
            }
        }

        public string Description
        {
            get { return _helper.Description; }
        }

        public string ToolTipText
        {
            get { return _helper.ToolTipText; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public string[] BatchCommand
        {
            get
            {
                return _helper.BatchCommand;
            }
        }

        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            return _helper.CreateBatchArguments();
        }

        public void ExecuteBatch(string[] arguments)
        {
            _helper.ExecuteBatch(arguments);
        }

        public bool IsVisible(bool bContextMenu)
        {
            return _helper.IsVisible(bContextMenu);
        }

        public void RemovedFromUI()
        {
        }

        #endregion
    }


    /// <summary>
    /// Same shape again, with a helper built with 3; each class name is one higher than its helper
    /// number.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{23A896FD-D307-4FE3-9117-500F9EFADDBB}")]
    public class TciEntryPointCommand4 : IStandardCommand
    {
        internal TciCommandHelper _helper;
        public TciEntryPointCommand4()
        {
            _helper = new TciCommandHelper(3);
        }
        #region ICommand Members

        public System.Guid Category
        {
            get { return TciCommandCategory.GUID; }
        }

        public string Name
        {
            get
            {
                return _helper.Name;
            }
        }

        public string Description
        {
            get { return _helper.Description; }
        }

        public string ToolTipText
        {
            get { return _helper.ToolTipText; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public string[] BatchCommand
        {
            get
            {
                return _helper.BatchCommand;
            }
        }

        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            return _helper.CreateBatchArguments();
        }

        public void ExecuteBatch(string[] arguments)
        {
            _helper.ExecuteBatch(arguments);
        }

        public bool IsVisible(bool bContextMenu)
        {
            return _helper.IsVisible(bContextMenu);
        }

        public void RemovedFromUI()
        {
        }

        #endregion
    }

    /// <summary>
    /// Last of the four, with a helper built with 4 and the same forwarding members as the others.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{CBEB757C-CCC6-4E1B-BE49-D3BF443901ED}")]
    public class TciEntryPointCommand5 : IStandardCommand
    {
        internal TciCommandHelper _helper;
        public TciEntryPointCommand5()
        {
            _helper = new TciCommandHelper(4);
        }
        #region ICommand Members

        public System.Guid Category
        {
            get { return TciCommandCategory.GUID; }
        }

        public string Name
        {
            get
            {
                return _helper.Name;
            }
        }

        public string Description
        {
            get { return _helper.Description; }
        }

        public string ToolTipText
        {
            get { return _helper.ToolTipText; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public string[] BatchCommand
        {
            get
            {
                return _helper.BatchCommand;
            }
        }

        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            return _helper.CreateBatchArguments();
        }

        /// <summary>
        /// Like the other classes, it hands the batch arguments to the helper without any checks
        /// here.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            _helper.ExecuteBatch(arguments);
        }

        /// <summary>
        /// The bContextMenu flag is passed straight to the helper, so visibility in a context menu
        /// and elsewhere is decided there.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return _helper.IsVisible(bContextMenu);
        }

        public void RemovedFromUI()
        {
        }

        #endregion
    }
}
