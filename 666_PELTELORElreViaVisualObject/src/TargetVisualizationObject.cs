using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The TargetVisualization object
	/// </summary>
	[TypeGuid("{BC63F5FA-D286-4786-994E-7B27E4F97BD5}")]
	[StorageVersion("3.3.0.0")]
	public class TargetVisualizationObject :
		GenericObject2, ITargetVisualizationObject, ILanguageModelProviderWithDependencies,
		IVisualizationClientObject2, IFindReplace
	{
		#region Properties
		/// <summary>
		/// Protected field holding the meta object
		/// </summary>
		protected IMetaObject _metaObject;

		/// <summary>
		/// View settings of the visual profile object
		/// </summary>
		[DefaultSerialization("ViewSettings"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		protected ITargetVisualizationViewSettings _viewSettings;

		/// <summary>
		/// Default constructor
		/// </summary>
		public TargetVisualizationObject()
			: base()
		{
			// A fresh object starts with its own view settings, so ViewSettings is not null until
			// deserialization replaces the field.
			_viewSettings = new TargetVisualizationViewSettings();
		}

		/// <summary>
		/// Gets the view settings
		/// </summary>
		public ITargetVisualizationViewSettings ViewSettings
		{
			get
			{
				return _viewSettings;
			}
		}

		/// <summary>
		/// Gets or sets the meta object
		/// </summary>
		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set { _metaObject = value; }
		}

		/// <summary>
		/// Unique id generator stub for loading from compiler settings
		/// this object doesn't need one, so return null here
		/// </summary>
		public IUniqueIdGenerator UniqueIdGenerator
		{
			// This object needs no unique ids, so null is returned.
			get { return null; }
		}


		/// <summary>
		/// Returns the namespace guid handled by this instance.
		/// </summary>
		public Guid Namespace
		{
			get { return NamespaceGuid; }
		}

		/// <summary>
		/// The namespace handled by this instance.
		/// </summary>
		public static Guid NamespaceGuid
		{
			get { return Guids.VisualNamespace; }
		}

		/// <summary>
		/// Returns the guid as defined in the TypeGuid attribute.
		/// This guid is used to identify the type of an instance without creating
		/// such an instance.
		/// </summary>
		/// <returns>Returns a valid guid or Guid.Empty if the instance does not have a guid attribute.</returns>
		new public static Guid TypeGuid
		{
			// Reads the TypeGuid attribute of this exact class; removing that attribute makes the
			// index 0 throw.
			get { return ((TypeGuidAttribute)typeof(TargetVisualizationObject).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
		}


		/// <summary>
		/// use normal storage
		/// </summary>
		public IEmbeddedObject[] EmbeddedObjects
		{
			// Null means normal storage without embedded objects.
			get { return null; }
		}
		#endregion // Properties

		#region IArchivable members
		/// <summary>
		/// Indicates whether the object can be renamed.
		/// </summary>
		public bool CanRename
		{
			get { return true; }
		}

		/// <summary>
		/// Called by the source code position manager when an object has been renamed.
		/// </summary>
		public void HandleRenamed()
		{
			// do nothing here, because the meta-object would not yet been informed
		}
		#endregion IArchivable members

		#region ISourceManagerObject Members
		/// <summary>
		/// Returns the text for the given position, which is the object name.
		/// </summary>
		/// <param name="nPosition">Position beeing queried</param>
		/// <returns>Returns the name of the object</returns>
		public string GetPositionText(long nPosition)
		{
			// For Visu Client special position we get the Object name
			return _metaObject.Name;
		}


		/// <summary>
		/// Returns the contents of this instance as a string.
		/// </summary>
		/// <param name="nPosition">
		/// Specifies the position in the string where the returned text should be taken.
		/// </param>
		/// <param name="nLength">
		/// On input, specifies the length of the text to retrieve at the supplied position.
		/// On output returns the length of the text that was actually returned.
		/// </param>
		/// <param name="bWord">
		/// When true the returned text must at least contain the supplied nLengthCharacter.
		/// </param>
		/// <returns>Returns the contents of the requested section of text.</returns>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			string stResult = string.Empty;

			// Position 1 is handled before decoding, so it never reaches the VisualSourcePosition
			// check below.
			if (nPosition == 1)
			{
				// Special position 1: show the start visu
				stResult = string.Format(Strings.StartVisuNotExistingPattern, _viewSettings.StartVisu);
			}
			else
			{
				// Only a visu client position with index 0 maps to the start visu; any other
				// position gives an empty string.
				VisualSourcePosition pos = new VisualSourcePosition(nPosition);
				if (pos.IsVisuClientPosition &&
					pos.VisuClientPosition == 0)
				{
					// it is the start visu
					stResult = ViewSettings.StartVisu;
				}
			}

			return stResult;
		}


		/// <summary>
		/// Checks if a given name is accepted for a sub element.
		/// </summary>
		/// <param name="stName">The name to check.</param>
		/// <returns>
		/// <see langword="true"/> if the name is accepted,
		/// <see langword="false"/> if a sub element exists with such a name.
		/// </returns>
		public bool CheckName(string stName)
		{
			// This object has no named sub elements, so every name is accepted.
			return true;
		}
		#endregion // ISourceManagerObject Members

		#region IObject Members
		/// <summary>
		/// Checks if this instance accepts a new child object (embedded object) of the given type.
		/// </summary>
		public bool AcceptsChildObject(System.Type childObjectType)
		{
			return TargetClientCommon.AcceptsChildObject(childObjectType);
		}

		/// <summary>
		/// Checks if this instance accepts being a child object of the given object.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			// Adds the one-per-parent limit on top of the target capability checks.
			return TargetClientCommon.AcceptsParentObject(parentObject);
		}

		/// <summary>
		/// This function checks the relationships between the given parent object and the given object
		/// tuple that represents a child object.
		/// </summary>
		/// <param name="parentObject">The parent object to check.</param>
		/// <param name="childObjects">The childs of the given parent object: field has only 2 or 0 entries (<see langword="null"/> for embedded objects)</param>
		/// <returns>
		/// 0 parentObject is OK,
		/// -1 parentObject not acceptable
		/// </returns>
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			// Unlike AcceptsParentObject, this does not count existing target visualizations, so
			// an already placed object passes.
			return TargetClientCommon.CheckRelationships(parentObject, childObjects);
		}

		#endregion IObject Members

		#region Implementation of ILanguageModelProviderWithDependencies
		/// <summary>
		/// Gets the dependencies for updating the language model.
		/// </summary>
		public System.Guid[] ObjectsToUpdate
		{
			get
			{
				// The meta object must be assigned before the language model asks for
				// dependencies; in release builds a null here throws.
				Debug.Assert(_metaObject != null);
				// Only the parent object depends on this one, so a change here updates the
				// parent's language model.
				return new System.Guid[] { _metaObject.ParentObjectGuid };
			}
		}
		#endregion

		#region Implementation of ILanguageModelProvider
		/// <summary>
		/// Gets the contribution to the language model
		/// </summary>
		public string GetLanguageModel()
		{
			return string.Empty;
		}
		#endregion

		#region implementation of IVisualizationClientObject
		/// <summary>
		/// Indicates whether the 'visualization download' needs to be there so that it can be used by the IVisualizationClientObject2.
		/// </summary>
		public bool RequiresDownloadedVisualization
		{
			get { return true; }
		}
		#endregion

		/// <summary>
		/// Gets the common view settings.
		/// </summary>
		public ICommonVisualizationClientViewSettings CommonViewSettings
		{
			// Null if the settings object does not implement the common settings interface.
			get { return _viewSettings as ICommonVisualizationClientViewSettings; }
		}

		#region IFindReplace
		/// <summary>
		/// Returns the current search-able text
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			LList<SearchableTextBlock> vecResult = new LList<SearchableTextBlock>();
			VisualSourcePosition pos = new VisualSourcePosition();
			pos.IsVisuClientPosition = true;

			SearchableTextBlock stb = new SearchableTextBlock();

			// search the StartVisu-property
			if (ViewSettings.StartVisu != string.Empty)
			{
				pos.VisuClientPosition = 0;
				stb.Text = ViewSettings.StartVisu;
				// The first id is -1 and both offsets are 0, so the block covers the whole start
				// visu name.
				stb.PositionIds = new long[] { -1L, pos.Position, };
				stb.PositionOffsets = new int[2] { 0, 0 };

				vecResult.Add(stb);
			}


			return vecResult.ToArray();
		}

		/// <summary>
		/// Does the actual replace to the text located at the supplied position
		/// </summary>
		/// <param name="nPosition">Virtual position of the text</param>
		/// <param name="nLength">Length of text to replace</param>
		/// <param name="stReplacement">Text which replaces the old text</param>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			VisualSourcePosition pos = new VisualSourcePosition(nPosition);
			if (pos.IsVisuClientPosition
				&& pos.VisuClientPosition == 0)
			{
				// A non-negative length shorter than the current name means part of it is replaced; for
				// example, name "MainVisu", offset 4, length 4, replacement "Page" gives
				// "MainPage".
				if (nLength >= 0 && nLength < ViewSettings.StartVisu.Length)
				{
					// use LONG mask for reading an internal position in Short (ProgramPartID)
					short nOffset;
					long nProgramPart;

					// The offset of the match inside the name is held in the low part of the
					// position and split off here.
					PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(nPosition, out nProgramPart, out nOffset);


					// partial name replacement
					stReplacement = ViewSettings.StartVisu.Remove(nOffset, nLength).
						Insert(nOffset, stReplacement);
				}

				// Positions that are not start visu positions leave the settings unchanged.
				ViewSettings.StartVisu = stReplacement;
				return;
			}
		}
		#endregion IFindReplace
	}
}
