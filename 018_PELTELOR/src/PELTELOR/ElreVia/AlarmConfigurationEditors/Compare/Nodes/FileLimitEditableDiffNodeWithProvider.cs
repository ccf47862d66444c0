using System.Drawing;

using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
	/// <summary>
	/// Class for generic editable values, like strings or booleans that are related to a <see cref="IFileLimit"/> object.
	/// They will be displayed in their own node with used assigments that describe how a modification are done.
	/// Describes the node with the <see cref="IDiffGenericNodeWithProvider">provider</see> that describes their children.
	/// </summary>
	internal class FileLimitEditableDiffNodeWithProvider : EditableDiffNode, IDiffGenericNodeWithProvider
	{
		private IDiffGenericContentProviderBase _provider;

		/// <summary>
		/// Constructs an <see cref="FileLimitEditableDiffNodeWithProvider"/>.
		/// </summary>
		/// <param name="provider">The provider this node can be treated as.</param>
		/// <param name="value">The represented value.</param>
		/// <param name="eConfigurationEntry">The represented configuration entry.</param>
		internal FileLimitEditableDiffNodeWithProvider(IDiffGenericContentProviderBase provider, object value, ConfigurationEntry eConfigurationEntry)
			: base(value, eConfigurationEntry, (IAssignmentDescription)null)
		{
			_provider = provider;
		}

		/// <summary>
		/// Behaves like for <see cref="IDiffGenericNodeWithProvider"/>.
		/// </summary>
		public IDiffGenericContentProviderBase Provider
		{
			get { return _provider; }
		}

		public override void AssignValue(IObject modifiableObject, object value)
		{
			// Stays null for any entry other than the three file limit entries, which makes the
			// method do nothing for them.
			IFileLimit fileLimit = null;
			switch (_eConfigurationEntry)
			{
				case ConfigurationEntry.MaxRowCount:
				case ConfigurationEntry.MaxFileSize:
				case ConfigurationEntry.MaxFileSizeUnit:
					// The limit is looked up on the object being modified, not taken from this
					// node, so the write lands on the target side.
					fileLimit = GetFileLimitToModify(modifiableObject);
					break;
			}
			if (fileLimit != null)
			{
				switch (_eConfigurationEntry)
				{
					case ConfigurationEntry.MaxRowCount:
						// A limit of the wrong kind is skipped silently, e.g. a row count on a
						// limit that only knows sizes.
						if (fileLimit is ICountRecordsLimit)
						{
							((ICountRecordsLimit)fileLimit).CountRecords = (ulong)value;
						}
						break;
					case ConfigurationEntry.MaxFileSize:
						if (fileLimit is IStorageSizeLimit)
						{
							((IStorageSizeLimit)fileLimit).Size = (ulong)value;
						}
						break;
					// Size and unit are separate entries, so accepting only one of them leaves the
					// other unchanged on the target.
					case ConfigurationEntry.MaxFileSizeUnit:
						if (fileLimit is IStorageSizeLimit)
						{
							((IStorageSizeLimit)fileLimit).Unit = (StorageSizeUnit)value;
						}
						break;
					default:
						break;
				}
			}
		}

		private IFileLimit GetFileLimitToModify(IObject modifiableObject)
		{
			IFileLimit fileLimit = null;
			// Only a snippet provider whose parent is a file limit content provider can find the
			// limit; in every other case null comes back and no change is made.
			IDiffGenericSnippetProvider snippetProvider = _provider as IDiffGenericSnippetProvider;

			if (snippetProvider != null)
			{
				IFileLimitDiffGenericContentProvider parent = snippetProvider.Parent as IFileLimitDiffGenericContentProvider;

				if (parent != null)
				{
					fileLimit = parent.GetFileLimit(modifiableObject);
				}
			}

			return fileLimit;
		}
	}
}
