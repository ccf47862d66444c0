using System;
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
	/// The RemoteTargetVisualizationClient object
	/// </summary>
	[TypeGuid("{F19271E9-7B8D-4ffa-8F0B-5CBABB38BCD3}")]
	[StorageVersion("3.4.2.0")]
	public class RemoteTargetVisualizationClientObject :
		HMIVisualizationClientBase, ILanguageModelProviderWithDependencies,
		IRemoteTargetVisualizationObject
	{
		/// <summary>
		/// View settings of the hmi visualization client object
		/// </summary>
		[DefaultSerialization("ViewSettings"),
		StorageVersion("3.5.11.0"), StorageIgnorable]
		[DefaultDuplication(DuplicationMethod.Deep)]
		protected IRemoteTargetVisualizationViewSettings _viewSettings;

		/// <summary>
		/// Default constructor
		/// </summary>
		public RemoteTargetVisualizationClientObject()
			: base()
		{
			// A fresh object starts with its own view settings, so ViewSettings is not null until
			// deserialization replaces the field.
			_viewSettings = new RemoteTargetVisualizationViewSettings();
		}

		/// <summary>
		/// Gets the view settings
		/// </summary>
		public IRemoteTargetVisualizationViewSettings ViewSettings
		{
			get
			{
				return _viewSettings;
			}
		}

		/// <summary>
		/// Returns the namespace guid handled by this instance.
		/// </summary>
		/// <returns>Returns a valid guid or Guid.Empty if the instance does not have a specific namespace.</returns>
		public override Guid Namespace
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
			get { return ((TypeGuidAttribute)typeof(RemoteTargetVisualizationClientObject).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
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
		public override string GetContentString(ref long nPosition, ref int nLength, bool bWord)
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
		/// Checks if this instance accepts a new child object (embedded object) of the given type.
		/// </summary>
		public override bool AcceptsChildObject(System.Type childObjectType)
		{
			// Child types are not filtered here; the shared helper accepts every type.
			return RemoteTargetVisuCommon.AcceptsChildObject(childObjectType);
		}

		/// <summary>
		/// Checks if this instance accepts being a child object of the given object.
		/// </summary>
		public override bool AcceptsParentObject(IObject parentObject)
		{
			// The same parent rules are used by the factory, so creation and later checks agree.
			return RemoteTargetVisuCommon.AcceptsParentObject(parentObject);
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
		public override int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			// Returns 0 or -1 by the same rules as AcceptsParentObject, ignoring childObjects.
			return RemoteTargetVisuCommon.CheckRelationships(parentObject, childObjects);
		}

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

		/// <summary>
		/// Gets the contribution to the language model
		/// </summary>
		public string GetLanguageModel()
		{
			// This object adds nothing to the language model; it is a provider only so that its
			// parent gets updated.
			return string.Empty;
		}

		/// <summary>
		/// Indicates whether the 'visualization download' needs to be there so that it can be used by the IVisualizationClientObject2.
		/// </summary>
		public override bool RequiresDownloadedVisualization
		{
			get { return true; }
		}

		/// <summary>
		/// Returns the current search-able text
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			LList<SearchableTextBlock> vecResult = new LList<SearchableTextBlock>();
			VisualSourcePosition pos = new VisualSourcePosition();
			// The position is built as a visu client position so that Replace and GetContentString
			// can decode it again.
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
				// A non-negative length shorter than the current name means part of it is replaced; otherwise
				// the whole name is overwritten.
				if (nLength >= 0 && nLength < ViewSettings.StartVisu.Length)
				{
					// use LONG mask for reading an internal position in Short (ProgramPartID)
					short nOffset;
					long nProgramPart;

					// The offset of the match inside the name is held in the low part of the
					// position and split off here.
					PositionHelper.SplitPosition(nPosition, out nProgramPart, out nOffset);


					// partial name replacement
					stReplacement = ViewSettings.StartVisu.Remove(nOffset, nLength).
						Insert(nOffset, stReplacement);
				}

				// Positions that are not start visu positions leave the settings unchanged.
				ViewSettings.StartVisu = stReplacement;
				return;
			}
		}
	}
}
