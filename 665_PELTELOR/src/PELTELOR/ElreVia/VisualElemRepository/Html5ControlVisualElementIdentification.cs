/*
 * Builds the repository identification of an HTML5 control from its description file on disk. The
 * constructor parses and validates the file into a data model, replaces the text list object and
 * image pool object in the primary project, imports the control's text list and optional image
 * into them, and then fills its properties, localization and description from the model and a
 * wrapper around it. How the description is chosen depends on the model's description origin. For
 * storage, ForPersistency copies company, version, display name, root path and additional files to
 * or from an Html5ControlVisualElementPersistentInfo, and the base class handles the shared
 * fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.ImagePool;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ExpressionDpHandlingTable;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Compression;
using PELTELOR.ElreVia.Core.DBOptionsAccess;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LibraryAccess;
using PELTELOR.ElreVia.Core.OEMAccess;
using PELTELOR.ElreVia.Core.PlugIns;
using PELTELOR.ElreVia.Core.SecurityAccess;
using PELTELOR.ElreVia.Core.TypeAccess;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObjectUtilities;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.Core.Exceptions;
using PELTELOR.ElreVia.OEMAccess;
using PELTELOR.ElreVia.Core.OptionStorage;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	///  Repository element management information
	/// </summary>
	public class Html5ControlVisualElementIdentification : VisualElementIdentification, IHtml5VisualElementIdentification, IHtml5VisualElementIdentification2
	{
		public Html5ControlVisualElementIdentification()
		{
		}

		private const string HTML5_IMAGE_NAME = "ElementImage";
		/// <summary>
		/// The steps run in a fixed order: validate the model, create both project objects, import
		/// the image and texts into them, build the wrapper, then take properties, localization and
		/// description from it. _stName is read only after InitializeWithHierarchicalProperties has
		/// run.
		/// </summary>
		public Html5ControlVisualElementIdentification(string stElementPath)
		{
			Html5ControlDataModel controlDataModel = Html5ControlParser.ParseFileToDataModel(stElementPath, false);
			var checker = new Html5ControlDataModelChecker();
			try
			{
				// Only the checker's message is carried into the Html5ElementRepositoryException;
				// the original exception is not attached as an inner exception.
				checker.Validate(controlDataModel);
			}
			catch (Html5ControlDataModelCheckerException ex)
			{
				throw new Html5ElementRepositoryException(ex.Message);
			}
			_stCompany = controlDataModel.Company;
			_stVersion = controlDataModel.VersionString;
			_stDisplayName = controlDataModel.DisplayName;
			_additionalFiles = controlDataModel.AdditionalFiles.ToList();
			// Each call first removes any object with the same label in the primary project, so
			// building a second element replaces the objects of the previous one.
			Guid contentManagementGuid = CreateTextListObject();
			Guid imagePoolGuid = CreateImagePoolObject();
			int intHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			string rootDir = Path.GetDirectoryName(stElementPath);
			// The image is optional and is resolved relative to the folder of the element file, so
			// an Image value of "img.png" next to "ctl.xml" points to that folder's img.png.
			if (!string.IsNullOrEmpty(controlDataModel.Image))
			{
				AddImageToImagePool(Path.Combine(rootDir, controlDataModel.Image), imagePoolGuid);
			}
			ObjHelper.ImportTextList(Path.Combine(rootDir, controlDataModel.ControlTextlistFile), intHandle, contentManagementGuid);
			VisualElementHTML5Wrapper wrapper = new VisualElementHTML5Wrapper(controlDataModel, stElementPath, imagePoolGuid);
			InitializeWithHierarchicalProperties(wrapper, wrapper.SignElement, string.Empty, null, controlDataModel.HierarchicalProperties);
			UpdateLocalizationTextsForHtml5Elements(wrapper);
			HandleDescriptionTexts(controlDataModel);
			// For example, a name "Lamp" and a company "Maker" give the type name "Lamp_Maker".
			_stTypeName = _stName + "_" + _stCompany;
			_elementTextList = (ITextListObject)APEnvironment.ObjectMgr.GetObjectToRead(intHandle, contentManagementGuid).Object;
		}

		/// <summary>
		/// The category texts are found by matching this element's DefaultCategory against
		/// installed elements. The inputs are replaced by the installed inputs whose names appear
		/// in the wrapper's AvailableInputs.
		/// </summary>
		private void UpdateLocalizationTextsForHtml5Elements(VisualElementHTML5Wrapper wrapper)
		{
			Html5ControlLocalizationHelper helper = new Html5ControlLocalizationHelper(wrapper);
			helper.GetCategoryLocalizationFromRepository(ref _categoryLocalization, DefaultCategory);
			helper.GetInputLocalizationFromRepository(ref _inputs);
		}

		/// <summary>
		/// With ControlDescription, the model's Description becomes both the "en" entry and the
		/// default. The other two origins need the first description node in the hierarchical
		/// properties and do nothing without one.
		/// </summary>
		private void HandleDescriptionTexts(Html5ControlDataModel html5ControlDataModel)
		{
			DescriptionLocalizationOrigin dle = html5ControlDataModel.DescriptionTextOrigin;
			if (dle == DescriptionLocalizationOrigin.ControlDescription)
			{
				_descriptionLocalization = new LocalizedEntity<string>(new Dictionary<string, string>() { { "en", html5ControlDataModel.Description } }, html5ControlDataModel.Description);
				return;
			}

			// A missing property tree or a tree without a description node returns early.
			IHierarchicalDescriptionNode hst = html5ControlDataModel.HierarchicalProperties?.Entries.OfType<IHierarchicalDescriptionNode>().FirstOrDefault();
			if (hst == null)
				return;
			// The node's default value is cast to string, so a value of another type throws
			// InvalidCastException here.
			if (dle == DescriptionLocalizationOrigin.DescNodeDefaultValue)
			{
				string descriptionId = (string)hst.DataEntry.GenericValue.Value;
				_descriptionLocalization = new LocalizedEntity<string>(new Dictionary<string, string>() { { "en", descriptionId } }, descriptionId);
			}
			else if (dle == DescriptionLocalizationOrigin.DescNodeDescriptionId)
			{
				// This branch only adjusts an existing, non-empty localization. If its default
				// still equals the node's description id and the node value is non-blank text,
				// that value becomes the new default; for example, a default "desc_1" that equals
				// DescriptionId together with the value "Shows state" becomes "Shows state".
				if (!_descriptionLocalization.IsEmpty)
				{
					string descriptionId = hst.DataEntry.GenericValue.Value as string;
					if (_descriptionLocalization.GetDefault() == hst.DataEntry.DescriptionId && !string.IsNullOrWhiteSpace(descriptionId))
						_descriptionLocalization.SetDefault(descriptionId);
				}
			}
		}

		/// <summary>
		/// A Guid.Empty result from FindObject means that no object labelled "ControlTexts" exists.
		/// The new object gets a fresh GUID on each call.
		/// </summary>
		private Guid CreateTextListObject()
		{
			int intHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			const string stLabel = "ControlTexts";
			ITextListObject textListObject = APEnvironment.CreateTextListObject();
			Guid currentId = ObjectHelper.FindObject(intHandle, textListObject, stLabel);

			if (currentId != Guid.Empty)
				APEnvironment.ObjectMgr.RemoveObject(intHandle, currentId);
			
			return APEnvironment.ObjectMgr.AddObject(intHandle, Guid.Empty, Guid.NewGuid(), textListObject, stLabel);
		}

		/// <summary>
		/// This works the same way as CreateTextListObject, but for the label "ElementImages".
		/// </summary>
		private Guid CreateImagePoolObject()
		{
			int intHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			const string stLabel = "ElementImages";
			IImagePoolObject imagePoolObject = APEnvironment.CreateImagePoolObject();
			Guid currentId = ObjectHelper.FindObject(intHandle, imagePoolObject, stLabel);

			if (currentId != Guid.Empty)
				APEnvironment.ObjectMgr.RemoveObject(intHandle, currentId);

			return APEnvironment.ObjectMgr.AddObject(intHandle, Guid.Empty, Guid.NewGuid(), imagePoolObject, stLabel);
		}

		internal PersistantTextListObject PersistantTexts
		{
			get { return _persistantTexts; }
			set
			{
				// A null value is rejected, so the backing field changes only through non-null
				// assignments.
				if (value == null)
				{
					throw new ArgumentNullException("PersistantTexts");
				}
				_persistantTexts = value;
			}
		}
		private PersistantTextListObject _persistantTexts;

		/// <summary>
		/// The pool is opened for modification, and the image is added under HTML5_IMAGE_NAME and
		/// placed at index 0. The finally block writes the object back whenever it was opened, even
		/// if adding the item threw or the object is not an IImagePoolObject3.
		/// </summary>
		private void AddImageToImagePool(string stImageFileName, Guid imagePoolGuid)
		{
			IMetaObject metaObject = null;
			try
			{
				var intHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				metaObject = APEnvironment.ObjectMgr.GetObjectToModify(intHandle, imagePoolGuid);
				IImagePoolObject3 imagePoolObject = metaObject?.Object as IImagePoolObject3;
				if (imagePoolObject != null)
				{
					IImagePoolItem2 newImagePoolItem = imagePoolObject.AddNewItem(HTML5_IMAGE_NAME, stImageFileName, false, true, AutoUpdateMode.Never);
					imagePoolObject.Insert(0, newImagePoolItem);
				}
			}
			finally
			{
				if (metaObject != null)
				{
					APEnvironment.ObjectMgr.SetObject(metaObject, true, this);
				}
			}
		}

		private string _stCompany = string.Empty;
		public string Company => _stCompany;

		private string _stDisplayName = string.Empty;
		public string DisplayName => _stDisplayName;

		private string _stVersion = string.Empty;
		public string Version => _stVersion;

		private readonly List<String> _additionalFiles = new List<String>();
		public IEnumerable<String> AdditionalFiles => _additionalFiles;

		private readonly ITextListObject _elementTextList;
		public ITextListObject ElementTextList => _elementTextList;
		
		private string _stElementRootPath = string.Empty;
		public string ElementRootPath 
		{
			get { return _stElementRootPath; }
			set { _stElementRootPath = value; }
		}

		
		/// <summary>
		/// The getter builds a new info object on each read, copying the additional files into a
		/// new array before the base class adds the shared fields.
		/// </summary>
		internal override VisualElementPersistentInfo ForPersistency
		{
			get
			{
				Html5ControlVisualElementPersistentInfo persistentInfo = new Html5ControlVisualElementPersistentInfo
				{
					AdditionalFiles = AdditionalFiles.ToArray(),
					Company = Company,
					Version = Version,
					ElementRootPath = ElementRootPath,
					DisplayName = DisplayName
				};
				GetForPersistencyBase(persistentInfo);
				return persistentInfo;
			}
			set
			{
				System.Diagnostics.Debug.Assert(value != null);
				{
					// The HTML5 fields are taken only from an
					// Html5ControlVisualElementPersistentInfo; any other type leaves them
					// unchanged, while the base fields are always set.
					if (value is Html5ControlVisualElementPersistentInfo)
					{
						Html5ControlVisualElementPersistentInfo html5Id = value as Html5ControlVisualElementPersistentInfo;
						// The list field is readonly, so it is cleared and refilled rather than
						// replaced.
						_additionalFiles.Clear();
						foreach (string add in html5Id.AdditionalFiles)
						{
							_additionalFiles.Add(add);
						}
						_stCompany = html5Id.Company;
						_stVersion = html5Id.Version;
						_stDisplayName = html5Id.DisplayName;
						_stElementRootPath = html5Id.ElementRootPath;
					}
					SetForPersistencyBase(value);
				}
			}
		}
	}
}
