/*
 * Three menu commands for safe network variable lists: one opens a dialog listing the receivers of
 * a selected sender, one opens the editor of the sender that a selected receiver points to, and
 * one rebuilds a receiver's table from its sender's current entries. The first two commands find
 * their target either in the editor view in front or in the single node selected in the navigator.
 * The choice between those two sources is a per-instance flag that IsVisible writes and that
 * Enabled and ExecuteBatch later read, so IsVisible must run first for the navigator path to be
 * taken. The refresh command never sets that flag and only reads the editor in front. Every
 * ExecuteBatch accepts no arguments, which matches the empty array that CreateBatchArguments
 * returns.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Messaging;
using PELTELOR.ElreVia.Core.Framework;
using PELTELOR.ElreVia.Core.StandardCommands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CrossReferenceView;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Safety.VarDecl;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.NetVar
{
	#region ShowAllSNVLReceivers
    /// <summary>
    /// Command Class for opening <see cref="SafetyNVLSenderListDialog"/>
    /// </summary>
    [TypeGuid("{310E4912-6643-4971-A469-65B04FFDCC6B}")]
	public class ShowAllSNVLReceivers : IStandardCommand, IHasAssociatedOnlineHelpTopic
	{
		#region IExtensionObject Members

		/// <summary>
		/// Nothing is set up or released when the command is added to or removed from the UI.
		/// </summary>
		public void AddedToUI()
		{
			
		}

		public void RemovedFromUI()
		{
			
		}

		#endregion

		#region IUIObject Members

		/// <summary>
		/// Returns an empty argument list, which is the only input ExecuteBatch accepts; passing
		/// any argument makes ExecuteBatch throw ArgumentException.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			string[] singleStrings = new string [0];
			return singleStrings;
		}

		#region IUIObjectSynchronize Members

		/// <summary>
		/// All three commands in this file report the same safety declaration category guid.
		/// </summary>
		public Guid Category
		{
            get
            {
                Guid guidRet = SafeDeclCategory.TypeGuid;
                return guidRet;
            }
		}

		public string Name
		{
            get
            {
                string returnString = StringsSafety.SafetyNVLShowAllSNVLReceivers_Name;
                return returnString;
            }
		}

		public string Description
		{
            get
            {
                string returnString = StringsSafety.SafetyNVLShowAllSNVLReceivers_Description;
                return returnString;
            }
		}

		/// <summary>
		/// The tooltip reuses the localized Name, so both texts change together.
		/// </summary>
		public string ToolTipText
		{
			get
			{
                string returnString = Name; 
                return returnString;
			}
		}

		/// <summary>
		/// No icon is provided, and LargeIcon forwards this null as well.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				Icon icRet = null;
				return icRet;
			}
		}

		public Icon LargeIcon
		{
			get
			{
				Icon icRet = SmallIcon;
				return icRet;
			}
		}

		/// <summary>
		/// True only when a sender object is found. With the flag unset, the sender editor in front
		/// supplies it. With the flag set by a context-menu IsVisible call, exactly one navigator
		/// node must be selected and hold a SafetyNVLSenderObject. Returns false when there is no
		/// primary project, or when zero or several nodes are selected.
		/// </summary>
		public bool Enabled
        {
            get
            {
                SafetyNVLSenderObject senderObject = null;

                // check if any Sender is selected
                IEditorView editorView = null;
                // The flag holds the value from the last IsVisible call, so the source checked
                // here follows where the menu was last shown.
                if (!_bCalledFromContextmenue)
                {
                    editorView = APEnvironment.Engine.Frame.EditorViewInFront;
                    if (editorView is SafetyNVLSenderEditor)
                    {
                        senderObject = (SafetyNVLSenderObject)((SafetyNVLSenderEditor)editorView).GetObjectToRead().Object;
                    }
                }
                else
                {
                    // open from navigator
                    IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
                    if(proj == null)
                        return false;

                    IMetaObject obj = null;
                    ISVNode[] arrNodes = proj.SelectedSVNodes;
                    // Two or more selected nodes leave senderObject null, so the command is
                    // disabled when several nodes are selected.
                    if (arrNodes.Length == 1)
                    {
                        obj = arrNodes[0].GetObjectToRead();
                        if (obj != null && obj.Object is SafetyNVLSenderObject)
                        {
                            senderObject = (SafetyNVLSenderObject)obj.Object;
                        }
                    }
                }

                if (senderObject != null)
                    return true;
                else
                    return false;
            }
        }

		/// <summary>
		/// Records whether the query comes from a context menu, which decides the source that
		/// Enabled and ExecuteBatch use afterward. From a context menu, the command shows only
		/// while the navigator is the active view and exactly one selected node holds an
		/// ISafetyNVLSenderObject. Otherwise it shows only when a sender editor is in front.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
            _bCalledFromContextmenue = bContextMenu;
            if (_bCalledFromContextmenue)
            {
                // visible in the navigator only for a single selected Sender
                IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
                // A context-menu call from any view other than the navigator hides the command.
                if (proj == null || !(APEnvironment.Engine.Frame.ActiveView is INavigatorControl))
                    return false;

                ISVNode[] arrNodes = proj.SelectedSVNodes;
                if (arrNodes.Length == 1)
                {
                    IMetaObject obj = arrNodes[0].GetObjectToRead();
                    return obj.Object is ISafetyNVLSenderObject;
                }
                return false;
            }
            else
            {
                IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
                return editorView != null && editorView is SafetyNVLSenderEditor;
            }
		}
		#endregion

		/// <summary>
		/// Returns the same static array on every call rather than a copy.
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// Finds the sender the same way Enabled does and shows the receiver list dialog for it
		/// with ShowDialog, owned by the main frame form. If no sender is found, nothing happens.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if(arguments.Length > 0)
			{
				throw new System.ArgumentException("arguments");
			}

			// check if any Sender is selected
			SafetyNVLSenderObject senderObject = null;
			if(!_bCalledFromContextmenue)
			{
				IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				if(editorView is SafetyNVLSenderEditor)
				{
					senderObject = (SafetyNVLSenderObject)((SafetyNVLSenderEditor)editorView).GetObjectToRead().Object;
				}
			}
			else
			{
				// open from navigator
				IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
				// Here a missing project is only asserted in debug builds, whereas Enabled returns
				// false in that case.
				System.Diagnostics.Debug.Assert(proj != null);

				IMetaObject obj = null;
				ISVNode[] arrNodes = proj.SelectedSVNodes;
				if (arrNodes.Length == 1)
				{
					obj = arrNodes[0].GetObjectToRead();
					// The navigator selection is matched by interface here and then cast to the
					// concrete sender class.
					if (obj != null && obj.Object is ISafetyNVLSenderObject)
					{
						senderObject = (SafetyNVLSenderObject)obj.Object;
					}
				}
			}

			if (senderObject != null)
			{
				SafetyNVLSenderListDialog dlg = new SafetyNVLSenderListDialog(senderObject);
				dlg.ShowDialog(APEnvironment.FrameForm);
			}

		}

		#region IHasAssociatedOnlineHelpTopic Members
        
        /// <summary>
        /// Returns null, so the URL topic is the only help reference this command supplies.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            string strRet = null;
            return strRet;
        }

        public string GetOnlineHelpUrl()
        {
            string strRet = OnlineHelpTopics.CMD_SHOW_RECEIVERS;
            return strRet;
	}
		#endregion

		#region private
		/// <summary>
		/// Set by IsVisible and read by Enabled and ExecuteBatch. It stays false, meaning the
		/// editor source, until a context-menu IsVisible call sets it.
		/// </summary>
		private bool _bCalledFromContextmenue;
        /// <summary>
        /// The two command words that BatchCommand exposes for batch execution.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = { "safety", "showallsnvlreceivers" };
		#endregion
		#endregion
	}
	#endregion

	#region GotoSNVLSender
    /// <summary>
    /// Command Class for going to the associated Safe Network Variable Sender of a selected Safe Network Variable Receiver Object
    /// </summary>
	[TypeGuid("{E7F51E6C-E2AB-4C45-9EDB-E5E4EC2ADA61}")]
	public class GoToSNVLSender : IStandardCommand, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Holds the menu source stored by IsVisible, which Enabled and ExecuteBatch read to choose
		/// between the front editor and the navigator selection.
		/// </summary>
		private bool _bCalledFromContextmenue;
        private static readonly string[] BATCH_COMMAND = { "safety", "gotosnvlsender" };

		#region IExtensionObject Members

		public void AddedToUI()
		{
			
		}

		public void RemovedFromUI()
		{
			
		}

		#endregion

		#region IUIObject Members
		public string[] CreateBatchArguments()
		{
			string[] singleStrings = new string [0];
			return singleStrings;
		}

		#region IUIObjectSynchronize Members

		public Guid Category
		{
            get
            {
                Guid guidRet = SafeDeclCategory.TypeGuid;
                return guidRet;
            }
		}

		public string Name
		{
            get
            {
                string returnString = StringsSafety.SafetyNVLGotoSender_Name;
                return returnString;
            }
		}

		public string Description
		{
            get
            {
                string returnString = StringsSafety.SafetyNVLGotoSender_Description;
                return returnString;
            }
		}

		public string ToolTipText
		{
			get
			{
                string returnString = Name; 
                return returnString;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				Icon icRet = null;
				return icRet;
			}
		}

		public Icon LargeIcon
		{
			get
			{
				Icon icRet = SmallIcon;
				return icRet;
			}
		}

		/// <summary>
		/// Finds a receiver from the front editor or from the single selected navigator node. It
		/// then enables the command only if SafetyNVLHelper.IsAssociatedSenderValid accepts the
		/// receiver's AssociatedSender guid. With no receiver found, the result is false without
		/// calling the helper.
		/// </summary>
		public bool Enabled
		{
			get
            {
                //Have to check if a SNVLReceiver is selected in Editor or Navigator
                SafetyNVLReceiverObject receiverObject = null;

                //Check receiverObject
                IEditorView editorView = null;
                if (!_bCalledFromContextmenue)
                {
                    editorView = APEnvironment.Engine.Frame.EditorViewInFront;
                    if (editorView is SafetyNVLReceiverEditor)
                    {
                        receiverObject = (SafetyNVLReceiverObject)((SafetyNVLReceiverEditor)editorView).GetObjectToRead().Object;
                    }
                }
                else
                {
                    // open from navigator
                    IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
                    if (proj == null)
                        return false;

                    IMetaObject obj = null;
                    ISVNode[] arrNodes = proj.SelectedSVNodes;
                    if (arrNodes.Length == 1)
                    {
                        obj = arrNodes[0].GetObjectToRead();
                        if (obj != null && obj.Object is SafetyNVLReceiverObject)
                        {
                            receiverObject = (SafetyNVLReceiverObject)obj.Object;
                        }
                    }
                }

                //Checking valid AssociatedSender only if receiverObject
                if (receiverObject != null)
                {
                    if (SafetyNVLHelper.IsAssociatedSenderValid(receiverObject.AssociatedSender))
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
		}


		/// <summary>
		/// Same visibility rule as the receivers-list command, applied to receivers. From a context
		/// menu the navigator must be active and exactly one node must be selected, holding an
		/// ISafetyNVLReceiverObject. Otherwise a receiver editor must be in front.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			_bCalledFromContextmenue = bContextMenu;
			if (_bCalledFromContextmenue)
			{
				// visible in the navigator only for a single selected Receiver
				IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
				if (proj == null || !(APEnvironment.Engine.Frame.ActiveView is INavigatorControl))
					return false;

				ISVNode[] arrNodes = proj.SelectedSVNodes;
				if (arrNodes.Length == 1)
				{
					IMetaObject obj = arrNodes[0].GetObjectToRead();
					return obj.Object is ISafetyNVLReceiverObject;
				}
				return false;
			}
			else
			{
				IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				return editorView != null && editorView is SafetyNVLReceiverEditor;
			}
		}
		#endregion

		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// Looks up the receiver as Enabled does, then opens the editor view of its associated
		/// sender. If no receiver is found or the sender check fails, nothing happens.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if(arguments.Length > 0)
			{
				throw new System.ArgumentException("arguments");
			}

			// check if any Receiver is selected
			SafetyNVLReceiverObject receiverObject = null;
			if(!_bCalledFromContextmenue)
			{
				IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				if(editorView is SafetyNVLReceiverEditor)
				{
					receiverObject = (SafetyNVLReceiverObject)((SafetyNVLReceiverEditor)editorView).GetObjectToRead().Object;
				}
			}
			else
			{
				// open from navigator
				IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
				System.Diagnostics.Debug.Assert(proj != null);

				IMetaObject obj = null;
				ISVNode[] arrNodes = proj.SelectedSVNodes;
				if (arrNodes.Length == 1)
				{
					obj = arrNodes[0].GetObjectToRead();
					if (obj != null && obj.Object is SafetyNVLReceiverObject)
					{
						receiverObject = (SafetyNVLReceiverObject)obj.Object;
					}
				}
			}

			if (receiverObject != null)
			{
                // An empty guid is rejected before the helper check, so no validity lookup runs
                // for a receiver that has no sender assigned.
                if (receiverObject.AssociatedSender != Guid.Empty && SafetyNVLHelper.IsAssociatedSenderValid(receiverObject.AssociatedSender))
                {
                    // Only the sender's object guid is stored on the receiver, so the stub is
                    // fetched from the primary project by that guid.
                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, receiverObject.AssociatedSender);

                    // Failures while opening the editor are reported through the message service
                    // as an error text rather than thrown out of the command.
                    try
                    {
                        APEnvironment.Engine.Frame.OpenEditorView(stub, Guid.Empty, null);
                    }
                    catch (Exception ex)
                    {
                        APEnvironment.Engine.MessageService.Error(ex.Message);
                    }

                }
			}
		}

		#region IHasAssociatedOnlineHelpTopic Members
        
        public string GetOnlineHelpKeyword()
        {
            string strRet = null;
            return strRet;
        }

        public string GetOnlineHelpUrl()
        {
            string strRet = OnlineHelpTopics.CMD_GOTO_SENDER;
            return strRet;
        }
		#endregion
		#endregion
	}
	#endregion

	#region RefreshSNVLSenderInformation
    /// <summary>
    /// Command Class for getting the current Safe Data Interface of a Safe Network Variable Sender object and building a list of Safe Network Variable Receiver table entries that can be inserted into Safe Network Variable Receiver object
    /// </summary>
	[TypeGuid("{27E9EEE8-86B3-42DA-BA9C-B6B2DCDE6E7C}")]
	public class RefreshSNVLSenderInformation : IStandardCommand, IHasAssociatedOnlineHelpTopic
	{
		#region IExtensionObject Members

		public void AddedToUI()
		{
			
		}

		public void RemovedFromUI()
		{
			
		}

		#endregion

		#region IUIObject Members
		public string[] CreateBatchArguments()
		{
			string[] singleStrings = new string [0];
			return singleStrings;
		}

		#region IUIObjectSynchronize Members

		public Guid Category
		{
            get 
            {
                Guid guidRet = SafeDeclCategory.TypeGuid;
                return guidRet;
            }
		}

		public string Name
		{
            get
            {
                string returnString = StringsSafety.SafetyNVLRefreshSNVLSenderInformation_Name;
                return returnString;
            }
		}

		public string Description
		{
            get
            {
                string returnString = StringsSafety.SafetyNVLRefreshSNVLSenderInformation_Description;
                return returnString;
            }
		}

		public string ToolTipText
		{
			get
			{
                string returnString = Name; 
                return returnString;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				Icon icRet = null;
				return icRet;
			}
		}

		public Icon LargeIcon
		{
			get
			{
				Icon icRet = SmallIcon;
				return icRet;
			}
		}

		/// <summary>
		/// Only the editor path exists here. The command is enabled when a receiver editor is in
		/// front, SafetyNVLHelper.IsParentOnline returns false for the receiver's object guid, and
		/// the associated sender passes the validity check.
		/// </summary>
		public bool Enabled
        {
            get
            {
                //Have to check if a SNVLReceiver without a Sender Online is selected in Editor
                SafetyNVLReceiverObject receiverObject = null;
                IEditorView editorView = null;
                if (!_bCalledFromContextmenue)
                {
                    editorView = APEnvironment.Engine.Frame.EditorViewInFront;
                    if (editorView is SafetyNVLReceiverEditor)
                    {
                        receiverObject = (SafetyNVLReceiverObject)((SafetyNVLReceiverEditor)editorView).GetObjectToRead().Object;
                    }
                }

                //Checking not online and valid AssociatedSender only if receiverObject so that button is disabled if the SNVLReceiver was not selected
                if (receiverObject != null)
                {
                    if (!SafetyNVLHelper.IsParentOnline(receiverObject.MetaObject.ObjectGuid) && SafetyNVLHelper.IsAssociatedSenderValid(receiverObject.AssociatedSender))
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
		}

		/// <summary>
		/// The command is always hidden from menus, so the flag is never set and Enabled and
		/// ExecuteBatch use only the editor in front.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			return false;
		}
		#endregion

		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// Rebuilds the receiver's table from the associated sender's interface and hands the new
		/// list to the receiver editor. When no receiver editor is in front or the receiver has an
		/// empty sender guid, nothing happens.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if(arguments.Length > 0)
			{
                throw new System.ArgumentException("arguments");	
			}
			
			SafetyNVLReceiverObject receiverObject = null;
			IEditorView editorView = null;
			SafetyNVLReceiverEditor receiverEditor = null;
			if(!_bCalledFromContextmenue)
			{ 
				editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				if(editorView is SafetyNVLReceiverEditor)
				{
					receiverEditor = (SafetyNVLReceiverEditor)editorView;
					receiverObject = (SafetyNVLReceiverObject)receiverEditor.GetObjectToRead().Object;
				}
			}

            if (receiverObject != null)
            {
                
                //Get senderObject
                if (receiverObject.AssociatedSender != Guid.Empty)
                {
                    
                    // Reads the sender from the primary project by the receiver's AssociatedSender
                    // guid. Only the empty-guid test above guards this call, not the validity
                    // helper used by Enabled.
                    SafetyNVLSenderObject senderObject = (SafetyNVLSenderObject)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, receiverObject.AssociatedSender).Object;
					if (senderObject != null)
					{
						if (editorView != null)
						{
							receiverObject = (SafetyNVLReceiverObject)((SafetyNVLReceiverEditor)editorView).GetObjectToRead().Object;
							if (receiverObject != null)
							{
								//Preload all not outcommented entries
								List<ISafetyNVLReceiverTableEntry> tableEntriesLatest = new List<ISafetyNVLReceiverTableEntry>();
                                //Load name and comment of all entries in a dictionary for lookup by remote name
                                Dictionary<string, Tuple<string, string>> dict = new Dictionary<string, Tuple<string, string>>();
                                // Maps each existing receiver entry's RemoteName to its local name
                                // and comment; RemoteName is the sender variable name the entry
                                // was built from. If two entries share a remote name, the later
                                // one wins because the indexer overwrites.
                                foreach (SafetyNVLReceiverTableEntry tableEntry in receiverObject.Interface.TableEntries)
                                {
                                    dict[tableEntry.RemoteName] = new Tuple<string, string>(tableEntry.Name, tableEntry.Comment);
                                }

								foreach (ISafetyDeclarationTableEntry senderEntry in senderObject.Interface.TableEntries)
								{
                                    // Outcommented sender entries are skipped, so they disappear
                                    // from the rebuilt receiver table.
                                    if (!((ISafetyTableEntry)senderEntry).OutCommented)
                                    {
                                        bool bMakeUnique = false;
                                        string localName = "";
                                        Tuple<string, string> receiverInfo = null;
                                        // Example: a receiver entry with remote 'A' and local
                                        // 'rxA' keeps 'rxA' as is. A receiver entry with remote
                                        // 'A' and local 'A', or no receiver entry for 'A' at all,
                                        // sends 'A' through GetUniqueVarName against the receiver
                                        // object.
                                        if (dict.TryGetValue(senderEntry.Name, out receiverInfo))
                                        {
                                            localName = receiverInfo.Item1;
                                            if (localName == senderEntry.Name)
                                                bMakeUnique = true;
                                        }
                                        else
                                        {
                                            bMakeUnique = true;
                                            localName = senderEntry.Name;
                                        }

                                        // The existing receiver comment is kept. An empty one, or
                                        // the lack of a matching receiver entry, takes the
                                        // sender's comment instead.
                                        string comment = receiverInfo != null ? receiverInfo.Item2 : senderEntry.Comment;
                                        if (comment == string.Empty)
                                            comment = senderEntry.Comment;

                                        if (bMakeUnique)
                                            localName = SafetyNVLHelper.GetUniqueVarName(localName, receiverObject);

                                        // Scope, type and initial value always come from the
                                        // sender entry. RemoteName is set to the sender's name,
                                        // which is the key the dictionary above matches on. The
                                        // outcommented flag passed here is always false, because
                                        // outcommented entries were skipped.
                                        SafetyNVLReceiverTableEntry updatedEntry = new SafetyNVLReceiverTableEntry(
                                            senderEntry.Scope,
                                            localName,
                                            senderEntry.Type,
                                            senderEntry.InitialValue,
                                            comment,
                                            senderEntry.Name,
                                            ((ISafetyTableEntry)senderEntry).OutCommented);
                                        // The index is the entry's position in the rebuilt list,
                                        // counting only kept entries. For example, sender entries
                                        // A, B (outcommented) and C get indices 0 and 1.
                                        updatedEntry.SetName(tableEntriesLatest.Count, localName);
                                        tableEntriesLatest.Add(updatedEntry);
                                    }
								}
									

                                // Argument order: the receiver's FSoEAddress, then the sender's
                                // FSoEAddress, then the receiver's stored SenderObjectVersion,
                                // then the sender's current ObjectVersion, and finally the
                                // complete rebuilt entry list.
                                receiverEditor.UpdateNVLsByEditor(receiverObject.FSoEAddress, senderObject.FSoEAddress, receiverObject.SenderObjectVersion, senderObject.ObjectVersion, tableEntriesLatest);
						
								
							}
						}
					}
			
                }
			}		
		}

		#region IHasAssociatedOnlineHelpTopic Members
        
        public string GetOnlineHelpKeyword()
        {
            string strRet = null;
            return strRet;
        }

        public string GetOnlineHelpUrl()
        {
            string strRet = OnlineHelpTopics.CMD_REFRESH_SENDER_INFO;
            return strRet;
        }
		#endregion

		#region private
		/// <summary>
		/// Starts false and is not assigned anywhere else in this class, since IsVisible returns
		/// without touching it.
		/// </summary>
		private bool _bCalledFromContextmenue = false;
        private static readonly string[] BATCH_COMMAND = { "safety", "refreshsnvlsenderinformation" };
		#endregion

		#endregion
	}
	#endregion
}
