/*
 * Builds a user-facing summary of an installation run and writes it to a given file on request. It
 * subscribes to the context's item-info and item-exception events, plus the handled-item-exception
 * event when the context also implements IPackageInstallationContext7. Each handler appends a
 * localized line to one shared LStringBuilder. Info messages are recognized by their exact text,
 * turned into an installation state, and phrased by item kind with the repository name or target
 * path. GetLogFile writes the collected text and returns the file path or an empty string, and
 * Dispose detaches the same handlers.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class UserLogger : IDisposable
	{
		#region Fields

		private IPackageInstallationContext _context;
		private LStringBuilder _stringBuilder;
		/// <summary>
		/// This is the target path for GetLogFile. It is stored without checks and is used only
		/// when the log is written.
		/// </summary>
		private string _stTempFile;

		#endregion

		#region Construction/Destruction

		public UserLogger(IPackageInstallationContext context, string stTempFile)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			_context = context;
			_stTempFile = stTempFile;

			_stringBuilder = new LStringBuilder();

			AttachToEvents();
		}

		#endregion

		#region Methods

		/// <summary>
		/// The buffer is written to the file on every call, even when nothing was collected. The
		/// method returns an empty string if writing throws or if the buffer is empty, and
		/// otherwise returns the path, so callers can treat an empty result as no log.
		/// </summary>
		public string GetLogFile()
		{
			try
			{
				CreateLogfile();
			}
			catch (Exception)
			{
				return string.Empty;
			}

			if (_stringBuilder.Length <= 0)
				return string.Empty;
			return _stTempFile;
		}

		private void OnLogItemInfo(object sender, LogItemInfoEventArgs e)
		{
			// Info messages that do not match one of the three exact patterns in GetState yield
			// None.
			InstallationState state = GetState(e.Pattern);
			// Processing goes on when the item is file- or path-based and the state is known, or
			// whenever the item implements IItemShouldBeExecutedUnconditionally. In that second
			// case the state may be None, and the text helpers then return an empty string, so
			// AppendLine adds a blank line.
			if (!(e.Item is IFileBasedItem || e.Item is IPathBasedItem) || state == InstallationState.None)
			{
				if (!(e.Item is IItemShouldBeExecutedUnconditionally))
					return;
			}

			switch (e.Item.Kind)
			{
				case ItemKind.DeviceDescription:
				case ItemKind.VendorDescription:
					// Device and vendor descriptions are reported against the system device
					// repository that Common picks from all configured sources.
					IRepositorySource source = Common.GetSystemDeviceRepository(((IDeviceRepository)APEnvironment.DeviceRepository).Sources);
					_stringBuilder.AppendLine(GetRepositoryInstallationText(state, source, e.Item));
					break;
				case ItemKind.Library:
					// Libraries are always reported against the repository at index 0 of the
					// managed library manager.
					IManagedLibraryRepository repository = ((IManagedLibraryManager)APEnvironment.ManagedLibraryMgr).GetRepository(0);
					_stringBuilder.AppendLine(GetRepositoryInstallationText(state, repository.Name, e.Item));
					break;
				case ItemKind.File:
					// A File item that does not implement IFileItem5 produces no line at all.
					if (e.Item is IFileItem5)
					{
						_stringBuilder.AppendLine(GetFileInstallationText(state, ((IFileItem5)e.Item).GetTargetPath(_context), e.Item));
					}
					break;
				case ItemKind.Folder:
					if (e.Item is IFolderItem)
					{
						_stringBuilder.AppendLine(GetFileInstallationText(state, ((IFolderItem)e.Item).GetTargetDirectory(_context, true), e.Item));
					}
					break;
				case ItemKind.OnlineHelpMergeItem:
					if (e.Item is OnlineHelpMergeItem)
					{
						_stringBuilder.AppendLine(GetFileInstallationText(state, ((OnlineHelpMergeItem)e.Item).GetTargetPath(_context), e.Item));
					}
					break;
				case ItemKind.OnlineHelpFileItem:
					if (e.Item is OnlineHelpFileItem)
					{
						_stringBuilder.AppendLine(GetFileInstallationText(state, ((OnlineHelpFileItem)e.Item).GetTargetPath(), e.Item));
					}
					break;
				case ItemKind.OnlineHelpStructureItem:
					if (e.Item is OnlineHelpStructureItem)
					{
						_stringBuilder.AppendLine(GetFileInstallationText(state, ((OnlineHelpStructureItem)e.Item).GetTargetPath(_context), e.Item));
					}
					break;
				case ItemKind.ExternalCall:
					// An external call is logged only when the unconditional item reports its
					// target as created, and every other message for it is ignored.
					if (((e.Item is IItemShouldBeExecutedUnconditionally) && (e.Pattern == "==> Target item has been created.")))
					{
						_stringBuilder.AppendLine(GetExternalCallExecutionText((IExternalCallItem)e.Item));
					}
					break;
				case ItemKind.ExtensionItem:
					{
						// Select is evaluated lazily, so the factories are asked in order only
						// until one returns non-null text. If none does, nothing is appended.
						string s = APEnvironment.ExtensionItemFactories.Select(itemFactory => itemFactory.GetLogText(state, e.Item)).FirstOrDefault(text => text != null);
						if (s != null)
						{
							_stringBuilder.AppendLine(s);
						}
					}
					break;
			}
		}

		private string GetExternalCallExecutionText(IExternalCallItem item)
		{
			return string.Format(Strings.UserLogExternalCallExecuted, item.GetKindText(), item.Installation.FileName);
		}

		/// <summary>
		/// Any state other than the three handled here, None included, gives an empty string.
		/// </summary>
		private string GetFileInstallationText(InstallationState state, string stFile, IItem item)
		{
			switch (state)
			{
				case InstallationState.Installed:
					return string.Format(Strings.UserLogSuccessfullyCopiedTo, item.GetKindText(), item.GetDataText(), stFile);
				case InstallationState.Identical:
					return string.Format(Strings.UserLogAlreadyExistingAt, item.GetKindText(), item.GetDataText(), stFile);
				case InstallationState.Overwritten:
					return string.Format(Strings.UserLogSuccessfullyOverwrittenAt, item.GetKindText(), item.GetDataText(), stFile);
			}

			return string.Empty;
		}

		private string GetRepositoryInstallationText(InstallationState state, IRepositorySource source, IItem item)
		{
			return GetRepositoryInstallationText(state, source.RepositoryName, item);
		}

		private string GetRepositoryInstallationText(InstallationState state, string stRepositoryName, IItem item)
		{
			switch (state)
			{
				case InstallationState.Installed:
					return string.Format(Strings.UserLogSuccessfullyInstalledInRepository, item.GetKindText(), item.GetDataText(), stRepositoryName);
				case InstallationState.Identical:
					return string.Format(Strings.UserLogAlreadyExistingInRepository, item.GetKindText(), item.GetDataText(), stRepositoryName);
				case InstallationState.Overwritten:
					return string.Format(Strings.UserLogSuccessfullyOverwrittenInRepository, item.GetKindText(), item.GetDataText(), stRepositoryName);
			}

			return string.Empty;
		}

		private string GetNativeInstallationText(InstallationState state, IItem item)
		{
			switch (state)
			{
				case InstallationState.Installed:
					return string.Format(Strings.UserLogSuccessfullyInstalled, item.GetKindText(), item.GetDataText());
				case InstallationState.Identical:
					return string.Format(Strings.UserLogItemAlreadyExisting, item.GetKindText(), item.GetDataText());
				case InstallationState.Overwritten:
					return string.Format(Strings.UserLogItemSuccessfullyOverwritten, item.GetKindText(), item.GetDataText());
			}

			return string.Empty;
		}

		/// <summary>
		/// The match is on the exact, case-sensitive message text. For example, "==&gt; Target item
		/// has been created." yields Installed, while any other wording, spacing or translated text
		/// yields None.
		/// </summary>
		private InstallationState GetState(string stPattern)
		{
			InstallationState state = InstallationState.None;
			switch (stPattern)
			{
				case "Source item is identical to target item.":
					state = InstallationState.Identical;
					break;
				case "==> Target item has been overwritten.":
					state = InstallationState.Overwritten;
					break;
				case "==> Target item has been created.":
					state = InstallationState.Installed;
					break;
			}

			return state;
		}

		private void OnLogItemException(object sender, LogItemExceptionEventArgs e)
		{
			// Exceptions for items that are neither file-based nor path-based are not written to
			// the user log.
			if ((e.Item is IFileBasedItem || e.Item is IPathBasedItem))
			{
				_stringBuilder.AppendLine(string.Format("{0}: {1}", e.Item.GetDataText(), e.Exception.Message));
			}
		}

		public void Dispose()
		{
			DetachFromEvents();
		}

		private void CreateLogfile()
		{
			// The full buffer is written in one call and is not cleared afterwards, so a repeated
			// call writes the same text plus anything added since.
			LongPathFile.WriteAllText(_stTempFile, _stringBuilder.ToString());
		}

		private void DetachFromEvents()
		{
			_context.LogItemException -= OnLogItemException;
			_context.LogItemInfo -= OnLogItemInfo;
			// The extra event exists only on IPackageInstallationContext7, so it is attached and
			// detached only when the context implements that interface.
			if (_context is IPackageInstallationContext7)
			{
				((IPackageInstallationContext7)_context).LogHandledItemException -= LogHandledItemException;
			}
		}

		private void AttachToEvents()
		{
			_context.LogItemException += OnLogItemException;
			_context.LogItemInfo += OnLogItemInfo;
			if (_context is IPackageInstallationContext7)
			{
				((IPackageInstallationContext7)_context).LogHandledItemException += LogHandledItemException;
			}
		}

		private void LogHandledItemException(object sender, LogHandledItemExceptionEventArgs e)
		{
			// Handled exceptions are logged for every item kind, unlike in OnLogItemException,
			// which filters by item type.
			this._stringBuilder.AppendLine(string.Format(Strings.UserLogHandledException, Strings.Exception, e.ItemName, e.Exception.Message));
		}

		#endregion
	}
}
