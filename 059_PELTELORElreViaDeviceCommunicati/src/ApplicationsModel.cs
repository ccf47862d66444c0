using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	// Model for the ApplicationsPage list.
	internal class ApplicationsModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationsModel"/> class.
		/// </summary>
		public ApplicationsModel()
		{
			// A single left-aligned column. Its TextBox editor is never used, because every node
			// reports column 0 as not editable.
			UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}
		
		/// <summary>
		/// Removes all applications from the list and adds a node suggesting refreshing
		/// the list.
		/// </summary>
		public void Reset()
		{
			UnderlyingModel.ClearRootNodes();
			UnderlyingModel.AddRootNode(new RefreshApplicationsNode());
		}

		/// <summary>
		/// Removes all applications from this list and rereads them from the PLC.
		/// </summary>
		/// <param name="deviceObject">The device.</param>
		public void Refresh(IDeviceObject deviceObject)
		{
			if (deviceObject == null)
				throw new ArgumentNullException("deviceObject");

			IOnlineDevice3 oDevice = null;
			// The session object identifies this shared connection, and the same instance must be
			// passed to SharedDisconnect. It is only set once a device was found, so the finally
			// block disconnects only after a connect was attempted.
			object session = null;
			try
			{
				UnderlyingModel.ClearRootNodes();
				
				oDevice = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid) as IOnlineDevice3;
				if (oDevice != null)
				{
					session = new object();
					oDevice.SharedConnect(session);
					
					string[] applications = oDevice.ReadApplicationList();
					if (applications != null)
					{
						foreach(string appName in applications)
						{
							UnderlyingModel.AddRootNode(new ApplicationNode(appName));
						}
					}
				}
			}
			catch(Exception e)
			{
				// The error is shown as a row. This makes the child count non-zero, so no
				// no-applications row is added.
				UnderlyingModel.AddRootNode(new ExceptionNode(e));
			}
			finally
			{
				if (session != null)
				{
					try
					{
						oDevice.SharedDisconnect(session);
					}
					catch {}
				}
			}
			
			// Also reached when no online device exists or the device returns a null list.
			if (UnderlyingModel.Sentinel.ChildCount == 0)
			{
				// No applications were found. Present suitable message.
				UnderlyingModel.AddRootNode(new NoApplicationsPresentNode());
			}
		}
		
		/// <summary>
		/// Removes the specified applications.
		/// </summary>
		/// <param name="deviceObject">The device.</param>
		/// <param name="applications">The names of the applications to remove.</param>
		/// <remarks>
		/// The device must be in the state DeviceState.Online.
		/// </remarks>
		public void RemoveApplications(IDeviceObject deviceObject, string[] applications)
		{
			if (deviceObject == null)
				throw new ArgumentNullException("deviceObject");

			if (applications == null)
				throw new ArgumentNullException("applications");

			// Disconnect is attempted only while the device reports itself connected. Its errors
			// are ignored.
			object session = new object();
			IOnlineDevice3 oDevice = null;
			
			try
			{
				oDevice = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid) as IOnlineDevice3;
				int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				if (oDevice == null)
				{
					// Returning here skips the Refresh below, so the list is left unchanged.
					return;
				}
				oDevice.SharedConnect(session);

				foreach (string appName in applications)
				{
					// A failing delete ends the loop: the remaining names are not deleted and one
					// error message is shown.
					oDevice.DeleteApplication(appName);

					try
					{
						// The project-side application name is the device name and the application
						// name joined by a dot, so device "PLC1" with "App" gives "PLC1.App".
						// Logout errors are swallowed so the remaining deletions still run.
						Guid guidHostApplication = APEnvironment.LanguageModelMgr.GetApplicationGuidByName(deviceObject.MetaObject.Name + "." + appName);
						if (guidHostApplication != Guid.Empty)
						{
							LogoutFromRemovedApplication(guidHostApplication, nProjectHandle);
						}
					}
					catch {}
				}
			}
			catch(Exception ex)
			{
				// some errors should no be shown to the user. This is the case when the 
				// remove app is refused by the user on login.
				if (!(ex is OperationCanceledByUserNotificationFromPlc))
				{
					((IMessageServiceWithKeys)APEnvironment.MessageService).Error(ex.Message, "Error_RemoveAppsFailed");
				}
			}
			finally
			{
				try
				{
					if (oDevice != null && oDevice.IsConnected)
					{
						oDevice.SharedDisconnect(session);
					}
				}
				catch {}
			}
			
			// Reread even after a failed removal, so the list shows what is left on the device.
			Refresh(deviceObject);
		}

		/// <summary>
		/// Logs out the application, then recurses into its sub-objects that are online
		/// applications. Sub-objects that are not online applications are not descended into.
		/// </summary>
		private void LogoutFromRemovedApplication(Guid guidApp, int nProjectHandle)
		{
			IOnlineApplication oa = APEnvironment.OnlineMgr.GetApplication(guidApp);
			if (oa != null)
			{
				if (oa.IsLoggedIn)
				{
					oa.Logout();
				}

				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidApp);
				foreach(Guid guid in mos.SubObjectGuids)
				{
					if (APEnvironment.OnlineMgr.GetApplication(guid)!=null)
					{
						LogoutFromRemovedApplication(guid, nProjectHandle);
					}
				}
			}
		}
	}

	// Abstract base class for nodes displaying messages.
	internal abstract class AbstractApplicationsModelNode : ITreeTableNode
	{
		/// <summary>
		/// Leaf, read-only, single-column node. Parent is null, so every node is a root row.
		/// </summary>
		private readonly string _stText;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="AbstractApplicationsModelNode"/> class.
		/// </summary>
		/// <param name="stText">The text displayed in the node in a suitable way. E.g.
		/// surrounded by <c>&lt;&gt;</c> signs..</param>
		protected AbstractApplicationsModelNode(string stText)
		{
			_stText = stText;
		}
		
		/// <see cref="ITreeTableNode.HasChildren" />
		public bool HasChildren
		{
			get { return false; }
		}
		
		/// <see cref="ITreeTableNode.ChildCount" />
		public int ChildCount
		{
			get { return 0; }
		}
		
		/// <see cref="ITreeTableNode.GetValue" />
		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex != 0)
				throw new ArgumentOutOfRangeException("nColumnIndex");
			
			return _stText;
		}
		
		/// <see cref="ITreeTableNode.SetValue" />
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		/// <see cref="ITreeTableNode.GetIndex" />
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <see cref="ITreeTableNode.SwapChildren" />
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException();
		}

		/// <see cref="ITreeTableNode.GetChild" />
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}
			
		/// <see cref="ITreeTableNode.IsEditable" />
		public bool IsEditable(int nColumnIndex)
		{
			if (nColumnIndex != 0)
				throw new ArgumentOutOfRangeException("nColumnIndex");
			
			return false;
		}

		/// <see cref="ITreeTableNode.Parent" />
		public ITreeTableNode Parent
		{
			get { return null; }
		}
	}

	// Model node for a single application.
	internal class ApplicationNode : AbstractApplicationsModelNode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationNode"/> class.
		/// </summary>
		/// <param name="stApplication">The name of the application.</param>
		public ApplicationNode(string stApplication) : base(stApplication)
		{
		}
	}

	// Model node displaying an exception.
	internal class ExceptionNode : AbstractApplicationsModelNode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ExceptionNode"/> class.
		/// </summary>
		/// <param name="exception">The exception to be displayed</param>
		public ExceptionNode(Exception exception) : 
			base("<" + exception.Message + ">")
		{
		}
	}
	
	// Model node displaying a message, that the target doesn't have any application loaded.
	internal class NoApplicationsPresentNode : AbstractApplicationsModelNode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NoApplicationsPresentNode"/> class.
		/// </summary>
		public NoApplicationsPresentNode() : 
			base(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoApplicationsPresent"))
		{
		}
	}

	// Model node displaying a message, suggesting that the user refresh the list.
	internal class RefreshApplicationsNode : AbstractApplicationsModelNode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RefreshApplicationsNode"/> class.
		/// </summary>
		public RefreshApplicationsNode() : 
			base(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ApplicationsRefreshListMessage"))
		{
		}
	}
}
