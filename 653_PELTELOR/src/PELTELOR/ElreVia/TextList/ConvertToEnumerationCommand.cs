using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Convert a textlist-enumeration to a normal enumeration.
    /// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{85CE4CC9-AA5D-44F5-A06E-76E6CE4516DB}")]
    public class ConvertToEnumerationCommand : PELTELOR.ElreVia.Core.Commands.IStandardCommand
    {		
		#region IBatchCommand Member

        /// <summary>
        /// The batch command.
        /// </summary>
		public string[] BatchCommand
		{
            get { return BATCH_COMMAND; }
		}
        #endregion

        #region ICommand Member
        /// <summary>
        /// The text list command category.
        /// </summary>
        public Guid Category
        {
            get { return TextListCommandCategory.Guid; }
        }

        /// <summary>
        /// The description - in this case the same as the name.
        /// </summary>
        public string Description
        {
            get { return Name; }
        }

        /// <summary>
        /// Is the command active.
        /// </summary>
        public bool Enabled
        {
            get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
        }

        /// <summary>
        /// The large icon.
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// Name of the command.
        /// </summary>
        public string Name
        {
            get { return Strings.ConvertToEnumeration_Name; }
        }

        /// <summary>
        /// The small icon.
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TextList.Resources.DUTSmall.ico");
            }
        }

        /// <summary>
        /// The tooltip text - in this case the same as the name.
        /// </summary>
        public string ToolTipText
        {
            get { return Name; }
        }
        #endregion
        #region ICommand Member

        /// <summary>
        /// The command has been added to the UI.
        /// </summary>        
        public void AddedToUI()
        {
        }

        #endregion
        #region IBatchCommand Member

        private static readonly string[] BATCH_COMMAND = new string[] { "text_list_enum", "convert_to_enum" };

        /// <summary>
        /// No batch arguments.
        /// </summary>
        /// <returns>No arguments</returns>
        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        /// <summary>
        /// Convert a textlist-enumeration to a normal enumeration.
        /// </summary>
        /// <param name="arguments">No arguments supported.</param>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new System.ArgumentNullException("arguments");
            }

            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }

            foreach (Tuple<int,Guid>projectObject in ConvertToEnumeration(APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes))
            {
                TextListObjectChangeNotifier.Singleton.RaiseTextListEnumerationConvertedToEnumeration(this, projectObject.Item1, projectObject.Item2);
            }
        }


        #endregion
        #region ICommand Member

        /// <summary>
        /// The command is visible if it's not a context menu or if the DUTtype is executable.
        /// </summary>
        /// <param name="bContextMenu">Whether the toolbar or the contextmenu is requested.</param>
        /// <returns>Whether the command should be shown.</returns>
        public bool IsVisible(bool bContextMenu)
        {
            return TextListEnumerationHelper.IsVisible(bContextMenu, UpdateType.RemoveTextList);
        }

        #endregion
        #region ICommand Member

        /// <summary>
        /// The commmand has been removed from the UI.
        /// </summary>
        public void RemovedFromUI()
        {
        }

        #endregion

        private List<Tuple<int,Guid>> ConvertToEnumeration(ISVNode[] selectedNodes)
        {
            List<Tuple<int,Guid>> convertedEnums = new List<Tuple<int,Guid>>();
            IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            {
                try
                {
                    // The undo group reuses the name of the opposite conversion, so the undo entry
                    // carries that command's text.
                    undoMgr.BeginCompoundAction(Strings.ConvertToTextListEnumeration_Name);

                    foreach (ISVNode node in selectedNodes)
                    {
                        IMetaObjectStub selectedMos = node.GetMetaObjectStub();

                        if (typeof(ITextListEnumerationObject).IsAssignableFrom(selectedMos.ObjectType))
                        {
                            ITextListEnumerationObject tlEnumObject = APEnvironment.ObjectMgr.GetObjectToRead(selectedMos.ProjectHandle, selectedMos.ObjectGuid).Object as ITextListEnumerationObject;
                            if (tlEnumObject != null)
                            {
                                bool removed = false;
                                try
                                {
                                    IDUTObject2 dutObject = APEnvironment.CreateDUTObject();
                                    // Only the declaration text is carried over, so the new DUT
                                    // keeps the enum's values and drops its text-list link.
                                    dutObject.SetInterface(tlEnumObject.Interface);

                                    //keep name, index and parent before removing the old enum
                                    string enumName = selectedMos.Name;
                                    int enumIndex = selectedMos.Index;
                                    int projectHandle = selectedMos.ProjectHandle;                                    
                                    IPSNode pNode = APEnvironment.ObjectMgr.GetProjectStructure(selectedMos.ProjectHandle).FindNode(selectedMos.ObjectGuid, true).ParentNode;
                                    // Language model cleanup runs only on compiler versions where
                                    // the object implements the second interface.
                                    if (CompilerVersions.GE_V35_13)
                                        ((ITextListEnumerationObject2)tlEnumObject).CleanUpLanguageModelAfterSwitchToDut();
                                    APEnvironment.ObjectMgr.RemoveObject(selectedMos.ProjectHandle, selectedMos.ObjectGuid);
                                    removed = true;

                                    //add new dut
                                    Guid dutGuid = Guid.NewGuid();                                    
                                    if (pNode != null)
                                    {
                                        pNode.AddNode(dutGuid, dutObject, enumName, enumIndex);
                                    }
                                    else
                                    {
                                        // With no parent node found, the DUT is added at project
                                        // root level under the same name and index.
                                        APEnvironment.ObjectMgr.AddObject(projectHandle, Guid.Empty, dutGuid, dutObject, enumName, enumIndex);
                                    }
                                    
                                    // The new GUID is returned so the conversion notification
                                    // refers to the object that now exists.
                                    convertedEnums.Add(new Tuple<int, Guid>(selectedMos.ProjectHandle, dutGuid));
                                }
                                catch
                                {
                                    //maybe IEC-Check not working
                                    if (removed)
                                        throw;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    undoMgr.EndCompoundAction();
                }
            }

            return convertedEnums;
        }

	}
}
