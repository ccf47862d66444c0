/*
 * Lists the information model repository sources in a tree table and lets the user add, edit,
 * reorder and remove them. RepositoryModel keeps one root RepositoryNode per entry of
 * APEnvironment.Repository.Sources, in the same order. Each change is applied to the source list
 * first and then mirrored on the tree, so node index and source index stay equal. RepositoryNode
 * shows a source's location and name as read-only cells, and the renderer draws internal sources
 * in italics. EditRepositoryLocationDialog validates a location and name, and the command opens a
 * RepositoryDialog, while APEnvironment resolves services lazily through DependencyBag.
 */
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ELREVIA.OpcUaInformationModelRepository
{
	/// <summary>
	/// Flat tree table model whose root nodes have to match the repository source list by position,
	/// because the move methods use one index for both lists.
	/// </summary>
	class RepositoryModel : AbstractTreeTableModel
	{
		/// <summary>
		/// These indexes must follow the order in which the constructor adds the columns, because
		/// RepositoryNode.GetValue switches on them.
		/// </summary>
		public const int COLIDX_LOCATION = 0;
		public const int COLIDX_NAME = 1;

		public RepositoryModel()
		{
			// The location column renderer gets true for path ellipses and the name column gets
			// false.
			UnderlyingModel.AddColumn(Resources.Strings.Column_Location, HorizontalAlignment.Left, new RepositoryTreeTableViewRenderer(this, true),
				TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Resources.Strings.Column_Name, HorizontalAlignment.Left, new RepositoryTreeTableViewRenderer(this, false),
				TextBoxTreeTableViewEditor.TextBox, false);
			// Runs after both columns exist, so the nodes it adds have columns to fill.
			Refill();
		}
		/// <summary>
		/// Searches the root nodes for the source by reference and returns null if no row holds it.
		/// </summary>
		public RepositoryNode GetRepositoryNode(IRepositorySource repository)
		{
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
			{
				RepositoryNode node = UnderlyingModel.Sentinel.GetChild(i) as RepositoryNode;
				if (node.Repository == repository)
				{
					return node;
				}
			}
			return null;
		}
		public bool CanMoveUp(IRepositorySource repository)
		{
			// An unknown source gives -1 from Find, so it can't move up, and neither can the first
			// row.
			return Find(repository) > 0;
		}
		public bool CanMoveDown(IRepositorySource repository)
		{
			int index = Find(repository);
			// With three sources, indexes 0 and 1 can move down and index 2 can't, and an unknown
			// source (-1) fails the first test.
			return index >= 0 && index < UnderlyingModel.Sentinel.ChildCount - 1;
		}
		public void MoveUp(IRepositorySource repository)
		{
			int index = Find(repository);
			if (index > 0)
			{
				// The source is moved first, then the same node is detached and reinserted one
				// slot higher. For example, at index 2 the source goes to 1, and the node is
				// removed at 2 and inserted at 1.
				APEnvironment.Repository.Sources.MoveRepositorySource(repository, index - 1);
				RepositoryNode node = (RepositoryNode)UnderlyingModel.Sentinel.GetChild(index);
				UnderlyingModel.RemoveRootNode(index);
				UnderlyingModel.InsertRootNode(index - 1, node);
			}
		}
		public void MoveDown(IRepositorySource repository)
		{
			int index = Find(repository);
			if (index >= 0 && index < UnderlyingModel.Sentinel.ChildCount - 1)
			{
				// After the node is removed, inserting it at index + 1 puts it behind its former
				// next sibling. For example, with three rows, index 0 is removed (two rows left)
				// and reinserted at 1.
				APEnvironment.Repository.Sources.MoveRepositorySource(repository, index + 1);
				RepositoryNode node = (RepositoryNode)UnderlyingModel.Sentinel.GetChild(index);
				UnderlyingModel.RemoveRootNode(index);
				UnderlyingModel.InsertRootNode(index + 1, node);
			}
		}
		/// <summary>
		/// Creates the folder, then adds the source in front of successor. If successor is null or
		/// not listed, the source is appended. If AddRepositorySource returns null, the tree is
		/// left unchanged, but the directory has already been created.
		/// </summary>
		public RepositoryNode Add(string stLocation, string stName, IRepositorySource successor)
		{
			FileSystemHelper.CreateDirectoryIfNotExisting(stLocation);
			int index = Find(successor);
			if (index < 0)
			{
				// No successor row was found, so the new source is appended after the last root
				// node.
				index = UnderlyingModel.Sentinel.ChildCount;
			}
			IRepositorySource repository = APEnvironment.Repository.Sources.AddRepositorySource(stName, stLocation, false);
			if (repository != null)
			{
				// Puts the new source at the same position as its tree node so the two lists stay
				// aligned.
				APEnvironment.Repository.Sources.MoveRepositorySource(repository, index);
				RepositoryNode node = new RepositoryNode(repository);
				UnderlyingModel.InsertRootNode(index, node);
				return node;
			}
			return null;
		}
		/// <summary>
		/// bDestroy is passed straight through to the source list. Find still works after the
		/// removal because it searches the tree nodes, not the sources.
		/// </summary>
		public void Remove(IRepositorySource repository, bool bDestroy)
		{
			APEnvironment.Repository.Sources.RemoveRepositorySource(repository, bDestroy);
			int index = Find(repository);
			if (index >= 0)
			{
				UnderlyingModel.RemoveRootNode(index);
			}
		}
		/// <summary>
		/// Changes the source's folder and name. When bMove is set and either value really changed,
		/// it reinstalls every model file the source held before the change.
		/// </summary>
		internal void Modify(IRepositorySource repository, string stLocation, string stName, bool bMove)
		{
			if (repository == null)
				throw new ArgumentNullException(nameof(repository));

			// The file paths are computed while the source still has its old RootFolder and Name.
			List<string> aFilePaths = new List<string>();
			foreach (IOpcUaInformationModelIdentification identification in APEnvironment.Repository.GetAllInformationModels(repository))
			{
				aFilePaths.Add(repository.GetFilePath(identification));
			}

			int index = Find(repository);
			string stOldLocation = repository.RootFolder;
			string stOldName = repository.Name;
			repository.RootFolder = stLocation;
			repository.Name = stName;
			if (index >= 0)
			{
				// Tells the view that this root row changed, so both cells are redrawn with the
				// new values; a null parent means root level.
				RaiseChanged(new TreeTableModelEventArgs(null, index, UnderlyingModel.Sentinel.GetChild(index)));
			}
			if (bMove)
			{
				// Locations are compared after normalizing with true, and names without regard to
				// case. For example, renaming "Models" to "models" in the same folder installs
				// nothing.
				if (Utilities.NormalizePath(stOldLocation, true) != Utilities.NormalizePath(stLocation, true) || string.Compare(stOldName, stName, StringComparison.OrdinalIgnoreCase) != 0)
				{
					StringBuilder errorMessages = new StringBuilder();
					foreach (string stFilePath in aFilePaths)
					{
						// Each failed install is recorded and the loop carries on, so one bad file
						// doesn't stop the rest from being installed.
						try
						{
							APEnvironment.Repository.InstallOpcUaInformationModel(repository, stFilePath);
						}
						catch (Exception e)
						{
							errorMessages.AppendLine(e.Message);
						}
					}

					if (errorMessages.Length > 0)
						APEnvironment.MessageService.Error(Utilities.LimitNumberOfLines(errorMessages), "OpcUaInformationModelRepository_MoveRepositorySource_Error");
				}
			}
		}
		/// <summary>
		/// Returns the root index whose node holds this source by reference, or -1.
		/// </summary>
		int Find(IRepositorySource repository)
		{
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
			{
				if ((UnderlyingModel.Sentinel.GetChild(i) as RepositoryNode).Repository == repository)
				{
					return i;
				}
			}
			return -1;
		}
		void Refill()
		{
			// Appends nodes in the enumeration order of Sources, which is what the index-based
			// move methods rely on.
			foreach (IRepositorySource repository in APEnvironment.Repository.Sources)
			{
				UnderlyingModel.AddRootNode(new RepositoryNode(repository));
			}
		}
	}

	/// <summary>
	/// A leaf row with no children and no parent, whose cells can't be edited.
	/// </summary>
	class RepositoryNode : ITreeTableNode
	{
		IRepositorySource _repository;
		public RepositoryNode(IRepositorySource repository)
		{
			if (repository == null)
				throw new ArgumentNullException(nameof(repository));
			_repository = repository;
		}
		public IRepositorySource Repository
		{
			get
			{
				return _repository;
			}
		}
		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case RepositoryModel.COLIDX_LOCATION:
					// A null root folder is shown as empty text instead of being passed to
					// NormalizePath; other folders are normalized with false for display.
					return _repository.RootFolder == null ? string.Empty : Utilities.NormalizePath(_repository.RootFolder, false);
				case RepositoryModel.COLIDX_NAME:
					return _repository.Name;
				// Any column index other than the two constants yields empty text.
				default:
					return string.Empty;
			}
		}
		public void SetValue(int nColumnIndex, object value)
		{
			// Always throws; IsEditable returns false for every column, so the view shouldn't call
			// this.
			throw new System.InvalidOperationException("This node is read-only.");
		}
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
		public ITreeTableNode GetChild(int nIndex)
		{
			// Every index is out of range, in line with ChildCount being 0.
			throw new ArgumentOutOfRangeException(nameof(nIndex));
		}
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}
	}

	/// <summary>
	/// Shows sources whose Internal flag is set in italics and uses the base style for everything
	/// else.
	/// </summary>
	class RepositoryTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		RepositoryModel _model;
		public RepositoryTreeTableViewRenderer(RepositoryModel model, bool bPathEllipses) : base(bPathEllipses)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));

			_model = model;
		}
		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			// The node has to belong to a view so it can be mapped back to its model node.
			if (node.View == null)
			{
				throw new InvalidOperationException("The specified node is not associated with a view.");
			}

			RepositoryNode repositoryNode = node.View.GetModelNode(node) as RepositoryNode;
			// Nodes that don't map to a RepositoryNode fall through to the base style.
			if (repositoryNode != null && repositoryNode.Repository.Internal)
			{
				return FontStyle.Italic;
			}

			return base.GetFontStyle(node, nColumnIndex);
		}
	}

	/// <summary>
	/// A major.minor format version stored as text in a file named "formatinfo" in a repository
	/// root folder, read and written through AuthFile.
	/// </summary>
	class FormatInfo
	{
		internal const string FormatInfoFile = "formatinfo";
		private readonly int _iMajorVersion;
		private readonly int _iMinorVersion;

		internal int MajorVersion => _iMajorVersion;
		internal int MinorVersion => _iMinorVersion;
		internal FormatInfo(int iMajor, int iMinor)
		{
			_iMajorVersion = iMajor;
			_iMinorVersion = iMinor;
		}
		internal static FormatInfo FromFolder(string stRootFolder)
		{
			// Returns null if the file is missing or its text isn't exactly two integers separated
			// by a dot. "3.1" gives (3, 1), while "3.1.0" and "3." give null. A trailing newline
			// such as "3.1\n" still parses, because int.TryParse accepts trailing whitespace by
			// default.
			string stFormatInfoFile = Path.Combine(stRootFolder, FormatInfoFile);
			if (!AuthFile.Exists(stFormatInfoFile))
			{
				return null;
			}
			using (AuthFileStream stream = AuthFile.OpenRead(stFormatInfoFile))
			{
				using (StreamReader reader = new StreamReader(stream))
				{
					string[] versionParts = reader.ReadToEnd().Split('.');
					if (versionParts.Length != 2) return null;
					if (!int.TryParse(versionParts[0], out int major)) return null;
					if (!int.TryParse(versionParts[1], out int minor)) return null;
					return new FormatInfo(major, minor);
				}
			}
		}

		internal void ToFolder(string stRootFolder)
		{
			// Writes text such as "3.1" with no newline, the same shape FromFolder reads back.
			AuthFile.WriteAllText(Path.Combine(stRootFolder, FormatInfoFile), string.Format("{0}.{1}", _iMajorVersion, _iMinorVersion));
		}
	}

	[TypeGuid("{109ECF09-410F-4AB6-AE0E-4E3357C5BB49}")]
	public class OpcUaInformationModelIdentificationComparer : IOpcUaInformationModelIdentificationComparer
	{
		/// <summary>
		/// Identifications with an alias sort before those without, and aliases are compared
		/// without regard to case. For example, alias "B" against no alias returns -1, so "B" comes
		/// first.
		/// </summary>
		public int Compare(IOpcUaInformationModelIdentification x, IOpcUaInformationModelIdentification y)
		{
			string stAlias1 = x.Alias;
			string stAlias2 = y.Alias;
			if (string.IsNullOrEmpty(stAlias1) && string.IsNullOrEmpty(stAlias2))
				return string.Compare(x.ModelUri + x.PublicationDate.ToString() + x.Publisher, y.ModelUri + y.PublicationDate.ToString() + y.Publisher, StringComparison.OrdinalIgnoreCase);
			if (string.IsNullOrEmpty(stAlias1))
				return 1;
			if (string.IsNullOrEmpty(stAlias2))
				return -1;
			return string.Compare(stAlias1, stAlias2, StringComparison.OrdinalIgnoreCase);
		}
		/// <summary>
		/// The comparer holds no state, so one shared instance is enough.
		/// </summary>
		internal static OpcUaInformationModelIdentificationComparer Instance { get; } = new OpcUaInformationModelIdentificationComparer();
	}

	static class CommandGuids
	{
		internal static readonly Guid InstallationCommandCategory = new Guid("{5D307819-752A-4ea4-BCAC-D96D23491133}");
	}

	/// <summary>
	/// This class implements a command that shows the information model repository dialog.
	/// </summary>
	/// <clsguid>{E50B347D-4EC8-470C-8257-E4F13227569C}</clsguid>
	[TypeGuid("{E50B347D-4EC8-470C-8257-E4F13227569C}")]
	public class InformationModelRepositoryCommand : IStandardCommand
	{
		/// <summary>
		/// The tokens that BatchCommand returns to identify this command in batch execution.
		/// </summary>
		static readonly string[] BATCH_COMMAND = new string[] { "installation", "informationmodelrepository" };
		/// <summary>
		/// Builds an empty array of batch arguments.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			// The command takes no batch arguments, and ExecuteBatch rejects any that are given.
			return new string[0];
		}
		/// <summary>
		/// ToolTipText is identical with the name.
		/// </summary>
		public string ToolTipText { get { return Name; } }
		/// <summary>
		/// Indicated, if the command should appear in the specified context.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			// should not appear in the context menu
			return (!bContextMenu);
		}
		/// <summary>
		/// Returns the icon for big buttons.
		/// </summary>
		public Icon LargeIcon { get { return SmallIcon; } }
		/// <summary>
		/// Localized text that can be used in menus, toolbars and tooltips
		/// </summary>
		public string Description
		{
			get { return Resources.Strings.RepositoryCommand_Description; }
		}
		/// <summary>
		/// Name of the command
		/// </summary>
		public string Name
		{
			get { return Resources.Strings.RepositoryCommand_Name; }
		}
		/// <summary>
		/// Indicates, if the command is enabled or disabled.
		/// Disabled commands can still be activated via batch execution.
		/// </summary>
		public bool Enabled
		{
			get { return true; }
		}
		/// <summary>
		/// Handles execution of the batch file comand.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			// Checks run in order: null arguments, then argument count, then a frame window, which
			// the modal dialog needs as its owner.
			if (arguments == null)
				throw new ArgumentNullException(nameof(arguments));
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			RepositoryDialog dialog = new RepositoryDialog();
			// A fixed Guid keys the saved dialog state and is used both to restore it and to store
			// it, so the state carries over between openings.
			Guid guidState = new Guid("{861C4923-F820-46A0-9DAB-4CABDC1C1617}");
			DialogHelper.RestoreStateWithPosition(dialog, guidState);
			// Blocks until the dialog closes; the state is stored afterwards whatever the dialog
			// result is.
			dialog.ShowDialog(APEnvironment.FrameForm);
			DialogHelper.StoreState(dialog, guidState);
		}

		/// <summary>
		/// Used to initialize the command when it is added to the command-manager.
		/// </summary>
		public void AddedToUI() { }
		/// <summary>
		/// Returns the icon for small buttons and menu items.
		/// </summary>
		public Icon SmallIcon
		{
			get { return Resources.Icons.OPCUAInformationModels; }
		}
		/// <summary>
		/// Used to terminate the command when it is removed from the command-manager.
		/// </summary>
		public void RemovedFromUI() { }

		/// <summary>
		/// Category under which this command appears.
		/// </summary>
		public Guid Category
		{
			get { return CommandGuids.InstallationCommandCategory; }
		}

		/// <summary>
		/// Batch command to open the information model repository dialog.
		/// </summary>
		public string[] BatchCommand { get { return BATCH_COMMAND; } }
	}

	static class APEnvironment
	{
		/// <summary>
		/// The bag is built on first access to any APEnvironment member, and its constructor runs
		/// the injection. Lazy's default mode ensures only one bag is built even if threads race.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(delegate { return new DependencyBag(); });

		/// <summary>
		/// The engine instance.
		/// </summary>
		public static PELTELOR.ElreVia.Core.IEngine9 Engine
		{
			get
			{
				// Each property asks the bag's provider at call time rather than keeping the
				// service in a field.
				return s_bag.Value.EngineProvider.Value;
			}
		}

		/// <summary>
		/// The option storage manager.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage
		{
			get
			{
				return s_bag.Value.OptionStorageProvider.Value;
			}
		}

		/// <summary>
		/// The language model manager.
		/// </summary>
		public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager LanguageModelMgr
		{
			get
			{
				return s_bag.Value.LanguageModelMgrProvider.Value;
			}
		}

		/// <summary>
		/// The form of the application's frame window.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Views.IWinFormWrapper FrameForm
		{
			get
			{
				return s_bag.Value.FrameFormProxy.FrameForm;
			}
		}

		/// <summary>
		/// The message service.
		/// </summary>
		public static PELTELOR.ElreVia.Core.IMessageServiceWithKeys MessageService
		{
			get
			{
				return s_bag.Value.MessageServiceProvider.Value;
			}
		}

		/// <summary>
		/// Creates binary archive reader.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Objects.IArchiveReader CreateBinaryArchiveReader()
		{
			// The archive reader and writer come from non-shared providers through Create, not
			// through Value.
			return s_bag.Value.BinaryArchiveReaderProvider.Create();
		}

		/// <summary>
		/// Creates binary archive writer.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Objects.IArchiveWriter CreateBinaryArchiveWriter()
		{
			return s_bag.Value.BinaryArchiveWriterProvider.Create();
		}

		/// <summary>
		/// Gets profiles list information.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Components.IProfileInformation ProfileInformation
		{
			get
			{
				return s_bag.Value.ProfileInformation;
			}
		}

		/// <summary>
		/// Gets the object manager.
		/// </summary>
		public static IObjectManager ObjectMgr
		{
			get
			{
				return s_bag.Value.ObjectMgrProvider.Value;
			}
		}

		public static Repository Repository
		{
			get
			{
				return s_bag.Value.RepositoryProvider.Value;
			}
		}
	}

	/// <summary>
	/// Its properties are filled by ComponentModel according to the Inject attributes; the setters
	/// are private, so only injection sets them.
	/// </summary>
	class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs inside the constructor, so the bag is complete once construction
			// returns; InjectionComplete has nothing to add.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine9> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Options.IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		[InjectSingleInstance()]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

		[InjectSingleInstance()]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

		/// <summary>
		/// The active profile is injected as the object itself, not through a provider like the
		/// other members.
		/// </summary>
		[InjectActiveProfile]
		public PELTELOR.ElreVia.Core.Components.IProfileInformation ProfileInformation { get; private set; }

		/// <summary>
		/// Gets the object manager.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<Repository> RepositoryProvider { get; private set; }
	}

	/// <summary>
	/// Call Initialize before showing the dialog. After OK, ReposLocation and ReposName hold the
	/// normalized location and trimmed name as last validated.
	/// </summary>
	[SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	public class EditRepositoryLocationDialog : Form
	{
		IRepositorySource _repository;
		string _stLocation;
		string _stName;

		/// <summary>
		/// Keeps UpdateControlStates from running until OnLoad has filled both text boxes.
		/// </summary>
		bool _bLoaded = false;
		System.Windows.Forms.Button _locationBrowseButton;
		System.Windows.Forms.TextBox _nameTextBox;
		System.Windows.Forms.TextBox _locationTextBox;
		System.Windows.Forms.Label _nameLabel;
		System.Windows.Forms.Label _locationLabel;
		System.Windows.Forms.Button _okButton;
		System.Windows.Forms.Button _cancelButton;
		System.Windows.Forms.FolderBrowserDialog _folderBrowserDialog;
		System.ComponentModel.Container components = null;

		public EditRepositoryLocationDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// A null repository means a new source: the fields start empty, and any existing location
		/// or name then counts as taken.
		/// </summary>
		public void Initialize(IRepositorySource repository)
		{
			if (repository != null)
			{
				_stLocation = repository.RootFolder;
				_stName = repository.Name;
			}
			else
			{
				_stLocation = string.Empty;
				_stName = string.Empty;
			}
			_repository = repository;
		}
		public string ReposLocation
		{
			get
			{
				return _stLocation;
			}
		}
		public string ReposName
		{
			get
			{
				return _stName;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// These assignments raise TextChanged while _bLoaded is still false. Without the
			// guard, filling the location box first would copy the still-empty name box into
			// _stName. One explicit validation follows.
			_locationTextBox.Text = _stLocation;
			_nameTextBox.Text = _stName;
			_bLoaded = true;
			UpdateControlStates();
		}
		void UpdateControlStates()
		{
			if (!_bLoaded)
			{
				return;
			}
			bool bValidPath;
			// The fields are rewritten from the text boxes on every edit, so the public properties
			// always show the latest input.
			_stLocation = Utilities.NormalizePath(_locationTextBox.Text, false, out bValidPath);
			_stName = _nameTextBox.Text.Trim();
			bool bValidLocation = !string.IsNullOrEmpty(_stLocation) && bValidPath;
			bool bValidName = !string.IsNullOrEmpty(_stName) && Utilities.IsValidIdentifier(_stName);
			IRepositorySource existingRepositoryByLocation = FindRepositoryByLocation(_stLocation);
			IRepositorySource existingRepositoryByName = FindRepositoryByName(_stName);
			// The source being edited may keep its own location and name; a match with any other
			// source (compared by reference) blocks OK.
			bool bLocationIsOccupied = existingRepositoryByLocation != null && !object.ReferenceEquals(existingRepositoryByLocation, _repository);
			bool bNameIsOccupied = existingRepositoryByName != null && !object.ReferenceEquals(existingRepositoryByName, _repository);
			// OK needs all four conditions. For example, typing "b" while another source is named
			// "B" marks the name as taken.
			_okButton.Enabled = bValidLocation && bValidName && !bLocationIsOccupied && !bNameIsOccupied;
		}
		IRepositorySource FindRepositoryByLocation(string stLocation)
		{
			foreach (IRepositorySource repository in APEnvironment.Repository.Sources)
			{
				// Both sides are normalized with true, the same comparison Modify uses to detect a
				// changed location.
				if (Utilities.NormalizePath(stLocation, true) == Utilities.NormalizePath(repository.RootFolder, true))
				{
					return repository;
				}
			}
			return null;
		}
		IRepositorySource FindRepositoryByName(string stName)
		{
			foreach (IRepositorySource repository in APEnvironment.Repository.Sources)
			{
				// Trimmed and case-insensitive, so " Models" matches "models".
				if (string.Compare(stName.Trim(), repository.Name.Trim(), StringComparison.OrdinalIgnoreCase) == 0)
				{
					return repository;
				}
			}
			return null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditRepositoryLocationDialog));
			this._locationBrowseButton = new System.Windows.Forms.Button();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._locationTextBox = new System.Windows.Forms.TextBox();
			this._nameLabel = new System.Windows.Forms.Label();
			this._locationLabel = new System.Windows.Forms.Label();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// _locationBrowseButton
			// 
			resources.ApplyResources(this._locationBrowseButton, "_locationBrowseButton");
			this._locationBrowseButton.Name = "_locationBrowseButton";
			this._locationBrowseButton.Click += new System.EventHandler(this.OnLocationBrowseButtonClick);
			// 
			// _nameTextBox
			// 
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.Name = "_nameTextBox";
			this._nameTextBox.TextChanged += new System.EventHandler(this.OnNameTextBoxTextChanged);
			// 
			// _locationTextBox
			// 
			resources.ApplyResources(this._locationTextBox, "_locationTextBox");
			this._locationTextBox.Name = "_locationTextBox";
			this._locationTextBox.TextChanged += new System.EventHandler(this.OnLocationTextBoxTextChanged);
			// 
			// _nameLabel
			// 
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Name = "_nameLabel";
			// 
			// _locationLabel
			// 
			resources.ApplyResources(this._locationLabel, "_locationLabel");
			this._locationLabel.Name = "_locationLabel";
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Name = "_okButton";
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			// 
			// EditRepositoryLocationDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._locationBrowseButton);
			this.Controls.Add(this._nameTextBox);
			this.Controls.Add(this._locationTextBox);
			this.Controls.Add(this._nameLabel);
			this.Controls.Add(this._locationLabel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditRepositoryLocationDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		void OnLocationTextBoxTextChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		void OnNameTextBoxTextChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		void OnLocationBrowseButtonClick(object sender, System.EventArgs e)
		{
			// The folder browser starts at the typed path. A chosen folder is written back to the
			// text box, which raises TextChanged and validates again.
			_folderBrowserDialog.SelectedPath = _locationTextBox.Text;
			if (_folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
			{
				_locationTextBox.Text = _folderBrowserDialog.SelectedPath;
			}
		}
	}
}
