//---------------------------------------------------------------------------

/// <summary>
/// FileSystemObject-model operating on the runtime file system.
/// The entries of the current folder are the first-level nodes.
/// </summary>


using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{

	public class RuntimeRFSModel : AbstractTreeTableModel
	{

		#region Member

		// members

		private ArrayList _dtnodes;
		/// <summary>
		/// This list and _dtnodes collect file and directory nodes separately while a listing is
		/// parsed, so all directories can be added to the view before any file.
		/// </summary>
		private ArrayList _ftnodes;
		/// <summary>
		/// Level-up node of the latest listing. It is added only when the runtime reports ".." away
		/// from the root path.
		/// </summary>
		private DirectoryLevelUpRTNode _dln;
		private IDirInfo[] _dirInfo;
		/// <summary>
		/// Current runtime path, kept with forward slashes by Destination and LevelUpDestination.
		/// An empty string is treated as the top level, where no level-up row is shown.
		/// </summary>
		private string _stPath;
		/// <summary>
		/// Device used by the rename methods. It is set by GetDirectoryEntriesSync or RefillSync,
		/// so one of these must run before a rename.
		/// </summary>
		private IOnlineDevice3 _online;

		/// <summary>
		/// directory flag in <see cref="IDirInfo.Flag"/>
		/// </summary>
		public const int DIRFLAG_DIR = 2;

		/// <summary>
		/// file flag in <see cref="IDirInfo.Flag"/>
		/// </summary>
		public const int DIRFLAG_FILE = 0;

		private Boolean _bWasConnected;

		private TreeTableView _view;
		/// <summary>
		/// Set after the first failed listing, so that GetDirectoryEntriesCB retries once at the
		/// root and reports the second failure instead of retrying again.
		/// </summary>
		bool _bErrorRetry;

		/// <summary>
		/// maximum interval in 100ns
		/// </summary>
		internal const long MAX_INTERVAL = 300000000L;	// -> 30s

		/// <summary>
		/// Set by GetDirectoryEntriesSync and the rename methods; cleared in their finally or catch
		/// blocks and in the callbacks.
		/// </summary>
		private bool _bIsInOnlineOperation;
		private FileInfoColumn _sortColumn;
		private SortOrder _sortOrder;

		#endregion

		//--------------------------------------------------------------------------

		public RuntimeRFSModel(TreeTableView view)
		{
			String stName = PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.FileName;
			String stSize = PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.Size;
			String stModified = PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.Modified;
			// Uses the same three columns as the host model, in the order the COLIDX constants
			// expect.
			UnderlyingModel.AddColumn(stName, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, true);
			UnderlyingModel.AddColumn(stSize, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(stModified, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

			_dtnodes = new ArrayList();
			_ftnodes = new ArrayList();
			_stPath = "";
			// The view is kept so that a fresh listing can select its first row, and so that
			// rename errors are shown only while the view has an active control.
			_view = view;
		} //RuntimeRFSModel

		//--------------------------------------------------------------------------

		/// <summary>
		/// True if currently in Download/upload process, else false.
		/// </summary>
		public bool IsInOnlineOperation
		{
			get => _bIsInOnlineOperation;
		} //IsInOnlineOperation

		/// <summary>
		/// Clears the RuntimeFileSystem-View, refills with RefreshNode.
		/// </summary>
		public void Reset()
		{
			// The node lists are cleared as well, so no stale nodes carry over into the next
			// listing.
			_dtnodes.Clear();
			_ftnodes.Clear();
			UnderlyingModel.ClearRootNodes();
			UnderlyingModel.AddRootNode(new RefreshNodeRT());
		} //Reset

		/// <summary>
		/// The current path of the RuntimeFileSystem-View.
		/// </summary>
		public string CurrentPath
		{
			get => _stPath;
		} //CurrentPath

		/// <summary>
		/// Sets the current destination to <paramref name="destination"/>.
		/// </summary>
		/// <param name="destination"></param>
		public void DropDownDestination(string destination)
		{
			// Stored as given, without the slash normalization that Destination applies.
			_stPath = destination;
		} //DropDownDestination

		/// <summary>
		/// Sets the current path to <paramref name="destination"/> which could be
		/// a subdir of the current path, "..", or empty.
		/// </summary>
		/// <param name="destination"></param>
		public void Destination(string destination)
		{
			if (destination == null)
			{
				throw new ArgumentNullException(); ;
			}

			// ".." is handled by LevelUpDestination and an empty string jumps to the root.
			// Anything else is appended, so a/ plus b gives a/b.
			if (destination == "..")
			{
				LevelUpDestination();
			}
			else
			{
				if (destination == "")
				{
					_stPath = "";
				}
				else
				{
					_stPath = Path.Combine(_stPath, destination);
				}
			}
			// Normalizes every result to forward slashes, since Path.Combine on Windows inserts a
			// backslash: a plus b yields a\b, which is stored as a/b.
			_stPath = _stPath.Replace('\\', '/');
		} //Destination

		/// <summary>
		/// Sets the current destination to parent.
		/// </summary>
		public void LevelUpDestination()
		{
			// The trailing slash is dropped before searching so that a/b/ climbs to a/ rather than
			// staying a/b/. Likewise a/b/c gives a/b/, and a single segment such as a gives the
			// root "".
			string path = _stPath.Replace('\\', '/');
			if (path.EndsWith("/"))
				path = path.Substring(0, path.Length - 1);
			int i = path.LastIndexOf('/');
			if (i < 0)
				path = "";
			else
				path = path.Substring(0, i + 1);
			_stPath = path;
		} //LevelUpDestination

		#region Download/Upload

		/// <summary>
		/// Reads a directory listing and returns it to the caller instead of filling the view. It
		/// connects, starts the asynchronous read and, unless the read finishes at once, pumps
		/// messages until the callback sets state.Infos, the progress callback aborts, or
		/// MAX_INTERVAL passes (300,000,000 ticks of 100 ns, which is 30 s). state.Infos is then
		/// returned as it stands, so the result is null if the wait ended first. A user
		/// cancellation sets bAbortedByUser, and any failure resets the view and returns null.
		/// </summary>
		internal IDirInfo[] GetDirectoryEntriesSync(IProgressCallback cb, IOnlineDevice3 online, string stPath, out bool bAbortedByUser)
		{
			bAbortedByUser = false;

			try
			{
				_online = online;
				if (stPath.Length >= 0)
				{
					DirServiceStateInformation state = new DirServiceStateInformation(this._online.CreateDirFunctionService());

					if (cb != null && !online.IsConnected )
                        cb.NextTask(Strings.TryToConnect, -1, string.Empty);

					// The matching SharedDisconnect happens in the callback when the read
					// completes, or in the catch below if starting the read throws.
					this._online.SharedConnect(state);
                    try
					{
						_bIsInOnlineOperation = true;

                        if (cb != null)
                            cb.NextTask(Strings.ReadingFileInfo, -1, string.Empty);

                        IAsyncResult iar = state.DirService.BeginGetDirectoryInfos(new AsyncCallback(GetDirectoryEntriesCallbackSync), state, stPath, _bWasConnected);
						if (iar.CompletedSynchronously)
							GetDirectoryEntriesCallbackSync(iar);
						else
						{
							long ticks = DateTime.Now.Ticks;
							while (state.Infos == null)
							{
                                if (cb != null && cb.Aborting)
                                    break;
                                // DoEvents keeps the window processing messages during the busy
                                // wait.
                                Application.DoEvents();
								if (DateTime.Now.Ticks - ticks > MAX_INTERVAL)
									break;
							}
						}
						return state.Infos;
					}
					catch
					{
                        this._online.SharedDisconnect(state);
						throw;
					}
					finally
					{
						// Cleared on every exit path, including the timeout and abort breaks.
						_bIsInOnlineOperation = false;
					}
				}
			} //try
			catch (Exception e)
			{
				if (e is CancelledByUserException)
					bAbortedByUser = true;
				else
					((IMessageServiceWithKeys)APEnvironment.MessageService).Error(e.Message, "Error_ReadingDirsRtFailed");
				// Reached for cancellation as well as for errors, so the view falls back to the
				// refresh node in both cases.
				Reset();
			}
			return null;
		}

		/// <summary>
		/// Reads the directory content synchronously.
		/// </summary>
		/// <param name="asyncResult"></param>
		public void GetDirectoryEntriesCallbackSync(IAsyncResult asyncResult)
		{
			DirServiceStateInformation state = asyncResult.AsyncState as DirServiceStateInformation;
			// On failure a non-null empty array is set, so the waiting loop ends even when
			// EndGetDirectoryInfo throws.
			try
			{
				state.Infos = state.DirService.EndGetDirectoryInfo(asyncResult);
			}
			catch (Exception e)
			{
				state.Infos = new IDirInfo[0];
				((IMessageServiceWithKeys)APEnvironment.MessageService).Error(e.Message, "Error_GettingDirsCallbackFailed");
			}
			finally
			{
				// Releases the connection taken in GetDirectoryEntriesSync, whether or not the
				// read succeeded.
				_online.SharedDisconnect(state);
			}
		}

		/// <summary>
		/// Refills the directory content of the current directory synchronously.
		/// </summary>
		/// <param name="online">Device</param>
		/// <param name="strPath">Path</param>
		public void RefillSync(IOnlineDevice3 online, string strPath)
		{
			// The path is stored before the read so that GetDirectoryEntriesCB can decide from it
			// whether to show a level-up row. The listing is delivered to GetDirectoryEntriesCB,
			// which rebuilds the rows, and this method busy-waits up to MAX_INTERVAL for it. That
			// callback sets state.Infos in its finally block, which ends the loop.
			_online = online;
			_stPath = strPath;

			if (_stPath.Length >= 0)
			{
				DirServiceStateInformation state = new DirServiceStateInformation(this._online.CreateDirFunctionService());
				try
				{
					this._online.SharedConnect(state);
					try
					{
						IAsyncResult iar = state.DirService.BeginGetDirectoryInfos(new AsyncCallback(GetDirectoryEntriesCB), state, strPath, _bWasConnected);
						if (iar.CompletedSynchronously)
							GetDirectoryEntriesCB(iar);
						else
						{
							long ticks = DateTime.Now.Ticks;
							while (state.Infos == null)
							{
								Application.DoEvents();
								if (DateTime.Now.Ticks - ticks > MAX_INTERVAL)
									break;
							}
						}
					}
					catch
					{
                        this._online.SharedDisconnect(state);
						throw;
					}
				}
				catch (Exception e)
				{
					((IMessageServiceWithKeys)APEnvironment.MessageService).Error(e.Message, "Error_RefillingRtSyncFailed");
				}
			}
		}

		/// <summary>
		/// Refills the directory content of the current directory.
		/// </summary>
		/// <param name="asyncResult"></param>
		public void GetDirectoryEntriesCB(IAsyncResult asyncResult)
		{
			// The rows are cleared before the result is read, so a failed read leaves the view
			// empty unless the retry at the root fills it.
			UnderlyingModel.ClearRootNodes();
			_dtnodes.Clear();
			_ftnodes.Clear();

			DirServiceStateInformation state = asyncResult.AsyncState as DirServiceStateInformation;

			try
			{
				_dirInfo = state.DirService.EndGetDirectoryInfo(asyncResult);

				if (_dirInfo != null)
				{
					for (int i = 0; i < _dirInfo.Length; i++)
					{
						// Order matters here. "." is skipped first, then flag 0 makes a file node,
						// then ".." away from the root becomes the level-up row, then any entry
						// with flag 2 other than ".." becomes a directory node. Anything else is
						// dropped.
						if (_dirInfo[i].Name == ".") //we don't need this entry.
						{
							continue;
						}
						if (_dirInfo[i].Flag == DIRFLAG_FILE)
						{
							FileNodeRT fn = new FileNodeRT(_dirInfo[i].Name, this, true);
							fn.EntryInfo = _dirInfo[i];
							_ftnodes.Add(fn);
						}
						else if (_dirInfo[i].Name == ".." && _stPath != "")
						{ // Special case - directory .. becomes the level-up node
							_dln = new DirectoryLevelUpRTNode(_dirInfo[i].Name);
							_dln.EntryInfo = _dirInfo[i];
							UnderlyingModel.AddRootNode(_dln);
						}
						else if (_dirInfo[i].Flag == DIRFLAG_DIR && _dirInfo[i].Name != "..")
						{
							AdditionalDirInfo additionalDirInfoFlags = 0;
							if (_dirInfo[i] is IDirInfo2)
								additionalDirInfoFlags = ((IDirInfo2)_dirInfo[i]).AdditionalDirInfoFlags;
							DirectoryNodeRT dn = null;
							// The node type comes from the extra flags. Accessible and implicit
							// gives DirectoryImplicitNodeRT, and accessible alone gives
							// DirectoryPlaceHolderNodeRT. An entry without the accessible bit, or
							// one that is not an IDirInfo2 and so has flags 0, gives a plain
							// DirectoryNodeRT.
							if ((additionalDirInfoFlags & AdditionalDirInfo.AdditionalDirInfoIsAccessible) > 0)
							{
								if ((additionalDirInfoFlags & AdditionalDirInfo.AdditionalDirInfoIsImplicit) > 0)
								{
									dn = new DirectoryImplicitNodeRT(_dirInfo[i].Name, this);
								}
								else
								{ 
									dn = new DirectoryPlaceHolderNodeRT(_dirInfo[i].Name, this);
								}
							}
							else
							{
								dn = new DirectoryNodeRT(_dirInfo[i].Name, this);
							}
							dn.EntryInfo = _dirInfo[i];
							_dtnodes.Add(dn);
						}
					} //for
				} //if

				// Directories are added after any level-up row and before all files, so even the
				// unsorted view puts directories first.
				for(int i=0; i<_dtnodes.Count; i++)
				{
					UnderlyingModel.AddRootNode((DirectoryNodeRT)_dtnodes[i]);
				}

				for(int i=0; i<_ftnodes.Count; i++)
				{
					UnderlyingModel.AddRootNode((FileNodeRT)_ftnodes[i]);
				}

				// Selects the first row, which is the level-up row whenever one was added, so
				// keyboard focus has a starting point after each refresh.
				if(_view.Nodes.Count > 0)
				{
					_view.Nodes[0].Selected = true;
					_view.Nodes[0].Focus(0);
				}
				_bErrorRetry = false;
			}
			catch (Exception e)
			{
				// On the first failure the listing is retried once at the root, and RefillSync
				// also sets the current path to "". A second consecutive failure is reported and
				// the flag is reset.
				if (_bErrorRetry == false)
				{
					_bErrorRetry = true;
					RefillSync(_online, "");
				}
				else
				{
					_bErrorRetry = false;
					((IMessageServiceWithKeys)APEnvironment.MessageService).Error(e.Message, "Error_GettingDirsCallbackFailed");
				}
			}
			finally
			{
				// Disconnect errors are ignored so that the lines below still run.
				try { _online.SharedDisconnect(state); }
				catch { }

				_bIsInOnlineOperation = false;
				// A non-null Infos ends the waiting loop in RefillSync. It is set last so that all
				// cleanup is done before that wait returns.
				state.Infos = new IDirInfo[0];
			}
		}

		//---------------------------------------------

		/// <summary>
		/// Renames a directory on the runtime-side synchronously.
		/// </summary>
		/// <param name="stNameOld"></param>
		/// <param name="stNameNew"></param>
		public void RaiseValueChangedDirSync(string stNameOld, string stNameNew)
		{
			// Renames a runtime directory using the device from the last listing; BeginRenameDir
			// receives the new name first, then the old one. The wait ends when CBRenameDir sets
			// state.Infos or after MAX_INTERVAL. Errors raised before then disconnect and are
			// reported.
			DirServiceStateInformation state = new DirServiceStateInformation(this._online.CreateDirFunctionService());
			try
			{
				this._online.SharedConnect(state);

				_bIsInOnlineOperation = true;
				IDirectoryFunctionService2 dfs2 = state.DirService as IDirectoryFunctionService2;

				// Only services that implement IDirectoryFunctionService2 can rename. Any other
				// service fails with a NotSupportedException, which is reported below.
				if (dfs2 == null)
				{
					throw new NotSupportedException(Strings.ErrRenameNotSupport);
				}

				IAsyncResult iar = dfs2.BeginRenameDir(new AsyncCallback(CBRenameDir), state, stNameNew, stNameOld);
				if (iar.CompletedSynchronously)
					CBRenameDir(iar);
				else
				{
                    long ticks = DateTime.Now.Ticks;
					while (state.Infos == null)
					{
						Application.DoEvents();
						if (DateTime.Now.Ticks - ticks > MAX_INTERVAL)
							break;
					}
				}
			}
			catch (Exception e)
			{
				try
				{
					this._online.SharedDisconnect(state);
				}
				catch
				{ }
				_bIsInOnlineOperation = false;
				((IMessageServiceWithKeys)APEnvironment.MessageService).Error(e.Message, "Error_RenamingDirsCallbackFailed");
			}
		}

		/// <summary>
		/// Finishes renaming a directory on the runtime-side.
		/// </summary>
		/// <param name="asRes">The result of the asynchronous rename.</param>
		public void CBRenameDir(IAsyncResult asRes)
		{
			DirServiceStateInformation state = asRes.AsyncState as DirServiceStateInformation;
			IDirectoryFunctionService2 dfs2 = state.DirService as IDirectoryFunctionService2;
			try
			{
				dfs2.EndRenameDir(asRes);
			}
			catch (Exception e)
			{
				// Errors are shown only while the view has an active control, and never for
				// OperationCanceledByUserNotificationFromPlc.
				if (_view != null  && _view.ActiveControl != null)
				{
					if (!(e is OperationCanceledByUserNotificationFromPlc))
					{
						((IMessageServiceWithKeys)APEnvironment.MessageService).Error(e.Message, "Error_RenamingDirsCallbackFailed");
					}
				}
			}
			finally
			{
				// The listing is refreshed while this rename's connection is still held, and only
				// if the device is still connected. RefillSync opens its own connection.
				if (_online.IsConnected)
				{
					RefillSync(_online, _stPath);
				}
				try
				{
					this._online.SharedDisconnect(state);
				}
				catch
				{ }

				_bIsInOnlineOperation = false;
				// Ends the wait loop in RaiseValueChangedDirSync.
				state.Infos = new IDirInfo[0];
			}
		}

		/// <summary>
		/// Renames a file on the runtime-side synchronously.
		/// </summary>
		/// <param name="stNameOld"></param>
		/// <param name="stNameNew"></param>
		public void RaiseValueChangedFileSync(string stNameOld, string stNameNew)
		{
			// File renames pass the service itself as the async state and to SharedConnect and
			// SharedDisconnect, so there is no state object. The wait therefore polls
			// iar.IsCompleted instead of state.Infos.
			IDirectoryFunctionService2 dfs2 = null;
			try
			{
				dfs2 = this._online.CreateDirFunctionService() as IDirectoryFunctionService2;
				if (dfs2 == null)
				{
					throw new NotSupportedException(Strings.ErrRenameNotSupport);
				}

				this._online.SharedConnect(dfs2);
				_bIsInOnlineOperation = true;

				IAsyncResult iar = dfs2.BeginRenameFile(new AsyncCallback(CBRenameFile), dfs2, stNameNew, stNameOld);
				if (iar.CompletedSynchronously)
					CBRenameFile(iar);
				else
				{
					long ticks = DateTime.Now.Ticks;
					while (!iar.IsCompleted)
					{
						Application.DoEvents();
						if (DateTime.Now.Ticks - ticks > MAX_INTERVAL)
							break;
					}
				}
			}
			catch (Exception e)
			{
				try
				{
					this._online.SharedDisconnect(dfs2);
				}
				catch
				{ }

				_bIsInOnlineOperation = false;
				((IMessageServiceWithKeys)APEnvironment.MessageService).Error(e.Message, "Error_RenamingFileCallback");
			}
		}

		/// <summary>
		/// Finishes renaming a file on the runtime-side.
		/// </summary>
		/// <param name="asRes">The result of the asynchronous rename.</param>
		public void CBRenameFile(IAsyncResult asRes)
		{
			// AsyncState is the service passed to BeginRenameFile, which is also the object handed
			// to SharedDisconnect below.
			IDirectoryFunctionService2 dfs2 = asRes.AsyncState as IDirectoryFunctionService2;

			try
			{
				dfs2.EndRenameFile(asRes);
			}
			catch (Exception e)
			{
				if (_view != null  && _view.ActiveControl != null)
				{
					if (!(e is OperationCanceledByUserNotificationFromPlc))
					{
						((IMessageServiceWithKeys)APEnvironment.MessageService).Error(e.Message, "Error_RenamingFileCallback");
					}
				}
			}
			finally
			{
				// Uses the same refresh-then-disconnect order as CBRenameDir.
				if (_online.IsConnected)
				{
					RefillSync(_online, _stPath);
				}
				try
				{
					this._online.SharedDisconnect(dfs2);
				}
				catch
				{ }
				_bIsInOnlineOperation = false;
			}
		}

		#endregion

		/// <summary>
		/// Compare two paths, considering the different slash-sign
		/// </summary>
		private static bool PathEquals(string stPath1, string stPath2)
		{
			Debug.Assert(stPath1 != null);
			Debug.Assert(stPath2 != null);
			// After the replacement, a/b and a\b compare equal, while the == comparison stays
			// ordinal and case-sensitive.
			stPath1 = stPath1.Replace('/', '\\');
			stPath2 = stPath2.Replace('/', '\\');
			return stPath1 == stPath2;
		}

		/// <summary>
		/// Sorts the given colum in the given order.
		/// </summary>
		/// <param name="column">the column</param>
		/// <param name="order">the sort order</param>
		internal void Sort(FileInfoColumn column, SortOrder order)
		{
			// Stored so that SortOrder can report the last requested direction.
			_sortColumn = column;
			_sortOrder = order;
			DoSort();
		}

		/// <summary>
		/// The current sort order.
		/// </summary>
		internal SortOrder SortOrder
		{
			get => _sortOrder;
		}
		private void DoSort()
		{
			// Sorts all nodes currently representing the first level.			
			UnderlyingModel.Sort(null, false, new AbstractRTFSNodeTableEntryComparer(_sortColumn, _sortOrder));
		}
	} //RuntimeRFSModel

	//---------------------------------------------------------------------------

	/// <summary>
	/// Helper class which compares to <see cref="AbstractRTFSNode"/>s and takes into accont
	/// the <see cref="FileInfoColumn"/>s and
	/// the <see cref="SortOrder"/>s.
	/// </summary>
	public class AbstractRTFSNodeTableEntryComparer : IComparer, IComparer<AbstractRTFSNode>
	{

		//---------------------------------------------------------------------------

		// members

		private FileInfoColumn _sortColumn;
		private SortOrder _sortOrder;

		//---------------------------------------------------------------------------

		public AbstractRTFSNodeTableEntryComparer(FileInfoColumn sortColumn, SortOrder sortOrder)
		{
			this._sortColumn = sortColumn;
			this._sortOrder = sortOrder;
		}

		//---------------------------------------------------------------------------

		public int Compare(object x, object y)
		{
			// Both arguments must be AbstractRTFSNode instances, or the cast throws.
			AbstractRTFSNode fx = (AbstractRTFSNode)x;
			AbstractRTFSNode fy = (AbstractRTFSNode)y;
			return Compare(fx, fy);
		}

		///<inheritdoc/>
		public int Compare(AbstractRTFSNode x, AbstractRTFSNode y)
		{
			// Mirrors the host comparer without the drive handling. The level-up checks return
			// before the descending flip, so that row stays on top in both directions, while every
			// other result is negated for descending order, which then puts files ahead of
			// directories.
			int result = 0;

				// DotDot should always be on top.
				if (x is DirectoryLevelUpRTNode)
					return -1;
				if (y is DirectoryLevelUpRTNode)
					return 1;
				// x is directory && y is file
				if (x is DirectoryNodeRT && y is FileNodeRT)
					result = -1;
				// x is file && y is directory
				else if (x is FileNodeRT && y is DirectoryNodeRT)
					result = 1;
				// both nodes are directories
				else if (x is DirectoryNodeRT && y is DirectoryNodeRT)
					result = ((DirectoryNodeRT)x).CompareTo((DirectoryNodeRT)y, _sortColumn, true);
				// both nodes are files
				else if (x is FileNodeRT && y is FileNodeRT)
					result = ((FileNodeRT)x).CompareTo((FileNodeRT)y, _sortColumn, true);

			// if the order should be descending then, reverse the result
			if (_sortOrder == SortOrder.Descending)
			{
				result = -result;
			}

			return result;
		} //Compare
	}

	//---------------------------------------------------------------------------

	internal class DirectoryLevelUpRTNode : AbstractRTFSNode
	{

		#region Member

		/// <summary>
		/// Loads the same level-up icon resource as the host model, using the host type for the
		/// resource lookup. It is loaded once for the type.
		/// </summary>
		private static readonly Image IMAGE_LEVELUP = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(DirectoryLevelUpNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.LevelUpSmall.ico").Handle);

		#endregion

		//--------------------------------------------------------------------------

		public DirectoryLevelUpRTNode(string destination) : base(destination)
		{ }

		public override object GetValue(Int32 nColumnIndex)
		{
			Object result = String.Empty;

			switch (nColumnIndex)
			{
				case COLIDX_NAME:
					// Shows ".." whatever entry name was passed to the constructor.
					result = new IconLabelTreeTableViewCellData(IMAGE_LEVELUP, "..");
					break;
				case COLIDX_SIZE:
				case COLIDX_CHANGEDATE:
					result = String.Empty;
					break;
			}
			return result;
		}

		public override bool IsEditable(Int32 nColumnIndex)
		{
			return false;
		}

		public override void SetValue(Int32 nColumnIndex, object value)
		{
			// IsEditable returns false for every column, so editing is never offered and any call
			// here is rejected.
			throw new ArgumentException();
		}
	}
} //namespace
