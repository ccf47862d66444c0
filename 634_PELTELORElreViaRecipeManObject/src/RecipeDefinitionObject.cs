/*
 * Stores a recipe definition (its variables, its recipes and the state of its id generator) as a
 * persistent object, and turns it into an XML language model of IEC structured text.
 * GetLanguageModel creates one LanguageModelHelper and asks it for the interface and body strings
 * of a function block, its FillDescription, Read, Write, Compare and UpdateFromDescription
 * methods, a Name property, a values-init function and a data-sources program, wrapping each in
 * CreatePou, CreateMethod or CreateProperty. The order of those requests matters: the recipe
 * interface getter computes the array-optimisation state (hashtables and the list of user-defined
 * type blocks) that every later body reads, and each getter clears the helper's shared
 * StringBuilder. The object also serves find and replace over variable names, bounds and recipe
 * values, refreshing the types of renamed variables once the replace run ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// An object to store RecipeDefinition together with Recipes and RecipeVariables.
	/// This class is used in conjunction with the class RecipeManObject (in RecipeManObject.cs)
	/// </summary>
	[TypeGuid("{6B3DFB6A-1865-4356-A39B-1FE0EF89651C}")]
	[StorageVersion("3.3.0.0")]
	public class RecipeDefinitionObject : GenericObject2, IRecipeDefinitionObject3, IRefactoringCommandContext,
		 INotifyAfterFindReplaceEndAction, ILanguageModelProviderWithDependencies, IFindReplace
	{
		/// <summary>
		///  The object guid namespace for this type.
		/// </summary>
		internal static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

		/// <summary>
		/// Not serialised; set through the MetaObject property. GetLanguageModel and
		/// ApplicationGuid throw while it is null, and GetRefactoringContext then reports no
		/// context.
		/// </summary>
		private IMetaObject _metaObject;

		/// <summary>
		/// Stores the state of the unique id generator.
		/// </summary>
		[DefaultSerialization("UniqueIdGenerator")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private string UniqueIdGeneratorString
		{
			// The generator state is persisted as a string under the name UniqueIdGenerator, so
			// ids handed out before saving are not issued again after loading.
			get
			{
				return _idGen.StoreToString();
			}
			set
			{
				_idGen.RestoreFromString(value);
			}
		}

		/// <summary>
		/// Single source of ids for recipes and variables; CreateRecipe, CreateVariable and NextId
		/// each consume one value through GetNext(true).
		/// </summary>
		private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

		/// <summary>
		/// The list of the recipes.
		/// </summary>
		[DefaultSerialization("Recipes")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private RecipeList _recipes = new RecipeList();

		/// <summary>
		/// The list of RecipeVariables.
		/// </summary>
		[DefaultSerialization("RecipeVariables")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private RecipeVariableList _recipeVariables = new RecipeVariableList();

		/// <summary>
		/// No longer in use, use name based guid instead
		/// </summary>
		[Obsolete("No longer in use, use name based guid instead")]
		[DefaultSerialization("LMGuids")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private LanguageModelGuidHelper _lmGuids = new LanguageModelGuidHelper();

		/// <summary>
		/// Helper class for array optimizations.
		/// </summary>
		internal class ArrayInfo
		{
			/// <summary>
			/// Dimension ranges of one optimisable array, the largest byte length of a child path
			/// (used to size the generated name-string array) and a validity flag. The only
			/// construction in this class passes true for that flag.
			/// </summary>
			private List<ArrayDimension> _dimensions;
			private bool _bCorrect;
			private int _iMaxStringSize;

			/// <summary>
			/// The dimension list is kept by reference, not copied.
			/// </summary>
			public ArrayInfo(List<ArrayDimension> dimensions, int iMaxStringSize, bool bCorrect)
			{
				_dimensions = dimensions;
				_iMaxStringSize = iMaxStringSize;
				_bCorrect = bCorrect;
			}

			public List<ArrayDimension> Dimensions
			{
				get { return _dimensions; }
			}
			public int MaxStringSize
			{
				get { return _iMaxStringSize; }
			}
			public bool Correct
			{
				get { return _bCorrect; }
			}
		}

		/// <summary>
		/// Helper class for array optimizations.
		/// </summary>
		internal class ArrayDimension
		{
			/// <summary>
			/// A dimension starts with the given bounds; AddChildToDimensions widens the upper
			/// bound as further children are seen.
			/// </summary>
			public ArrayDimension(int iLowerBound, int iUpperBound)
			{
			    _iLowerBound = iLowerBound;
				_iUpperBound = iUpperBound;
				// The current position starts at the lower bound.
				_iCurrentPos = _iLowerBound;
			}

			public int UpperBound
			{
				get { return _iUpperBound; }
				set { _iUpperBound = value; }
			}

		    private int _iUpperBound;

		    public int LowerBound
			{
				get { return _iLowerBound; }
				set { _iLowerBound = value; }
			}

		    private int _iLowerBound;

		    public int CurrentPos
			{
				get { return _iCurrentPos; }
				set { _iCurrentPos = value; }
			}

		    private int _iCurrentPos;

            /// <summary>
            /// Inclusive element count, e.g. bounds 2..5 give 5 + 1 - 2 = 4.
            /// </summary>
            public int Elements
            {
                get { return _iUpperBound + 1 - _iLowerBound; }
            }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public RecipeDefinitionObject()
		{
			// Sets the parent of both lists and attaches the recipes to the variable list;
			// AfterDeserialize and AfterClone repeat the same three steps so the links also hold
			// for restored and cloned instances.
			this._recipes.ParentObject = this;
			this._recipeVariables.ParentObject = this;

			this._recipes.AttachToVariableList(this._recipeVariables);
		}

		/// <summary>
		/// Creates a new recipe.
		/// </summary>
		/// <param name="stName">The name of the recipe</param>
		/// <remarks>The created Recipe object is NOT added to the list!
		/// Use MyRecipeDef.Recipes.Add();
		/// </remarks>
		/// <seealso cref="IRecipe"/>
		public IRecipe CreateRecipe(string stName)
		{
			// A null name is rejected; the new recipe shares this object's variable list and takes
			// the next id from the generator.
			if (stName == null)
			{
				throw new ArgumentNullException("stName");
			}

			return new Recipe(stName, this._recipeVariables, this._idGen.GetNext(true));
		}

		/// <summary>
		/// Creates a new RecipeVariable.
		/// </summary>
		/// <remarks>The created RecipeVariable object is NOT added to the list!
		/// Use MyRecipeDef.Variables.Add();
		/// </remarks>
		/// <seealso cref="IRecipeVariable"/>
		public IRecipeVariable CreateVariable()
		{
			// Reads MetaObject.ObjectGuid, so MetaObject must already be set; the variable also
			// takes the next id from the generator.
			return new RecipeVariable(this._idGen.GetNext(true))
			{
				DefinitionObjectGuid = this.MetaObject.ObjectGuid
			};
		}

		#region internal
		internal long NextId()
		{
			// Consumes an id; callers that only need the value still advance the generator.
			return this._idGen.GetNext(true);
		}
		#endregion internal

		#region IRecipeDefinitionObject3

		/// <summary>
		/// The Recipe list of this recipe description object
		/// </summary>
		/// <seealso cref="IRecipeList"/>
		public IRecipeList Recipes { get { return this._recipes; } }

		/// <summary>
		/// The variable list of this recipe description object
		/// </summary>
		/// <seealso cref="IRecipeVariableList"/>
		public IRecipeVariableList Variables { get { return this._recipeVariables; } }

		/// <summary>
		/// Returns a ISourcePositionHelper instance for this recipe definition object.
		/// </summary>
		/// <returns>An ISourcePositionHelper object</returns>
		public ISourcePositionHelper SourcePositionHelper 
		{ 
			get 
			{
				// Returns a new helper on every access.
				return new SourcePositionHelperImpl(this);
			} 
		}

		/// <summary>
		/// Creates online access object.
		/// </summary>
		public IRecipeDefinitionOnlineAccess CreateOnlineAccess()
		{
			// Each call creates a new access object bound to this definition.
			return new RecipeDefinitionOnlineAccess(this);
		}

		/// <summary>
		/// Creates file access object.
		/// </summary>
		public IRecipeDefinitionFileAccess CreateFileAccess()
		{
			return new RecipeDefinitionFileAccess(this);
		}

		/// <summary>
		/// Creates unique IDs for all recipe variables in UniqueIdGenerator
		/// starting with the highest ID in the list.
		/// </summary>
		public void CreateUniqueIDsForRecipeVariables()
		{
		    // Two passes make variable ids unique. The first finds the highest id (0 when the list
		    // is empty) and the generator is advanced until it yields a value not below it; the
		    // second keeps the first variable with each id and gives every repeat a fresh id from
		    // NextId.
		    var hashtable = new Hashtable();
		    var newIndex = 0;
			
            foreach (var var in Variables)
			{
				// Every variable is cast to RecipeVariable, so the list must hold only that class.
				newIndex = Math.Max(((RecipeVariable)var).Id, newIndex);
			}

			// let UniqueIdGenerator generate up to newIndex (exclusive)
            for (var i = (int)NextId(); i < newIndex; i = (int)NextId()) { }

			// first, let's check the duplicates
			hashtable.Clear();
			// Example: ids 3, 7, 7 give a highest id of 7; after the generator has passed 7, the
			// third variable, a repeat of 7, receives a new id while the first two keep theirs.
			foreach (var var in Variables)
			{
                // The hashtable holds only ids already seen in this pass; its values are unused.
                var rv = (RecipeVariable)var;
                // exist already, we need another one
				if (!hashtable.ContainsKey(rv.Id))
				{
					// exist NOT already
					hashtable.Add(rv.Id, null);
				}
				else
				{
					// The new id is truncated to int when stored.
					rv.Id = (int)NextId();
				}
			}
		}

		#endregion IRecipeDefinitionObject3

		#region IRecipeDefinitionObject2

		/// <inheritdoc />
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			// The relationship check is delegated entirely to Common.
			return Common.CheckRelationShipRecipeDefinition(parentObject, childObjects);
		}
		
		/// <inheritdoc />
		public bool CanRename
		{
			get { return true; }
		}

		#endregion IRecipeDefinitionObject2

		#region IRecipeDefinitionObject

		/// <summary>
		/// Indicates, if childs can be added to this recipe definition object.
		/// IRecipeDefinitionObject objects will never accepts child objects.
		/// </summary>
		/// <param name="childObjectType">The type of the child to be inserted</param>
		/// <returns>True, if childs can be added</returns>
		public bool AcceptsChildObject(Type childObjectType)
		{
			// Always false: a recipe definition never accepts child objects.
			return false;
		}

		/// <summary>
		/// The POU name space GUID for the language model.
		/// </summary>
		public Guid Namespace
		{
			get { return GUID_POUNAMESPACE; }
		}

		/// <summary>
		/// This function is called when an object is renamed.
		/// </summary>
		public void HandleRenamed()
		{
		}

		/// <summary>
		/// Returns the name and the type of an object and its parents as a string
		/// </summary>
		/// <param name="nPosition">The position of an object in a source text.</param>
		/// <returns>A string with the name and the type of an object and its parents</returns>
		public string GetPositionText(long nPosition)
		{
			SourcePositionTool sourcePos = new SourcePositionTool(nPosition);
			// The position text is produced by SourcePositionTool from the raw position.
			return sourcePos.GetPositionText(this);
		}

		/// <summary>
		/// The reference to the meta object. Note: This property is not persistent.
		/// </summary>
		/// <seealso cref="IMetaObject"/>
		public IMetaObject MetaObject
		{
			get
			{
				// Plain getter; the setter below also pushes the new object guid to the variables.
				return this._metaObject;
			}
			set
			{
				// Every variable's DefinitionObjectGuid is overwritten with the new object guid;
				// setting null leaves the variables unchanged.
				this._metaObject = value;

				if (MetaObject != null)
				{
					foreach (RecipeVariable var in this._recipeVariables)
					{
						var.DefinitionObjectGuid = this.MetaObject.ObjectGuid;
					}
				}
			}
		}

		/// <summary>
		/// Checks if the given name is valid for this object. If the object contains relative links,
		/// it is possible that these links get renamed, depending on the result of this method.
		/// </summary>
		/// <param name="stName">New name of the object</param>
		/// <returns>True = renaming is possible</returns>
		public bool CheckName(string stName)
		{
			// Rejects names that are not valid identifiers or are backtick identifiers, then three
			// reserved names compared case-insensitively, e.g. "RecipeManager" returns false while
			// "MyRecipes" returns true.
			if (!Common.IsValidIdentifier(stName) || Common.IsBacktickIdentifier(stName))
			{
				return false;
			}

			if (stName.ToUpperInvariant() == "RECIPEDEFINITION"
				|| stName.ToUpperInvariant() == "RECIPEMANAGER"
				|| stName.ToUpperInvariant() == "RECIPEDESCRIPTION")
			{
				return false;
			}

			return true;
		}

        /// <summary>
        /// enumerates all child EmbeddedObjects of this object
        /// </summary>
        /// <returns>"this" object has no child EmbeddedObjects: This method returns null.</returns>
        public IEmbeddedObject[] EmbeddedObjects
		{
			// Always null, so callers must handle null rather than an empty array.
			get { return null; }
		}

        /// <summary>
        /// UniqueIdGenerator Component
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
		{
			// Exposes the same generator instance that CreateRecipe and CreateVariable draw from.
			get { return this._idGen; }
		}

		#endregion

		#region IFindReplace

		/// <summary>
		/// Returns the value of the specified part of the object
		/// </summary>
		/// <param name="nPosition">The position of the part (don't care, if length is 0)</param>
		/// <param name="nLength">Length, Length==0 means: Return the text at nPosition</param>
		/// <param name="bWord">True,if the full identifier should be searched for</param>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			long nPos;
			short nSubPos;
			// The combined position holds a source position and a sub-position, which here is the
			// character offset inside the text that the source position selects.
			PositionHelper.SplitPosition(nPosition, out nPos, out nSubPos);
			
			SourcePositionTool sourcePos = new SourcePositionTool(nPos);

			// The text for the position comes from SourcePositionTool, e.g. a variable name or a
			// recipe value.
			string stText = sourcePos.GetContent(this);
		    
			// No text gives an empty string, and nPosition and nLength are left unchanged.
			if (stText == null || stText.Length == 0) return string.Empty;

			// A length of zero means the caller wants the text at the position rather than a given
			// span.
			if (nLength == 0)
			{
				if (bWord)
				{
					// In word mode the word around the sub-position is found and the ref
					// parameters are rewritten, so the caller learns the span that was matched.
					int iStart = TextUtilities.FindWordStart(stText, nSubPos);
					int iEnd = TextUtilities.FindWordEnd(stText, nSubPos);

					// The new position keeps the source position and replaces the sub-position
					// with the word start.
					nPosition = PositionHelper.CombinePosition(nPos, (short)iStart);
					nLength = iEnd - iStart;

					Debug.Assert(stText.Length > iStart && iStart + nLength <= stText.Length);
					return stText.Substring(iStart, nLength);
				}
				else
				{
					// Without word mode the whole text of that part is returned.
					return stText;
				}
			}
			else
			{
				Debug.Assert(stText.Length > nSubPos && nSubPos + nLength <= stText.Length);
				// With a length, the span starts at the sub-position; the assert states that it
				// must lie inside the text.
				return stText.Substring(nSubPos, nLength);
			}
		}

		/// <summary>
		/// Indicates, if Find and Replace is allowed for this object.
		/// </summary>
		/// <param name="parentObject"> Object holds object implements IRecipeDefinitionObject(or child object of that object).</param>
		/// <returns>True, if Find and Replace is allowed.</returns>
		public bool AcceptsParentObject(IObject parentObject)
		{
			// The parent check is delegated to Common with the flag set to true.
			return Common.AcceptsParentObjectRecipeDef(parentObject, true);
		}

		/// <summary>
		/// Gets the searchable text blocks of the recipe objects.
		/// </summary>
		/// <returns>The a array of searchable text blocks.</returns>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			// Builds one block per variable holding its variable name, type text and display name,
			// a second block for its bounds when it has any, and one block per recipe with its
			// name and non-empty values.
			ArrayList list = new ArrayList();

			// variables
			foreach (IRecipeVariable var in this._recipeVariables)
			{
				// One position tool is reused: its VariableInfo is changed before each AddText, so
				// each text in the block carries the position of its own field.
				SourcePositionTool spt = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.VariableName);
				SearchableTextBlockHelper helper = new SearchableTextBlockHelper();
				helper.AddText(var.VariableName, spt.Position);
				spt.VariableInfo = VariablePositionInfo.VariableType;
				helper.AddText(var.TypeAsString, spt.Position);
				spt.VariableInfo = VariablePositionInfo.Name;
				helper.AddText(var.Name, spt.Position);
				list.Add(helper.GetTextBlock());

				// Bounds go in their own block; a variable without a Boundaries object contributes
				// only the first block.
				if (var.Boundaries != null)
				{
					SearchableTextBlockHelper boundHelper = new SearchableTextBlockHelper();
					spt.VariableInfo = VariablePositionInfo.MinValue;
					boundHelper.AddText(var.Boundaries.LowerBound, spt.Position);
					spt.VariableInfo = VariablePositionInfo.MaxValue;
					boundHelper.AddText(var.Boundaries.UpperBound, spt.Position);
					list.Add(boundHelper.GetTextBlock());
				}
			}

			// recipes
			foreach (IRecipe recipe in Recipes)
			{
				// The recipe name and its values share one block, each value with its own position
				// created by CreateForRecipe.
				SourcePositionTool spt = SourcePositionTool.CreateForRecipeName(recipe);
				SearchableTextBlockHelper helper = new SearchableTextBlockHelper();
				helper.AddText(recipe.Name, spt.Position);
				for (int i = 0; i < recipe.RecipeValues.Length; i++)
				{
					var recipeValue = recipe.RecipeValues[i];
					// Null or empty values are skipped, so their positions never appear in the
					// search.
					if (recipeValue.Value != null && recipeValue.Value.Length>0)
					{
						spt = SourcePositionTool.CreateForRecipe(recipe, i);
						helper.AddText(recipe.RecipeValues[i].Value, spt.Position);
					}
				}
				list.Add(helper.GetTextBlock());
			}

			// The ArrayList is copied into a typed array of the same length.
			SearchableTextBlock[] ret = new SearchableTextBlock[list.Count];
			list.CopyTo(ret);

			return ret;
		}

		/// <summary>
		/// Replaces the given text with the given replacement text.
		/// </summary>
		/// <param name="nPosition">The position in the text where to replace.</param>
		/// <param name="nLength">The length of the replaced text.</param>
		/// <param name="stReplacement">The replacement text.</param>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			long nPos;
			short nSubPos;
			// Splits the position the same way as GetContentString; the sub-position is the offset
			// of the replaced span inside the text.
			PositionHelper.SplitPosition(nPosition, out nPos, out nSubPos);

			// Resolves which variable or recipe, and which part of it, the position refers to.
			ISourcePositionInfo obj = this.SourcePositionHelper.GetPositionInfo(nPos);

			if (obj.Variable != null)
			{
				IRecipeVariable variable = obj.Variable;
				switch (obj.VariableDetails)
				{
					case VariablePositionInfo.VariableName:
						// Renamed variables are remembered so UpdateObjectAfterFindReplace can
						// refresh their types once the whole replace run is over; the list is
						// created on first use.
						if (this._changeRecipeVariableIds == null)
						{
							this._changeRecipeVariableIds = new List<int>();
						}
						// Only variables implementing IRecipeVariable6 expose an id, so only they
						// are recorded.
						if (variable is IRecipeVariable6)
						{
							this._changeRecipeVariableIds.Add(((IRecipeVariable6)variable).Id);
						}
						// GetReplacement splices stReplacement into the old name at the
						// sub-position over nLength characters.
						variable.VariableName = Common.GetReplacement(variable.VariableName, nSubPos, nLength, stReplacement);
						break;
					case VariablePositionInfo.MinValue:
						// Bound replacements rely on the variable having a Boundaries object, as
						// stated by the assert.
						Debug.Assert(variable.Boundaries != null);
						variable.Boundaries.LowerBound = Common.GetReplacement(variable.Boundaries.LowerBound, nSubPos, nLength, stReplacement);
						break;
					case VariablePositionInfo.MaxValue:
						Debug.Assert(variable.Boundaries != null);
						variable.Boundaries.UpperBound = Common.GetReplacement(variable.Boundaries.UpperBound, nSubPos, nLength, stReplacement);
						break;
					// Other parts of a variable, such as its type or display name, are not changed
					// here.
					default:
						break;
				}
			}
			else if (obj.Recipe != null)
			{
				IRecipe recipe = obj.Recipe;
				// Recipe names are never replaced; only a value whose index lies inside the value
				// array is changed.
				if (!obj.RecipeName && obj.RecipeValueNumber >= 0 && obj.RecipeValueNumber < recipe.RecipeValues.Length)
				{
					IRecipeValue recipeValue = recipe.RecipeValues[obj.RecipeValueNumber];
					recipeValue.Value = Common.GetReplacement(recipeValue.Value, nSubPos, nLength, stReplacement);
				}
			}
		}

        /// <summary>
        /// Ids of variables renamed during the current find-and-replace run; filled lazily by
        /// Replace and reset to null by UpdateObjectAfterFindReplace.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        private List<int> _changeRecipeVariableIds;

	    /// <summary>
		/// Update the object after search and replace is finished.
		/// </summary>
		/// <returns>
		/// If the object was changed by this method <c>True</c> is returned otherwise <c>False</c>.
		/// </returns>
		public bool UpdateObjectAfterFindReplace()
		{
			// Returns true whenever at least one id was recorded, even when none of those
			// variables still exists.
			bool bChanged = false;

			if (_changeRecipeVariableIds != null && _changeRecipeVariableIds.Count > 0)
			{
				bChanged = true;
				foreach (var id in _changeRecipeVariableIds)
				{
					// A variable removed since the replace, or one not implementing
					// IRecipeVariable6, gives null and is skipped.
					var var6 = _recipeVariables.GetVariableById(id) as IRecipeVariable6;
					if (var6 != null)
					{
						var6.UpdateVariableType();
					}
				}
			}

            // Reset so the next run starts with an empty record.
            _changeRecipeVariableIds = null;
			return bChanged;
		}
		#endregion IFindReplace

		#region IRefactoringCommandContext

		/// <summary>
		/// Returns the refactoring context of this object.
		/// </summary>
		public RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out string stDescription)
		{
			// With a meta object the context is the object guid and name; without one, an empty
			// guid, an empty description and None.
			if (_metaObject != null)
			{
				signatureGuid = _metaObject.ObjectGuid;
				stDescription = _metaObject.Name;
				return RefactoringContextType.ObjectProvidingLanguageModel;
			}
			signatureGuid = Guid.Empty;
			stDescription = "";
			return RefactoringContextType.None;
		}

		#endregion IRefactoringCommandContext

		#region ILanguageModelProvider

		/// <summary>
		/// Generates the language model of this recipe definition.
		/// </summary>
		/// <returns>The language model as xml string.</returns>
		public string GetLanguageModel()
		{
			// The language model needs the meta object for every guid and name, so generation
			// fails early without it.
			if (_metaObject == null)
			{
				throw new InvalidOperationException("This object does not belong to a meta object.");
			}
			// When the parent recipe manager does not keep recipes in the PLC, an empty string is
			// returned instead of XML.
			if (PreventLanguageModel)
			{
				return string.Empty;
			}

			// Throws when no application guid can be found for the object.
			Guid gdApplication = ApplicationGuid;
#pragma warning disable 618
			LanguageModelUtilities.CleanObsoleteLanguageModel(_lmGuids.GuidValues, _metaObject.ProjectHandle);
#pragma warning restore 618

			var stringWriter = new StringWriter();
			var xmlWriter = new XmlTextWriter(stringWriter);
			// The root element names the application and the object; every POU, method and
			// property below is written inside it.
			xmlWriter.WriteStartElement("language-model");
			xmlWriter.WriteAttributeString("application-id", gdApplication.ToString());
			xmlWriter.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());

			// The data-sources program name is derived from the object guid, so it stays the same
			// across regenerations.
			string stDSPrgName = SafeGetDataSourcesAwarenessPrgName();
			var lmh = new LanguageModelHelper(this);
			// The helper constructor builds the variable tree and reads compiler defines; the same
			// helper serves all the interface and body strings below.
			string stPrecompileErrors = lmh.CheckForPrecompileErrors();
			Debug.Assert(stPrecompileErrors != null);

			// On newer compilers, precompile errors lead to a stub model whose function-block body
			// holds the error text, instead of the full model.
			if (CompilerVersions.GE_34_0_0 && stPrecompileErrors.Length > 0)
			{
				CreatePrecompileErrorLanguageModel(xmlWriter, stDSPrgName, lmh, stPrecompileErrors);
			}
			else
			{
				// The function block uses the object guid as id. Its interface is requested before
				// every other helper string because RecipeInterface computes the
				// array-optimisation state that the later bodies read.
				CreatePou(xmlWriter, _metaObject.Name + Common.RECIPEDEF_FB_EXTENSION, _metaObject.ObjectGuid, lmh.RecipeInterface, lmh.RecipeBody);
				// The data-sources program is only generated for compiler versions that include
				// data-sources awareness.
				if (Common.CompilerVersionIncludesDataSourcesAwareness)
				{
					CreatePou(xmlWriter, stDSPrgName, LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Methods.DataSourcesAwarenewssPrgNamePrefix),
						lmh.DataSourcesPrgInterface(stDSPrgName), lmh.DataSourcesPrgBody(stDSPrgName));
				}
				// FillDescription must be generated before its optimised companion: the
				// companion's body is the code that FillDescriptionBody collected in the helper's
				// optimised buffer.
				CreateMethod(xmlWriter, Methods.FillDescription, lmh.FillDescriptionInterface, lmh.FillDescriptionBody);
				CreateMethod(xmlWriter, Methods.FillDescriptionUserdefTypeOptimized, lmh.FillDecriptionUserdefTypeOptimizedInterface, lmh.FillDecriptionUserdefTypeOptimizedBody);
				CreateMethod(xmlWriter, Methods.Read, lmh.ReadInterface, lmh.ReadBody(stDSPrgName));
				CreateMethod(xmlWriter, Methods.Write, lmh.WriteInterface, lmh.WriteBody(stDSPrgName));

				// The parent object is read to find out whether recipes should be compared.
				var recipeManager = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid).Object as IRecipeManObject2;
				if (recipeManager != null)
				{
					// The Compare method id is derived from the object guid and the function-block
					// name plus "Compare"; when comparing is off, any language model stored under
					// that id is removed.
					Guid gdCompare = LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, _metaObject.Name + Common.RECIPEDEF_FB_EXTENSION + Methods.Compare);
					var storageSettings = recipeManager.StorageSettings as IRecipeManagerStorageSettings5;
					if (storageSettings != null && storageSettings.CompareRecipes)
					{
						CreateMethod(xmlWriter, gdCompare, Methods.Compare, lmh.CompareInterface, lmh.CompareBody(stDSPrgName));
					}
					else
					{
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_metaObject.ProjectHandle, gdCompare);
					}
				}

				// As with FillDescription, the optimised companion body comes from the buffer
				// filled by UpdateFromDescriptionBody, so the order of these two calls must be
				// kept.
				CreateMethod(xmlWriter, Methods.UpdateFromDescription, lmh.UpdateFromDescriptionInterface, lmh.UpdateFromDescriptionBody);
				CreateMethod(xmlWriter, Methods.UpdateFromDescriptionUserdefTypeOptimized, lmh.UpdateFromDescriptionUserdefTypeOptimizedInterface, lmh.UpdateFromDescriptionUserdefTypeOptimizedBody);
				// The Name getter is always generated; the setter only on compilers at or above
				// 33.1.10.
				CreateProperty(xmlWriter, Methods.Name, lmh.NameInterfaceGetName, lmh.NameBodyGetName, false);
				if (CompilerVersions.GE_33_1_10)
				{
					CreateProperty(xmlWriter, Methods.Name, lmh.NameInterfaceSetName, lmh.NameBodySetName, true);
				}
				// The values-init function gets a name-based id from the object guid and the
				// ValuesInit constant.
				CreatePou(xmlWriter, LanguageModelHelper.ValueInitFunction(_metaObject.Name), LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Methods.ValuesInit),
					lmh.RecipeInitInterface, lmh.RecipeInitBody);
			}

			// Closes the root element; the writer is closed before the string is read so all
			// content is flushed into the StringWriter.
			xmlWriter.WriteEndElement();
			xmlWriter.Close();
			return stringWriter.ToString();
		}

		/// <summary>
		/// True only on compilers at or above 34.1 when the parent is an IRecipeManObject3 whose
		/// RecipesInPlc is false; any other parent never prevents generation.
		/// </summary>
		private bool PreventLanguageModel
		{
			get
			{
				if (CompilerVersions.GE_34_1)
				{
					var recipeManager = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid).Object as IRecipeManObject3;
					if (recipeManager != null && !recipeManager.RecipesInPlc)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Writes the same POUs and methods as the full model, but with minimal interfaces and
		/// empty bodies; the error text becomes the body of the function block so the compiler
		/// reports it there.
		/// </summary>
		private void CreatePrecompileErrorLanguageModel(XmlTextWriter xmlwriter, string stDSPrgName, LanguageModelHelper lmh, string stPrecompileErrors)
		{
			string stFbName = _metaObject.Name + Common.RECIPEDEF_FB_EXTENSION;
			CreatePou(xmlwriter, stFbName, _metaObject.ObjectGuid,
				string.Format("\r\n{{implicit}}\r\nFUNCTION_BLOCK {0} IMPLEMENTS IRecipe\r\nVAR_INPUT\r\n\t{{attribute 'property'}}\r\n\tName : STRING;\r\n\t{1} : STRING;\r\nEND_VAR", stFbName, LanguageModelHelper.NAMEVAR),
				stPrecompileErrors);
			CreateMethod(xmlwriter, Methods.FillDescription, lmh.FillDescriptionInterface, string.Empty);
			CreateMethod(xmlwriter, Methods.Read, lmh.ReadInterface, string.Empty);
			CreateMethod(xmlwriter, Methods.Write, lmh.WriteInterface, string.Empty);

			// Compare is declared only when the parent's storage settings ask for comparing, as in
			// the full model.
			var recipeManager = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid).Object as IRecipeManObject2;
			if (recipeManager != null)
			{
				var storageSettings = recipeManager.StorageSettings as IRecipeManagerStorageSettings5;
				if (storageSettings != null && storageSettings.CompareRecipes)
				{
					CreateMethod(xmlwriter, Methods.Compare, lmh.CompareInterface, string.Empty);
				}
			}

			// The UpdateFromDescription interface is formatted here with the library's
			// RecipeDescription type name.
			CreateMethod(xmlwriter, Methods.UpdateFromDescription,
				string.Format("\r\nMETHOD {0} : BOOL \r\nVAR_INPUT \r\n\tdesc : REFERENCE TO {1}; \r\nEND_VAR", Methods.UpdateFromDescription,
					LibraryIdentifiersFactory.CreateLibraryIdentifiers(_metaObject).RecipeDescription),
				string.Empty);
			CreateProperty(xmlwriter, Methods.Name, lmh.NameInterfaceGetName, string.Empty, false);
			CreateProperty(xmlwriter, Methods.Name, lmh.NameInterfaceSetName, string.Empty, true);
			// Stub values-init program and data-sources program keep the same name-based ids as in
			// the full model.
			CreatePou(xmlwriter, LanguageModelHelper.ValueInitFunction(_metaObject.Name), LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Methods.ValuesInit),
				"{implicit}PROGRAM " + LanguageModelHelper.ValueInitFunction(_metaObject.Name), string.Empty);
			CreatePou(xmlwriter, stDSPrgName, LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Methods.DataSourcesAwarenewssPrgNamePrefix),
				"{implicit}PROGRAM " + stDSPrgName, string.Empty);
		}

		/// <summary>
		/// The objects whose language model has to be updated together with this one.
		/// </summary>
		public Guid[] ObjectsToUpdate
		{
			get
			{
				// Names the parent object as the one object whose language model is updated
				// together with this one.
				Guid[] objects = new Guid[1];
				Debug.Assert(_metaObject != null);
				objects[0] = _metaObject.ParentObjectGuid;
				return objects;
			}
		}

		/// <inheritdoc />
		public override void AfterDeserialize()
		{
			// Re-establishes the parent links and the attachment of recipes to variables after
			// loading, in the same order as the constructor.
			base.AfterDeserialize();
			this._recipeVariables.ParentObject = this;
			this._recipes.ParentObject = this;
			this._recipes.AttachToVariableList(this._recipeVariables);
		}

		/// <inheritdoc />
		public override void AfterClone()
		{
			// Same wiring for a cloned instance, so the clone's lists point to the clone rather
			// than to the source.
			base.AfterClone();
			this._recipeVariables.ParentObject = this;
			this._recipes.ParentObject = this;
			this._recipes.AttachToVariableList(this._recipeVariables);
		}

		private string SafeGetDataSourcesAwarenessPrgName()
		{
			// Prefix plus the name-based guid in "N" format (32 hexadecimal digits, no
			// separators), so the same object always gets the same program name.
			return Methods.DataSourcesAwarenewssPrgNamePrefix
				+ LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Methods.DataSourcesAwarenewssPrgNamePrefix).ToString("N");
		}

		private Guid ApplicationGuid
		{
			get
			{
				// Throws when there is no meta object, and throws again when the application guid
				// resolves to Guid.Empty.
				if (_metaObject == null)
				{
					throw new InvalidOperationException("This object does not belong to a meta object.");
				}
				Guid gdApplication = Common.GetApplicationGuid(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
				if (gdApplication == Guid.Empty)
				{
					throw new InvalidOperationException("RecipeDefinition.ApplicationGuid, Application not found");
				}
				return gdApplication;
			}
		}

		private void CreateMethod(XmlWriter writer, string stName, string stInterface, string stBody)
		{
			// Method ids are name-based guids from the object guid and the method name, so
			// regenerating the model reuses the same ids.
			CreateMethod(writer, LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, stName), stName, stInterface, stBody);
		}

		private void CreateMethod(XmlWriter writer, Guid lmGuid, string stName, string stInterface, string stBody)
		{
			// Each method element carries its own id, the id of the owning POU (the object guid)
			// and its name.
			writer.WriteStartElement("method");
			writer.WriteAttributeString("id", XmlConvert.ToString(lmGuid));
			writer.WriteAttributeString("pou-id", XmlConvert.ToString(_metaObject.ObjectGuid));
			writer.WriteAttributeString("name", stName);
			string stAttributes = string.Empty;
			// On compilers at or above 35.8 the no-analysis attribute is prepended to the
			// interface.
			if (CompilerVersions.GE_V35_8)
			{
				stAttributes += "{attribute 'no-analysis'}\r\n";
			}
			writer.WriteElementString("interface", stAttributes + stInterface);
			writer.WriteElementString("body", stBody);
			writer.WriteEndElement();
		}

		/// <summary>
		/// The getter and setter share the name "Name" but get distinct ids, because the setter's
		/// guid is built from the name with "SET" appended.
		/// </summary>
		private void CreateProperty(XmlWriter writer, string stName, string stInterface, string stBody, bool bSet)
		{
			writer.WriteStartElement("method");
			string stGuidName = stName;
			if (bSet)
			{
				stGuidName += "SET";
			}
			writer.WriteAttributeString("id", XmlConvert.ToString(LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, stGuidName)));
			writer.WriteAttributeString("pou-id", XmlConvert.ToString(_metaObject.ObjectGuid));
			writer.WriteAttributeString("name", stName);
			string stAttributes = string.Empty;
			if (CompilerVersions.GE_V35_8)
			{
				stAttributes += "{attribute 'no-analysis'}\r\n";
			}
			stAttributes += "{attribute 'property'}\r\n{attribute 'hide'}";
			string stFullInterface = "{implicit on}\r\n" + stAttributes + stInterface + "\r\n{implicit off}";
			writer.WriteElementString("interface", stFullInterface);
			writer.WriteElementString("body", stBody);
			writer.WriteEndElement();
		}

		/// <summary>
		/// A POU element has no pou-id attribute; its id is passed in by the caller.
		/// </summary>
		private void CreatePou(XmlWriter writer, string stName, Guid gd, string stInterface, string stBody)
		{
			writer.WriteStartElement("pou");
			writer.WriteAttributeString("id", XmlConvert.ToString(gd));
			writer.WriteAttributeString("name", stName);
			string stAttributes = string.Empty;
			if (CompilerVersions.GE_V35_8)
			{
				stAttributes += "{attribute 'no-analysis'}\r\n";
			}
			writer.WriteElementString("interface", stAttributes + stInterface);
			writer.WriteElementString("body", stBody);
			writer.WriteEndElement();
		}

		private string MessageGuidPragma
		{
			get
			{
				Guid gd = Guid.Empty;
				if (_metaObject != null)
				{
					gd = _metaObject.ObjectGuid;
				}
				return string.Format("{{messageguid '{0}'}}\n", gd);
			}
		}

		/// <summary>
		/// Builds the structured-text interface and body strings. Each getter clears and reuses one
		/// StringBuilder, so every result must be taken before the next getter runs, and
		/// RecipeInterface must run first to fill the array-optimisation state.
		/// </summary>
		internal class LanguageModelHelper
		{
			/// <summary>
			/// Name of the function-block variable that stores the recipe name, read and written by
			/// the Name property methods.
			/// </summary>
			public const string NAMEVAR = "_stName";
			
			private readonly RecipeDefinitionObject _obj;

			/// <summary>
			/// Shared output buffer; Clear empties it at the start of most getters.
			/// </summary>
			private readonly StringBuilder _sbTemp = new StringBuilder();
			/// <summary>
			/// Collects the FillDescription and UpdateFromDescription code for user-defined type
			/// blocks; the optimised companion methods return its contents.
			/// </summary>
			private readonly StringBuilder _sbOptimized = new StringBuilder();
			/// <summary>
			/// Maps a type string to the name of its temporary pointer variable so each type is
			/// declared once; several getters clear it before refilling.
			/// </summary>
			private readonly Hashtable _htTypePointers = new Hashtable();
			private readonly ILibraryIdentifiers _identifiers;

			/// <summary>
			/// Root nodes of the structured variable tree; node lookups search these when the
			/// previous node gives no hit.
			/// </summary>
			private readonly IEnumerable<IRecipeVariableTreeTableNode> _RootNodes = null;

			/// <summary>
			/// Array parent node to the index of the variable at which the array was declared; the
			/// bodies use it to name the arrays.
			/// </summary>
			private Hashtable _htDeclaredArrays;
			/// <summary>
			/// Array parent node to its ArrayInfo, or to null when its dimensions could not be
			/// derived.
			/// </summary>
			private Hashtable _htNodeToArrayDimensions;
			/// <summary>
			/// Array parents that must not be optimised; checked before any other state.
			/// </summary>
			private Hashtable _htInvalidArrays;
			/// <summary>
			/// Array parents already finished while walking the variables; seeing one of them again
			/// marks it invalid.
			/// </summary>
			private Hashtable _htUsedArrays;
			/// <summary>
			/// Offset from a variable's position to its index inside the array parent, set by
			/// SetArrayGenerationState.
			/// </summary>
			private int _iArrayOffset;
			private string _stVarNameArray = string.Empty;
			private string _stVarNameArrayCopy = string.Empty;
			/// <summary>
			/// Used to measure name lengths in bytes; switched to UTF-8 when that compile option is
			/// set.
			/// </summary>
			private Encoding _encoding = Encoding.Default;
			/// <summary>
			/// Maximum members per generated FOR loop of a user-defined type block; can be
			/// overridden by a compiler define.
			/// </summary>
			private uint _uiOptimizeMaxUserdefVars = 5000;
			/// <summary>
			/// User-defined type blocks registered while the interface is generated; the bodies
			/// look up variable positions in them.
			/// </summary>
			private readonly List<UserdefTypeOptimization> _userdefTypeOptimizations = new List<UserdefTypeOptimization>();

			private const string RemoteVarsArrayName = "remote_vars";
			private const string RemoteVarsStructName = "remote_vars_all";

			public LanguageModelHelper(RecipeDefinitionObject obj)
			{
				Debug.Assert(obj != null && obj.MetaObject != null);
				this._obj = obj;

				this._identifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers(obj.MetaObject);

				// The tree builder is initialised with this object, and its root nodes are kept
				// for all later lookups.
				IStructuredTreeBuilder treeBuilder = APEnvironment.StructuredTreeBuilder;
				treeBuilder.Initialize(this._obj);
				_RootNodes = treeBuilder.RootNodes;

				InitOptimizeMaxUserdefVars(obj.MetaObject.ProjectHandle, obj.MetaObject.ObjectGuid);

				// The UTF8Encoding option is read through reflection; when the property does not
				// exist or is false, the default encoding stays.
				var currentCompilerOption = APEnvironment.LMServiceProvider.ConfigurationService.CompileOptions;
				var pi = currentCompilerOption.GetType().GetProperty("UTF8Encoding", typeof(bool));
				if (pi != null && Convert.ToBoolean(pi.GetValue(currentCompilerOption)))
				{
					_encoding = Encoding.UTF8;
				}
			}

			/// <summary>
			/// Reads the REC_OPTIMIZE_MAX_USERDEF_VARS define; a missing, empty or non-numeric
			/// value keeps 5000. With 0 the per-member counter, which is compared after
			/// incrementing, never matches, so all members share one loop.
			/// </summary>
			void InitOptimizeMaxUserdefVars(int iProjectHandle, Guid gdObject)
			{
				var gdApp = Common.GetApplicationGuid(iProjectHandle, gdObject);
				string stValue;
				uint uiValue;

				if (LanguageModelUtilities.IsCompilerDefineSet("REC_OPTIMIZE_MAX_USERDEF_VARS",iProjectHandle, gdApp, true, out stValue) && !string.IsNullOrEmpty(stValue))
				{
					if (uint.TryParse(stValue, out uiValue))
					{
						_uiOptimizeMaxUserdefVars = uiValue;
					}
				}
			}
			/// <summary>
			/// Set all recipe in this recipe description for the optimized code generation
			/// </summary>
			public void SetAllForOptimizedCodeGeneration()
			{
				// Walks all variables in order and calls IsArrayVariable in init mode to fill the
				// array tables. Variables without IRecipeVariable3 or without a tree node leave
				// the previous node unchanged, and the return value is not used here.
				var variables = _obj.Variables;
				IRecipeVariableTreeTableNode prevVarNode = null;

				for (int i = 0; i < variables.Count; i++)
				{
					var rv = variables[i] as IRecipeVariable3;
					if (rv != null)
					{
						// The previous node serves as a hint: its next sibling is tried before the
						// whole tree is searched.
						var varNode = FindNodeMain(rv, prevVarNode);

						if (varNode != null)
						{
							IsArrayVariable(varNode, prevVarNode, rv, true);
							prevVarNode = varNode;
						}
					}
				}
			}

			/// <summary>
			/// Generates the local implementation variables of the recipe description for compiler versions from 3.5.9 on.
			/// </summary>
			public string RecipeInterfaceGE359
			{
				get
				{
					// Resets all array state, so each call starts from scratch and every later
					// body depends on the latest call.
					Clear();
					_htTypePointers.Clear();
					_htDeclaredArrays = new Hashtable();
					_htNodeToArrayDimensions = new Hashtable();
					_htInvalidArrays = new Hashtable();
					_htUsedArrays = new Hashtable();
					var sbRelevalent = new StringBuilder();

					// The function block implements IRecipe, plus the compare interface when the
					// parent's storage settings ask for comparing.
					string interfaceToImplement = _identifiers.IRecipe;
					var obj = APEnvironment.ObjectMgr.GetObjectToRead(_obj.MetaObject.ProjectHandle,
						_obj.MetaObject.ParentObjectGuid).Object as IRecipeManObject2;
					if (obj != null)
					{
						var storageSettings = obj.StorageSettings as IRecipeManagerStorageSettings5;
						
						if (storageSettings != null && storageSettings.CompareRecipes)
						{
							interfaceToImplement += $@", {_identifiers.IRecipeWithCompare}";
						}
					}
					_sbTemp.Append("{implicit on}");
					_sbTemp.AppendFormat(
						"{0}\r\nFUNCTION_BLOCK {1} IMPLEMENTS {2}\r\n",_obj.MessageGuidPragma, _obj.MetaObject.Name + Common.RECIPEDEF_FB_EXTENSION, interfaceToImplement);
					_sbTemp.Append("VAR\r\n");
					// The name string holds at least 40 characters: a longest recipe name of 25
					// gives STRING(40), one of 60 gives STRING(60).
					_sbTemp.AppendFormat("{0} : STRING({1});\r\n", NAMEVAR, Math.Max(MaxRecipeNameLength, 40));
					// Must run before GenerateRecipeInterfaceVars, whose non-init IsArrayVariable
					// calls only answer from the tables filled here.
					SetAllForOptimizedCodeGeneration();

					GenerateRecipeInterfaceVars(sbRelevalent);

					_sbTemp.Append("END_VAR\r\n");
					// The Name input is declared with the property attribute outside implicit
					// mode.
					_sbTemp.Append("VAR_INPUT\r\n{attribute 'property'}\r\n{implicit off}\r\nName : STRING;\r\nEND_VAR\r\n");

					var stHelper = sbRelevalent.ToString();
					// A VAR_STAT block is written only when name-string arrays were declared.
					if (!string.IsNullOrEmpty(stHelper))
					{
						_sbTemp.AppendFormat("VAR_STAT\r\n{0}END_VAR\r\n",stHelper);
					}
					return _sbTemp.ToString();
				}
			}
			/// <summary>
			/// Declares min/max variables for each variable covered by a user-defined type block,
			/// over the range from startIndex up to but not including endIndexNotIncluded.
			/// </summary>
			private void GenerateRecipeInterfaceMinMaxVarsForOptimizedUserDefArray(IRecipeVariableList vars, int startIndex, int endIndexNotIncluded)
			{
				for (int j = startIndex; j < endIndexNotIncluded; j++)
				{
					var @var = vars[j];
					var sptType = SourcePositionTool.CreateForVariable(@var, VariablePositionInfo.VariableType);
					GenerateRecipeInterfaceMinMaxVars(j, @var, sptType);
				}
			}

			/// <summary>
			/// Declares the implementation variables in variable order: a user-defined type block
			/// as member arrays, a scalar array once per parent, otherwise a plain variable and its
			/// copy. Every variable also gets its min/max declarations.
			/// </summary>
			private void GenerateRecipeInterfaceVars(StringBuilder sbHelp)
			{
				var vars = this._obj.Variables;
				IRecipeVariableTreeTableNode prevVarNode = null;
				int varOffsetOptimized = 0;

				for (int i = 0; i < vars.Count; i++)
				{
					var @var = vars[i];
					var sptType = SourcePositionTool.CreateForVariable(@var, VariablePositionInfo.VariableType);

					// Block detection is tried only when no skip count is pending from an earlier
					// failed detection.
					if (varOffsetOptimized == 0)
					{
						int startPosition = i;
						int special = i;
						UserdefTypeOptimization userdefTypeOptimization;
						int varsToOptimize;

						// On success i has been moved past the block. Example: a block covering
						// variables 4 to 9 leaves i at 10; min/max are declared for 4 to 9, i is
						// stepped back to 9, and the loop's increment resumes at 10.
						if (BuildArrayOfUserdefTypeOptimizations(ref i, @var, out userdefTypeOptimization,
								out varsToOptimize))
						{
							GenerateRecipeInterfaceVarNamesForUserDefArrayOptimization(sbHelp, userdefTypeOptimization,
								ref special);
							GenerateRecipeInterfaceMinMaxVarsForOptimizedUserDefArray(vars, startPosition, i);
							i--;
							continue;
						}
						// On failure the detection reports how many following variables belong to
						// the same prefix; those variables skip the detection while the count is
						// decremented.
						varOffsetOptimized = varsToOptimize;
					}
					else
						varOffsetOptimized--;

					var varOp = @var as IRecipeVariable3;
					if (varOp != null)
					{
						// prevVarNode is updated before the check, but the previous-node argument
						// only matters in init mode, which this call does not use.
						var varNode = FindNodeMain(varOp, prevVarNode);
						prevVarNode = varNode;
						if (varNode != null && IsArrayVariable(varNode, prevVarNode, varOp, false))
						{
							// Scalar arrays are declared on their first element only; later
							// elements find their parent in _htDeclaredArrays.
							GenerateRecipeInterfaceVarNamesForScalarArrayOptimization(sbHelp, i, @var, varNode);
						}
						else
						{
							GenerateRecipeInterfaceVarNamesRegularily(i, @var, sptType);
						}
					}
					// Min/max declarations follow the variable declaration for plain and array
					// variables alike.
					GenerateRecipeInterfaceMinMaxVars(i, @var, sptType);
					_sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
				}
			}

			private void GenerateRecipeInterfaceVarNamesForUserDefArrayOptimization(StringBuilder sbHelp,
				UserdefTypeOptimization userdefTypeOptimization, ref int iVarPosIn)
			{
				int iMaxStringSize = 0;
				// Array names use numbers starting at the block's first variable position.
				var iVarName = userdefTypeOptimization.PosStart;

				// A block with inner structure is declared piecewise; a flat block is registered
				// for the bodies and declared as member arrays.
				if (userdefTypeOptimization.UseInner)
				{
					GenerateRecipeInterfaceVarNamesForUserDefArrayOptimizationInner(sbHelp, userdefTypeOptimization, ref iVarPosIn,
						ref iMaxStringSize, ref iVarName);
				}
				else
				{
					_userdefTypeOptimizations.Add(userdefTypeOptimization);
					GenerateUserdefTypeOpt(sbHelp, userdefTypeOptimization, ref iVarName, ref iMaxStringSize);
				}
			}

			/// <summary>
			/// Walks the inner entries in order. A string list stands for plain variables declared
			/// one by one from the running variable position; a nested block is declared as arrays
			/// and moves the position past elements × members variables, e.g. indices 0..2 with 3
			/// members skip 9.
			/// </summary>
			private void GenerateRecipeInterfaceVarNamesForUserDefArrayOptimizationInner(StringBuilder sbHelp,
				UserdefTypeOptimization userdefTypeOptimization, ref int iVarPosIn, ref int iMaxStringSize, ref int iVarName)
			{
				int iVarPos = userdefTypeOptimization.PosStart;
				var vars = _obj.Variables;

				foreach (object obj in userdefTypeOptimization.InnerOptimizations)
				{
					List<string> innerList = obj as List<string>;
					if (innerList != null)
					{
						foreach (string str in innerList)
						{
							var @var = vars[iVarPos];
							var sptType = SourcePositionTool.CreateForVariable(@var, VariablePositionInfo.VariableType);

							// Plain entries are declared like regular variables but under the
							// running position number.
							_sbTemp.Append("{attribute 'suspend_strict'}\r\n");
							_sbTemp.Append("{attribute 'noinit'}\r\n");
							_sbTemp.AppendFormat("{0} : {1}{2};\r\n", VarName(iVarPos), sptType.PositionPragma, @var.TypeAsString);
							_sbTemp.Append("{attribute 'noinit'}\r\n");
							_sbTemp.AppendFormat("{0} : {1}{2};\r\n", CopyVarName(iVarPos), sptType.PositionPragma, @var.TypeAsString);
							iVarPos++;
							iVarName++;
							iVarPosIn++;
						}
					}
					else
					{
						var listUserdef = obj as UserdefTypeOptimization;
						if (listUserdef != null)
						{
							// Nested arrays are numbered after the position of their first
							// variable.
							iVarName = iVarPos;
							if (listUserdef.UseInner == false)
							{
								GenerateUserdefTypeOpt(sbHelp, listUserdef, ref iVarName, ref iMaxStringSize);
								// Both positions advance by the number of variables the nested
								// block stands for.
								iVarPos += ((listUserdef.EndIndex + 1 - listUserdef.StartIndex) * listUserdef.Userdef.Count);
								iVarPosIn += ((listUserdef.EndIndex + 1 - listUserdef.StartIndex) * listUserdef.Userdef.Count);
							}
							else
							{
								// An inner block with its own structure recurses with a copy of
								// the position, which is written back afterwards.
								int iHelp = iVarPos;
								GenerateRecipeInterfaceVarNamesForUserDefArrayOptimization(sbHelp, listUserdef, ref iHelp);
								iVarPos = iHelp;
							}
						}
					}
				}

				// Flat nested blocks are registered only after all declarations, so the bodies
				// find them through IsUserdefTypeOptimization.
				foreach (object obj in userdefTypeOptimization.InnerOptimizations)
				{
					var list = obj as UserdefTypeOptimization;
					if (list != null && list.UseInner == false)
					{
						_userdefTypeOptimizations.Add(list);
					}
				}
			}

			/// <summary>
			/// First computes the largest byte length of VarName + EndIndex + "2" + member over all
			/// members, then declares per member a value array, a copy array and a name-string
			/// array, each over StartIndex..EndIndex.
			/// </summary>
			private void GenerateUserdefTypeOpt(StringBuilder sbHelp, UserdefTypeOptimization userdefTypeOptimization,
				ref int iVarName, ref int iMaxStringSize)
			{
				foreach (var userdef in userdefTypeOptimization.Userdef)
				{
					// Example in a single-byte encoding: VarName "rec.a[", EndIndex 12 and member
					// ".x" give "rec.a[122.x", 11 bytes, so the string arrays become STRING(12).
					// The maximum is shared with the caller through ref.
					var iLen = _encoding.GetBytes(userdefTypeOptimization.VarName + userdefTypeOptimization.EndIndex.ToString() +
					           2.ToString() + userdef.Member).Length;
					iMaxStringSize = Math.Max(iMaxStringSize, iLen);
				}
				foreach (UserdefTypeToOptimize userdef in userdefTypeOptimization.Userdef)
				{
					// Each member gets consecutive numbers, e.g. var_4 and var_4_copy, then var_5
					// and var_5_copy; the names are stored on the member for the bodies.
					userdef.VarName = VarName(iVarName);
					userdef.CopyVarName = CopyVarName(iVarName);
					_sbTemp.Append("{attribute 'suspend_strict'}\r\n");
					_sbTemp.Append("{attribute 'noinit'}\r\n");
					_sbTemp.AppendFormat("{0} : ARRAY [{1}..{2}] OF {3};\r\n", userdef.VarName, userdefTypeOptimization.StartIndex, userdefTypeOptimization.EndIndex, userdef.Type);
					_sbTemp.Append("{attribute 'noinit'}\r\n");
					_sbTemp.AppendFormat("{0} : ARRAY [{1}..{2}] OF {3};\r\n", userdef.CopyVarName, userdefTypeOptimization.StartIndex, userdefTypeOptimization.EndIndex, userdef.Type);

					// The name strings go to the VAR_STAT buffer passed in, not to the main
					// declaration buffer.
					string stName = string.Format("var_{0}_strings", iVarName);
					userdef.VarNameStrings = stName;

					sbHelp.Append("{attribute 'noinit'}\r\n");
					sbHelp.Append(string.Format("{0} : ARRAY [{1}..{2}] OF STRING({3});\r\n", stName, userdefTypeOptimization.StartIndex, userdefTypeOptimization.EndIndex,
						iMaxStringSize + 1));
					
					// The counter is shared through ref, so numbers stay unique across several
					// blocks.
					iVarName++;
				}
			}

			/// <summary>
			/// Declares the value array and copy array of a scalar array once per parent node, with
			/// 1 to 3 dimensions from its ArrayInfo, plus a name-string array with one entry per
			/// child. IsArrayVariable returns false when the ArrayInfo is missing, so info is set
			/// here.
			/// </summary>
			private void GenerateRecipeInterfaceVarNamesForScalarArrayOptimization(StringBuilder sbHelp, int i, IRecipeVariable var, IRecipeVariableTreeTableNode varNode)
			{
				if (!_htDeclaredArrays.ContainsKey(varNode.RecipeVariableParent))
				{
					var info = _htNodeToArrayDimensions[varNode.RecipeVariableParent] as ArrayInfo;
					List<ArrayDimension> dimensions = info.Dimensions;
					int iChildCount = varNode.RecipeVariableParent.ChildCount;
						
					_sbTemp.Append("{attribute 'suspend_strict'}\r\n");
					_sbTemp.Append("{attribute 'noinit'}\r\n");
					
					if (dimensions.Count == 1)
					{
						// Example: dimensions 1..2 and 1..3 of INT give var_i : ARRAY [1..2, 1..3]
						// OF INT, where i is the position of the first element.
						_sbTemp.AppendFormat("{0} : ARRAY [{1}..{2}] OF {3};\r\n", VarName(i), dimensions[0].LowerBound, dimensions[0].UpperBound, var.TypeAsString);
					}
					else if (dimensions.Count == 2)
					{
						_sbTemp.AppendFormat("{0} : ARRAY [{1}..{2}, {3}..{4}] OF {5};\r\n"
							, VarName(i), dimensions[0].LowerBound, dimensions[0].UpperBound, dimensions[1].LowerBound, dimensions[1].UpperBound, var.TypeAsString);
					}
					else if (dimensions.Count == 3)
					{
						_sbTemp.AppendFormat("{0} : ARRAY [{1}..{2}, {3}..{4}, {5}..{6}] OF {7};\r\n"
							, VarName(i), dimensions[0].LowerBound, dimensions[0].UpperBound, dimensions[1].LowerBound, dimensions[1].UpperBound
							, dimensions[2].LowerBound, dimensions[2].UpperBound, var.TypeAsString);
					}
					
					_sbTemp.Append("{attribute 'noinit'}\r\n");
					if (dimensions.Count == 1)
					{
						_sbTemp.AppendFormat("{0} : ARRAY [{1}..{2}] OF {3};\r\n", CopyVarName(i), dimensions[0].LowerBound, dimensions[0].UpperBound, var.TypeAsString);
					}
					else if (dimensions.Count == 2)
					{
						_sbTemp.AppendFormat("{0} : ARRAY [{1}..{2}, {3}..{4}] OF {5};\r\n"
							, CopyVarName(i), dimensions[0].LowerBound, dimensions[0].UpperBound, dimensions[1].LowerBound, dimensions[1].UpperBound, var.TypeAsString);
					}
					else if (dimensions.Count == 3)
					{
						_sbTemp.AppendFormat("{0} : ARRAY [{1}..{2}, {3}..{4}, {5}..{6}] OF {7};\r\n"
							, CopyVarName(i), dimensions[0].LowerBound, dimensions[0].UpperBound, dimensions[1].LowerBound, dimensions[1].UpperBound
							, dimensions[2].LowerBound, dimensions[2].UpperBound, var.TypeAsString);
					}
					
					if (_htNodeToArrayDimensions.ContainsKey(varNode.RecipeVariableParent))
					{
						// The name strings are indexed 0..ChildCount-1 and sized to the longest
						// child path in bytes plus one.
						string stName = string.Format("var_{0}_strings", i);
						sbHelp.Append("{attribute 'noinit'}\r\n");
						sbHelp.AppendFormat("{0} : ARRAY [0..{1}] OF STRING({2});\r\n", stName, iChildCount - 1, info.MaxStringSize + 1);
					}
					// Recording the declaring position makes later elements skip declaration and
					// tells the bodies which array names to use.
					_htDeclaredArrays.Add(varNode.RecipeVariableParent, i);
				}
			}

			private void GenerateRecipeInterfaceVarNamesRegularily(int i, IRecipeVariable var, SourcePositionTool sphType)
			{
				_sbTemp.Append("{attribute 'suspend_strict'}\r\n");
				_sbTemp.Append("{attribute 'noinit'}\r\n");
				_sbTemp.AppendFormat("{0} : {1}{2};\r\n", VarName(i), sphType.PositionPragma, var.TypeAsString);
				_sbTemp.Append("{attribute 'noinit'}\r\n");
				_sbTemp.AppendFormat("{0} : {1}{2};\r\n", CopyVarName(i), sphType.PositionPragma, var.TypeAsString);
			}

			private void GenerateRecipeInterfaceMinMaxVars(int i, IRecipeVariable var, SourcePositionTool sphType)
			{
				// BOUNDARIES
				IRecipeVariableBoundaries boundaries = var.Boundaries;
				// Nothing is declared unless both bound strings are non-null; then min and max
				// variables are declared only for the non-empty bounds.
				if (boundaries != null && boundaries.LowerBound != null && boundaries.UpperBound != null)
				{
					if (boundaries.LowerBound.Length > 0 || boundaries.UpperBound.Length > 0)
					{
						// From compiler 33.1 on, one temporary pointer per type is shared
						// (deduplicated through _htTypePointers); before that, one pointer per
						// variable.
						if (CompilerVersions.GE_33_1)
						{
							if (!_htTypePointers.ContainsKey(var.TypeAsString))
							{
								_htTypePointers.Add(var.TypeAsString, TempPointerTypeName(var.TypeAsString));
								_sbTemp.AppendFormat("{0} : POINTER TO {1};\r\n", TempPointerTypeName(var.TypeAsString), var.TypeAsString);
							}
						}
						else
						{
							_sbTemp.AppendFormat("{0} : POINTER TO {1};\r\n", TempPointerName(i), var.TypeAsString);
						}
					}
					if (boundaries.LowerBound.Length > 0)
					{
						_sbTemp.AppendFormat("{0} : {1}{2};\r\n", MinVarName(i), sphType.PositionPragma, var.TypeAsString);
					}
					if (boundaries.UpperBound.Length > 0)
					{
						_sbTemp.AppendFormat("{0} : {1}{2};\r\n", MaxVarName(i), sphType.PositionPragma, var.TypeAsString);
					}
				}
			}

			/// <summary>
			/// iIndex points just past a '['. Example: "a.b[3].c" with iIndex 4 gives stArrayStart
			/// "a.b[3]", stArrayStartWithoutIndex "a.b[" and index 3. A comma inside the brackets
			/// sets bMoreThanOneDimension and the parse fails.
			/// </summary>
			private bool GetVarnameTokens(string stVarname, int iIndex, out string stArrayStart, out string stArrayStartWithoutIndex, out int iCurrentIndex, out bool bMoreThanOneDimension)
			{
				var sbTemp = new StringBuilder(100);
				bMoreThanOneDimension = false;

				sbTemp.Append(stVarname.Substring(0, iIndex));
				var iLast = stVarname.IndexOf(']', iIndex);
				sbTemp.Append(stVarname.Substring(iIndex, iLast + 1 - iIndex));

				var stToConvert = stVarname.Substring(iIndex, iLast - iIndex);
				if (stToConvert.Contains(","))
				{
					bMoreThanOneDimension = true;
				}

				bool bRet = Int32.TryParse(stToConvert, out iCurrentIndex);
				
				stArrayStart = sbTemp.ToString();
				stArrayStartWithoutIndex = stVarname.Substring(0, iIndex);
				return bRet;
			}

			/// <summary>
			/// Detects a top-level user-defined type block starting at iPos and, when a member
			/// itself holds an index, analyses its inner structure recursively. On success iPos has
			/// moved to the block end and the skip count is zero.
			/// </summary>
			private bool BuildArrayOfUserdefTypeOptimizations(ref int iPos, IRecipeVariable var, out UserdefTypeOptimization userdefTypeOptimization, out int iVarsToSkip)
			{
				userdefTypeOptimization = null;
				iVarsToSkip = 0;

				int iVarsToSkipHelp;
				int iPosStart = iPos;

				UserdefTypeOptimization userdefTypeOptimizationHelp;
				var vars = _obj.Variables;
				if (CheckForArrayOfUserdefType(ref iPos, var, out userdefTypeOptimizationHelp, out iVarsToSkipHelp))
				{
					iVarsToSkip = iVarsToSkipHelp;
					bool bInner = false;
					// The inner check is only attempted when a member carried a parsable
					// single-dimension index.
					if (userdefTypeOptimizationHelp.DeeperCheckPossible && iVarsToSkip == 0)
					{
						bInner = CheckForInnerArrayOfUserdefType(userdefTypeOptimizationHelp, vars, iPosStart, iPos);
					}
					if (bInner)
					{
						CheckForInnerArrayOfUserdefTypeRecursive(vars, userdefTypeOptimizationHelp);
					}
					userdefTypeOptimization = userdefTypeOptimizationHelp;
					return true;
				}
				else
				{
					iVarsToSkip = iVarsToSkipHelp;
					return false;
				}
			}

			/// <summary>
			/// Repeats the inner analysis for each nested block that allows it, then calls
			/// UserdefInnerCount on the block.
			/// </summary>
			private void CheckForInnerArrayOfUserdefTypeRecursive(IRecipeVariableList vars, UserdefTypeOptimization userdefTypeOptimization)
			{
				foreach (object obj in userdefTypeOptimization.InnerOptimizations)
				{
					var userdef = obj as UserdefTypeOptimization;
					if (userdef != null)
					{
						if (userdef.DeeperCheckPossible == false)
							continue;
						if (CheckForInnerArrayOfUserdefType(userdef, vars, userdef.PosStart, userdef.PosEnd))
						{
							CheckForInnerArrayOfUserdefTypeRecursive(vars, userdef);
						}
					}
				}
				userdefTypeOptimization.UserdefInnerCount();
			}

			/// <summary>
			/// True as soon as any inner entry is a nested block rather than a string list.
			/// </summary>
			private bool UserdefTypeOptimizationExists(UserdefTypeOptimization userdefTypeOptimization)
			{
				foreach (object obj in userdefTypeOptimization.InnerOptimizations)
				{
					if (obj is UserdefTypeOptimization)
						return true;
				}
				return false;
			}
			
			/// <summary>
			/// Splits the variables from iStart up to iEnd into plain runs and nested blocks. A
			/// name without another '[' after the prefix is plain; a nested index that does not
			/// form a block is kept as plain only if some nested block exists already, otherwise
			/// the whole inner analysis fails.
			/// </summary>
			private bool CheckForInnerArrayOfUserdefType(UserdefTypeOptimization userdefTypeOptimization, IRecipeVariableList vars, int iStart, int iEnd)
			{
				var stPrefix = userdefTypeOptimization.VarNamePrefix;
				object currentList = null;
				// InnerOptimizations is replaced on every call, so a failed analysis leaves the
				// entries gathered before it failed.
				userdefTypeOptimization.InnerOptimizations = new List<object>();

				for (int i = iStart; i < iEnd; i++)
				{
					var stVarName = vars[i].VariableName;
					// The search for a nested '[' starts one character past the prefix length.
					if (stVarName.IndexOf('[', stPrefix.Length + 1) < 0)
					{
						AddToStringList(userdefTypeOptimization, ref currentList, stVarName);
						continue;
					}
					if (!CheckForArrayOfUserdefTypeInner(ref i, stPrefix, stVarName, iEnd, ref currentList, userdefTypeOptimization))
					{
						if (UserdefTypeOptimizationExists(userdefTypeOptimization))
						{
							AddToStringList(userdefTypeOptimization, ref currentList, stVarName);
						}
						else
						{
							return false;
						}
					}
				}
				return true;
			}

			/// <summary>
			/// Like CheckForArrayOfUserdefType, but within the given range and appending the found
			/// block to the parent's inner entries. On success iCurrent is set one before the block
			/// end so the caller's loop increment lands on the first variable after it.
			/// </summary>
			private bool CheckForArrayOfUserdefTypeInner(ref int iCurrent, string stPrefix, string stVarName, int iEnd, ref object currentList, UserdefTypeOptimization userdefTypeOptimization)
			{
				var iIndex = stVarName.IndexOf('[', stPrefix.Length + 1);
				iIndex++;
				var iPosStart = iCurrent;

				string stArrayStart;
				string stArrayStartWithoutIndex;
				int iCurrentIndex;
				bool bMoreThanOneDimension;
				var bRet = GetVarnameTokens(stVarName, iIndex, out stArrayStart, out stArrayStartWithoutIndex, out iCurrentIndex, out bMoreThanOneDimension);
				
				if (bMoreThanOneDimension)
					return false;// only one dimensional arrays supported at the moment !

				var userdefTypeToOptimize = new List<UserdefTypeToOptimize>();
				var iStartIndex = iCurrentIndex;
				var iEndIndex = iStartIndex;
				
				var vars = _obj.Variables;
				var bDeeperCheckPossible = BuildUserdefTypeToOptimize(iCurrent, iEnd, stArrayStart, userdefTypeToOptimize, vars);
				if (bRet)
				{
					DetermineEndIndexOfUserdef(iCurrent, vars, iIndex, stArrayStartWithoutIndex, ref iCurrentIndex, userdefTypeToOptimize, ref iEndIndex);
				}
				if (iEndIndex > iStartIndex || (iEndIndex == iStartIndex && bDeeperCheckPossible))
				{
					// Example: iCurrent 10, indices 0..2 and 3 members give a block end of 10 + 3
					// × 3 = 19.
					var iPosEnd = iCurrent + (iEndIndex + 1 - iStartIndex) * userdefTypeToOptimize.Count;

					UserdefTypeOptimization userdefTypeToOpt = new UserdefTypeOptimization(iCurrent, iPosEnd, stArrayStartWithoutIndex, userdefTypeToOptimize, iStartIndex, iEndIndex);
					userdefTypeToOpt.VarNamePrefix = stArrayStart;
					userdefTypeToOpt.PosStart = iPosStart;
					userdefTypeToOpt.PosEnd = iPosEnd;
					userdefTypeToOpt.DeeperCheckPossible = bDeeperCheckPossible;
					currentList = userdefTypeToOpt;
					userdefTypeOptimization.InnerOptimizations.Add(currentList);

					iCurrent = iPosEnd - 1;
					return true;
				}
				return false;
			}

			/// <summary>
			/// Collects the consecutive variables from iCurrent whose names start with stArrayStart
			/// (e.g. "r[0]") as members, the member being the rest of the name (e.g. ".x"). Returns
			/// true once a member contains a parsable single-dimension index; only the first such
			/// member is examined.
			/// </summary>
			private bool BuildUserdefTypeToOptimize(int iCurrent, int iEnd, string stArrayStart, List<UserdefTypeToOptimize> userdefTypeToOptimize, IRecipeVariableList vars)
			{
				bool bCheckEndLoop = false;

				for (int i = iCurrent; i < iEnd; i++)
				{
					var @var = vars[i];
					var stVarName = @var.VariableName;
					if (!stVarName.StartsWith(stArrayStart))
					{
						break;
					}
					var stMemberName = stVarName.Substring(stArrayStart.Length);
					// IndexOf('[') > 0 ignores a bracket at the very start of the member text.
					if (stMemberName.IndexOf('[') > 0 && !bCheckEndLoop)
					{
						var iIndexHelp = stMemberName.IndexOf('[');
						iIndexHelp++;

						string stArrayStartHelp;
						string stArrayStartWithoutIndex;
						int iCurrentIndex;
						bool bMoreThanOneDimension;
						var bRetHelp = GetVarnameTokens(stMemberName, iIndexHelp, out stArrayStartHelp, out stArrayStartWithoutIndex, out iCurrentIndex, out bMoreThanOneDimension);
						if (!bMoreThanOneDimension && bRetHelp)
						{
							bCheckEndLoop = true;
						}
					}
					userdefTypeToOptimize.Add(new UserdefTypeToOptimize(stMemberName, @var.TypeAsString, @var));
				}
				return bCheckEndLoop;
			}

			/// <summary>
			/// Starts a new string list whenever the current entry is missing or a nested block, so
			/// plain runs between nested blocks stay separate and in order.
			/// </summary>
			private static void AddToStringList(UserdefTypeOptimization userdefTypeOptimization, ref object currentList, string stVarName)
			{
				List<string> list;
				if (currentList == null || currentList is UserdefTypeOptimization)
				{
					currentList = new List<string>();
					userdefTypeOptimization.InnerOptimizations.Add(currentList);
					list = (List<string>)currentList;
				}
				else
				{
					list = (List<string>)currentList;
				}
				list.Add(stVarName);
			}

			/// <summary>
			/// Example: "r[0].x", "r[0].y", "r[1].x", "r[1].y", "z" from iPos 0 gives members ".x"
			/// and ".y", end index 1 and block end 0 + 2 × 2 = 4, so iPos becomes 4. Names without
			/// '[' or with several dimensions are not blocks.
			/// </summary>
			private bool CheckForArrayOfUserdefType(ref int iPos, IRecipeVariable var, out UserdefTypeOptimization userdefTypeOptimization, out int iVarsToSkip)
			{
				var stVarname = var.VariableName;
				var iIndex = stVarname.IndexOf('[');
				userdefTypeOptimization = null;
				iVarsToSkip = 0;
				if (iIndex < 0)
				{
					return false;
				}

				iIndex++;
				string stArrayStart;
				string stArrayStartWithoutIndex;
				int iCurrentIndex;
				bool bMoreThanOneDimension;
				var bRet = GetVarnameTokens(stVarname, iIndex, out stArrayStart, out stArrayStartWithoutIndex, out iCurrentIndex, out bMoreThanOneDimension);			
	
				if (bMoreThanOneDimension)
					return false;// only one dimensional arrays supported at the moment !

				var userdefTypeToOptimize = new List<UserdefTypeToOptimize>();
				var iStartIndex = iCurrentIndex;
				var iEndIndex = iStartIndex;

				var vars = _obj.Variables;
				var bDeeperCheckPossible = BuildUserdefTypeToOptimize(iPos, vars.Count, stArrayStart, userdefTypeToOptimize, vars);
				// At least two members are required at top level; a single member is left to the
				// scalar-array path.
				if (userdefTypeToOptimize.Count < 2)
				{
					return false;
				}
				if (bRet)
				{
					DetermineEndIndexOfUserdef(iPos, vars, iIndex, stArrayStartWithoutIndex, ref iCurrentIndex, userdefTypeToOptimize, ref iEndIndex);
				}
				// A block needs at least two element indices, or a single one when a member holds
				// a nested index for the inner analysis.
				if (iEndIndex > iStartIndex || (iEndIndex == iStartIndex && bDeeperCheckPossible))
				{
					var iPosEnd = iPos + (iEndIndex + 1 - iStartIndex) * userdefTypeToOptimize.Count;
					userdefTypeOptimization = new UserdefTypeOptimization(iPos, iPosEnd, stArrayStartWithoutIndex, userdefTypeToOptimize, iStartIndex, iEndIndex);
					userdefTypeOptimization.PosStart = iPos;
					userdefTypeOptimization.PosEnd = iPosEnd;
					userdefTypeOptimization.DeeperCheckPossible = bDeeperCheckPossible;
					userdefTypeOptimization.VarNamePrefix = stArrayStart;
					iPos = iPosEnd;
					return true;
				}
				else
				{
					// On failure the caller skips the other members of this prefix instead of
					// retrying the detection on each of them.
					iVarsToSkip = userdefTypeToOptimize.Count - 1;
					return false;
				}
			}

			/// <summary>
			/// Accepts the group at i only when its index is the current index plus one and each of
			/// its variables has exactly the name prefix + index + "]" + member. On success the end
			/// index moves forward and i is left on the group's last variable.
			/// </summary>
			private bool CheckUserdef(int iNextIndex, IRecipeVariableList vars, ref int i, 
				string stArrayStartWithoutIndex, ref int iCurrentIndex, List<UserdefTypeToOptimize> userdefTypeToOptimize, ref int iEndIndex)
			{
				var bRetHelp = true;
				if (iNextIndex == (iCurrentIndex + 1))
				{
					var bLoop = true;
					for (int j = 0; j < userdefTypeToOptimize.Count; j++)
					{
						if (i < vars.Count)
						{
							var rv = vars[i++];
							var stHelp = rv.VariableName;
							userdefTypeToOptimize[j].AddRecipeVariable(rv);

							var stGeneratedLoopName = stArrayStartWithoutIndex + iNextIndex.ToString() + "]" +
							                          userdefTypeToOptimize[j].Member;
							if (!stHelp.Equals(stGeneratedLoopName))
							{
								bLoop = false;
							}
						}
						else
						{
							bLoop = false;
						}
					}
					if (bLoop)
					{
						iCurrentIndex++;
						iEndIndex = iCurrentIndex;
						// Stepping i back compensates the caller's loop increment, so the scan
						// resumes at the next group's first variable.
						i--; // [Q2.1-101]  vars[i] in loop may have no index at all leading to new index 0 -> many errors
					}
					else
					{
						bRetHelp = false;
					}
				}
				else
				{
					bRetHelp = false;
				}
				return bRetHelp;
			}

			/// <summary>
			/// Scans the groups after the first one (which starts at iPos + member count) until a
			/// name leaves the prefix or a group fails CheckUserdef; the index is read between
			/// iIndex and the next ']'. A non-numeric index parses as 0.
			/// </summary>
			private void DetermineEndIndexOfUserdef(int iPos, IRecipeVariableList vars, int iIndex, string stArrayStartWithoutIndex, ref int iCurrentIndex, List<UserdefTypeToOptimize> userdefTypeToOptimize, ref int iEndIndex)
			{
				for (int i = iPos + userdefTypeToOptimize.Count; i < vars.Count; i++)
				{
					var rv = vars[i];
					Int32 iHelpNextIndex = 0;
					var stVarName = rv.VariableName;
					if (!stVarName.StartsWith(stArrayStartWithoutIndex))
					{
						break;
					}
					var iLast = stVarName.IndexOf(']', iIndex);
					Int32.TryParse(stVarName.Substring(iIndex, iLast - iIndex), out iHelpNextIndex);
					var retHelp = CheckUserdef(iHelpNextIndex, vars, ref i, stArrayStartWithoutIndex,
						ref iCurrentIndex, userdefTypeToOptimize, ref iEndIndex);
					if (!retHelp)
					{
						break;
					}
				}
			}

			/// <summary>
			/// Generates the local implementation variables of the given recipe description.
			/// </summary>
			/// <returns>The local variables definition.</returns>
			public string RecipeInterface
			{
				// From compiler 35.9 on, the optimised interface is used; otherwise every variable
				// is declared plainly with a copy and its min/max variables.
				get
				{
					if (CompilerVersions.GE_V35_9)
					{
						return RecipeInterfaceGE359;
					}
					Clear();
					_htTypePointers.Clear();

					_sbTemp.Append("{implicit on}");
					_sbTemp.AppendFormat("{0}\r\nFUNCTION_BLOCK {1} IMPLEMENTS {2}\r\n", _obj.MessageGuidPragma, _obj.MetaObject.Name + Common.RECIPEDEF_FB_EXTENSION, _identifiers.IRecipe);
					_sbTemp.Append("VAR\r\n");
					// Same name-string sizing as the optimised interface: at least 40 characters.
					_sbTemp.AppendFormat("{0} : STRING({1});\r\n", NAMEVAR, Math.Max(MaxRecipeNameLength, 40));
					var vars = _obj.Variables;
					for (int i = 0; i < vars.Count; i++)
					{
						var @var = vars[i];
						var sphType = SourcePositionTool.CreateForVariable(@var, VariablePositionInfo.VariableType);
						
						if(CompilerVersions.GE_V35_9)
						{
							_sbTemp.Append("{attribute 'suspend_strict'}");
							_sbTemp.AppendLine();
						}
						_sbTemp.AppendFormat("{0} : {1}{2};\r\n", VarName(i), sphType.PositionPragma, @var.TypeAsString);
						_sbTemp.AppendFormat("{0} : {1}{2};\r\n", CopyVarName(i), sphType.PositionPragma, @var.TypeAsString);
						
						// Boundaries
						IRecipeVariableBoundaries boundaries = var.Boundaries;
						// Same bound rules as GenerateRecipeInterfaceMinMaxVars: both bound
						// strings must be non-null, and each non-empty one gets its own variable.
						if (boundaries != null && boundaries.LowerBound != null && boundaries.UpperBound != null)
						{
							if (boundaries.LowerBound.Length > 0 || boundaries.UpperBound.Length > 0)
							{
								if (CompilerVersions.GE_33_1)
								{
									if (!_htTypePointers.ContainsKey(var.TypeAsString))
									{
										_htTypePointers.Add(var.TypeAsString, TempPointerTypeName(var.TypeAsString));
										_sbTemp.AppendFormat("{0} : POINTER TO {1};\r\n", TempPointerTypeName(var.TypeAsString), var.TypeAsString);
									}
								}
								else
								{
									_sbTemp.AppendFormat("{0} : POINTER TO {1};\r\n", TempPointerName(i), var.TypeAsString);	
								}
							}
							if (boundaries.LowerBound.Length > 0)
							{
								_sbTemp.AppendFormat("{0} : {1}{2};\r\n", MinVarName(i), sphType.PositionPragma, var.TypeAsString);
							}
							if (boundaries.UpperBound.Length > 0)
							{
								_sbTemp.AppendFormat("{0} : {1}{2};\r\n", MaxVarName(i), sphType.PositionPragma, var.TypeAsString);
							}
						}
						_sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
					}
					_sbTemp.Append("END_VAR\r\n");
					_sbTemp.Append("VAR_INPUT\r\n{attribute 'property'}\r\n{implicit off}\r\nName : STRING;\r\nEND_VAR\r\n");

					return _sbTemp.ToString();
				}
			}

			/// <summary>
			/// Declares for each data-sources candidate a STRING sized to its name length and
			/// initialised to that name, then a remote_vars array with one entry per candidate
			/// (e.g. 3 candidates give [0..3 - 1]) and the struct that refers to it.
			/// </summary>
			private void AppendDataSourcesAwarenessDeclaration(StringBuilder sb, IRecipeVariableList vars)
			{
				Debug.Assert(sb != null);
				Debug.Assert(vars != null);

				var dataSourcesVariableCandidates = GetDatasourcesVariableCandidates(vars);

				for (int i = 0; i < dataSourcesVariableCandidates.Length; i++)
				{
					var variable = dataSourcesVariableCandidates[i].VariableName;
					sb.AppendLine(string.Format("{0} : STRING({1}) := '{2}';", InstancePathVarName(i), variable.Length, variable));
				}

				sb.AppendLine(string.Format("{0}: ARRAY[0..{1} - 1] OF {2};",  RemoteVarsArrayName, dataSourcesVariableCandidates.Length, _identifiers.RecipeRemoteVariable));
				sb.AppendLine(string.Format("{0}: {1};", RemoteVarsStructName, _identifiers.RecipeRemoteVariables));
			}

			/// <summary>
			/// From compiler 35.10 on, every variable is a candidate; before, only names starting
			/// with three dotted identifiers.
			/// </summary>
			private IRecipeVariable[] GetDatasourcesVariableCandidates(IRecipeVariableList vars)
			{
				Debug.Assert(vars != null);

				var retValList = new List<IRecipeVariable>();
				foreach (IRecipeVariable var in vars)
				{
					if (CompilerVersions.GE_V35_10 || GetDataserverPrefixStringIfPossible(var.VariableName) != null)
					{
						retValList.Add(var);
					}
				}

				return retValList.ToArray();
			}

			/// <summary>
			/// Reads three identifier-dot pairs with the shared scanner. Example: "A.B.C.d" gives
			/// "A.B.C"; "A.B" and "A.B.C" give null, because a dot must follow the third
			/// identifier.
			/// </summary>
			[Obsolete("Only for compatibiliy with code generation before 3.5.10")]
			private string GetDataserverPrefixStringIfPossible(string stInstancePath)
			{
				Debug.Assert(stInstancePath != null);

				s_Scanner.Initialize(stInstancePath);

				StringBuilder sbHelper = new StringBuilder();
				for (int i = 0; i < 3; i++)
				{
					IToken hlp;
					if (s_Scanner.GetNext(out hlp) != TokenType.Identifier)
					{
						return null;
					}
					sbHelper.Append(s_Scanner.GetTokenText(hlp));
					if (s_Scanner.GetNext(out hlp) != TokenType.Operator)
					{
						return null;
					}
					if (s_Scanner.GetOperator(hlp) != Operator.Dot)
					{
						return null;
					}
					
					if (i < 2)
					{
						sbHelper.Append(".");
					}
				}
				return sbHelper.ToString();
			}

			/// <summary>
			/// Generates the implementation of the given recipe description.
			/// </summary>
			/// <returns>The implementation of the recipe description.</returns>
			public string RecipeBody
			{
				get
				{
					// The function block body is empty; all behaviour lives in its methods.
					return string.Empty;
				}
			}

			/// <summary>
			/// Generates the FillDescription method interface.
			/// </summary>
			/// <returns>The string body.</returns>
			public string FillDescriptionInterface
			{
				// On 35.9 and later, the no_check attribute and the loop counters used by the
				// array loops are added.
				get
				{
					Clear();
					if(CompilerVersions.GE_V35_9)
					{
						_sbTemp.Append("{attribute 'no_check'}");
					}
					_sbTemp.AppendFormat("{0}{1}", _obj.MessageGuidPragma, string.Format(
							"METHOD FillDescription : BOOL\r\nVAR_INPUT\r\n\tdesc : REFERENCE TO {0};\r\nEND_VAR\r\nVAR\r\n", _identifiers.RecipeDescription));
					if(CompilerVersions.GE_V35_9)
					{
						_sbTemp.Append("diIndex : DINT;\r\n");
						_sbTemp.Append("diIndex1 : DINT;\r\n");
						_sbTemp.Append("diIndex2 : DINT;\r\n");
						_sbTemp.Append("diIndex3 : DINT;\r\n");
					}
					_sbTemp.Append("END_VAR\r\n");
					return _sbTemp.ToString();
				}
			}

			/// <summary>
			/// Parses a child's indices and checks them against the dimensions: the count must
			/// match, no index may be below a lower bound, and an index exactly one above an upper
			/// bound extends that bound. Example: [1..1],[1..1] with "x[2,1]" becomes
			/// [1..2],[1..1]. Bounds extended before a later failure stay extended.
			/// </summary>
			bool AddChildToDimensions(IRecipeVariableTreeTableNode node, IRecipeVariableTreeTableNode parent,
				List<ArrayDimension> dimensions)
			{
				// check if child has same array variations in variable name as given dimensions specify
				var stHelp = node.VariableName.Substring(node.VariableName.IndexOf('['));
				var stDimension = stHelp.Split(new char[] {'[', ']', ',', ' '}, StringSplitOptions.RemoveEmptyEntries);
				if (stDimension.Length != dimensions.Count)
				{
					return false;
				}
				int i;
				var j = 0;
				foreach (var st in stDimension)
				{
					if (int.TryParse(st, out i))
					{
						var dim = dimensions[j];
						if (dim.LowerBound > i)
						{
							return false;
						}
						if(dim.UpperBound == i - 1)
						{
							dim.UpperBound = dim.UpperBound + 1;
						}
						else if (i < dim.LowerBound || i > dim.UpperBound)
						{
							return false;
						}
					}
					else
					{
						return false;
					}
					j++;
				}
				return true;
			}

			/// <summary>
			/// True when a second ']' follows the first, e.g. "[1][2]" or "[1].a[2]".
			/// </summary>
			bool IsArrayOfArray(string stArray)
			{
				var iPos = stArray.IndexOf(']');
				return stArray.IndexOf(']', iPos + 1) > 0;
			}

			/// <summary>
			/// Check if array is correct
			/// x;
			/// x[1];
			/// x[2];
			/// [2..3]x[1];
			/// [2..3]x[2];
			/// [2..3]x[1,1];
			/// [2..3]x[2,1];
			/// [2..3]x[1,2];
			/// [2..3]x[2,2];
			/// </summary>
			bool GetArrayDimension(IRecipeVariableTreeTableNode node, IRecipeVariableTreeTableNode parent,
				List<ArrayDimension> dimensions,ref int iMaxStringSize)
			{
				// first check if first child belongs to parent
				var stHelp = node.VariableName.Substring(node.VariableName.IndexOf('['));
				string[] stDimension = stHelp.Split(new char[] {'[', ']', ',', ' '}, StringSplitOptions.RemoveEmptyEntries);
				if (stDimension.Length == 0 || stDimension.Length > 3)
				{
					return false;
				}
				if (stDimension.Length > 1 && IsArrayOfArray(stHelp))
				{
					return false;
				}
				int iHighest;
				foreach (var st in stDimension)
				{
					if (int.TryParse(st, out iHighest))
					{
						dimensions.Add(new ArrayDimension(iHighest, iHighest));
					}
					else
					{
						return false;
					}
				}
				var node2 = parent.GetRecipeVariableChild(0);
				if (node2 != node)
				{
					return false;
				}
				iMaxStringSize = Math.Max(iMaxStringSize, this._encoding.GetBytes(node2.VariablePathToNode).Length);
				for (int j = 1; j < parent.ChildCount; j++)
				{
					node2 = parent.GetRecipeVariableChild(j);
					iMaxStringSize = Math.Max(iMaxStringSize, this._encoding.GetBytes(node2.VariablePathToNode).Length);
					if (!AddChildToDimensions(node2, parent, dimensions))
					{
						return false;
					}
				}

				return true;
			}

			/// <summary>
			/// When the parent changes between consecutive nodes, the previous parent is marked as
			/// finished; with checkForArrayType this only happens when the previous node was an
			/// array child. A finished parent seen again is later made invalid by IsArrayVariable.
			/// </summary>
			private void CheckForChangedParent(IRecipeVariableTreeTableNode node, IRecipeVariableTreeTableNode prevNode, bool checkForArrayType)
			{
				Debug.Assert(node != null, "node != null");
				if (prevNode != null && prevNode.RecipeVariableParent != node.RecipeVariableParent && prevNode.RecipeVariableParent != null)
				{
					if (!checkForArrayType || prevNode.NodeType == StructuredNodeType.ArrayChildNode)
					{
						_htUsedArrays[prevNode.RecipeVariableParent] = null;
					}
				}
			}

			/// <summary>
			/// Checks whether the given variable can be generated as part of an optimized array definition.
			/// </summary>
			/// <param name="node">The tree node of the variable.</param>
			/// <param name="prevNode">The tree node of the previous variable.</param>
			/// <param name="var">The recipe variable.</param>
			/// <param name="bInit">True while the array information is collected.</param>
			/// <returns>Returns <c>True</c> if the variable belongs to an optimizable array otherwise <c>False</c></returns>
			private bool IsArrayVariable(IRecipeVariableTreeTableNode node, IRecipeVariableTreeTableNode prevNode, IRecipeVariable3 var, bool bInit)
			{
				if (node != null)
				{
					// From compiler 35.15.30 on, the parent-change check runs first for every
					// node; older versions run it later and only for array children.
					if (bInit && CompilerVersions.GE_V35_15_30)
					{
						CheckForChangedParent(node, prevNode, true);
					}

					if (node.NodeType == StructuredNodeType.ArrayChildNode)
					{
						// no Boundaries defined
						bool bBoundLower = false, bBoundUpper = false;
						if (((IRecipeVariable) var).Boundaries != null)
						{
							bBoundLower = ((IRecipeVariable) var).Boundaries.LowerBound != null
										  && ((IRecipeVariable) var).Boundaries.LowerBound.Length > 0;
							bBoundUpper = ((IRecipeVariable) var).Boundaries.UpperBound != null
										  && ((IRecipeVariable) var).Boundaries.UpperBound.Length > 0;
						}
						// Any non-empty bound excludes the variable, so optimised array loops
						// never need bound handling.
						if (bBoundLower | bBoundUpper)
						{
							return false;
						}

						var parent = node.RecipeVariableParent;
						if(parent != null && parent.NodeType == StructuredNodeType.ArrayMainNode)
						{
							// check, if the parent is already invalid, can occur, because all invalid 
							// children of a parent are processed together 
							if (_htInvalidArrays.ContainsKey(parent))
							{
								return false;
							}

							// parent was checked and is valid, so NodeToArrayDimension has the item as key and null as value
							if (!bInit && !_htNodeToArrayDimensions.ContainsKey(parent))
							{
								return false;
							}

							//parent was initialized and has no correct dimensions
							if(!bInit && _htNodeToArrayDimensions.ContainsKey(parent))
							{
								var iDimensions = _htNodeToArrayDimensions[parent] as ArrayInfo;
								if (iDimensions == null || iDimensions.Dimensions == null || iDimensions.Dimensions.Count < 1)
								{
									return false;
								}
							}
							
							// declare arrays
							if (bInit)
							{
								if (_htInvalidArrays.ContainsKey(parent))
								{
									return false;
								}

								if (!CompilerVersions.GE_V35_15_30)
								{
									// for consistency reasons we need to check for a changed parent here too because it can happen that VariableName positions are ordered like CHECK.ARR.1.1_SETUP, CHECK.ARR.1.1_SETDOWN, CHECK.ARR.1.2_SETUP, CHECK.ARR.1.2_SETDOWN 
									CheckForChangedParent(node, prevNode, false);
								}

								// if parent was used used during counting process, there are other reasons to not use this array
								// e.g. variable list contains var1 with type int and var2 with type byte, but [0..0] in the array definition
								if (_htUsedArrays.ContainsKey(parent))
								{
									// A finished parent that reappears means its elements are not
									// contiguous, so the array is made invalid and its dimensions
									// dropped.
									if (!_htInvalidArrays.ContainsKey(parent))
									{
										_htInvalidArrays.Add(parent, null);
									}
									if (_htNodeToArrayDimensions.ContainsKey(parent))
									{
										_htNodeToArrayDimensions.Remove(parent);
									}
									return false;
								}

								// If IndexInParent is not equal, array not in order e.g. in weird order + array startindex wraps over low-highval
								if (prevNode != null && prevNode.RecipeVariableParent == parent && node.IndexInParent != prevNode.IndexInParent + 1)
								{
									_htInvalidArrays.Add(parent, null);
									if (_htNodeToArrayDimensions.ContainsKey(parent))
									{
										_htNodeToArrayDimensions.Remove(parent);
									}
								}

								// only execute if the current parent's node is not included in NodeToArrayDimension list, e.g. is processed for the first time, otherwise CurrentPos must be set upon first element of each line.
								if (!_htNodeToArrayDimensions.ContainsKey(parent))
								{
									//first time call for this array, create list of dimension informations for this array
									List<ArrayDimension> arrDim = new List<ArrayDimension>();
									int iMaxStringSize=0;
									// Dimensions are computed once, on the first element seen of
									// each parent.
									if (GetArrayDimension(node, parent, arrDim,ref iMaxStringSize))
									{
										// Several dimensions derived for a name without a comma
										// make the array invalid.
										if (arrDim.Count > 1 && !node.VariableName.Contains(","))
										{
											_htInvalidArrays.Add(parent, null);
											if (_htNodeToArrayDimensions.ContainsKey(parent))
											{
												_htNodeToArrayDimensions.Remove(parent);
											}
											return false;
										}
										_htNodeToArrayDimensions.Add(parent, new ArrayInfo(arrDim,iMaxStringSize, true));
									}
									else
									{
										// A null entry marks the parent as seen; non-init calls
										// return false for it.
										_htNodeToArrayDimensions.Add(parent, null);
									}
								}
							}

							return true;
						}
					}
				}

				return false;
			}

			/// <summary>
			/// Depth-first search for the node with the variable's id, recording the child's
			/// position in IndexInParent when it is still -1.
			/// </summary>
			private IRecipeVariableTreeTableNode FindNode(IRecipeVariableTreeTableNode node, IRecipeVariable3 @var)
			{
				IRecipeVariableTreeTableNode retValue = null;

				for (int i = 0; i < node.ChildCount; i++)
				{
					var child = node.GetRecipeVariableChild(i);
					if (child.VariableId == @var.Id)
					{
						if (child.IndexInParent == -1)
						{
							child.IndexInParent = i;
						}
						return child;
					}

					if (node.ChildCount > 0)
					{
						retValue = FindNode(child, @var);
						if (retValue != null)
							return retValue;
					}
				}
				return null;
			}

			/// <summary>
			/// Searches a subtree only when its path is a prefix of the variable's parent path.
			/// </summary>
			private IRecipeVariableTreeTableNode SearchInParent(IRecipeVariable3 var, IRecipeVariableTreeTableNode parent, string stVariableNameSubPath)
			{
				if (stVariableNameSubPath.StartsWith(parent.VariablePathToNode))
				{
					IRecipeVariableTreeTableNode retValue = null;
					retValue = FindNode(parent, var);
					if (retValue != null)
						return retValue;
				}
				return null;
			}

			/// <summary>
			/// First tries the next sibling of the previous node, then walks up its ancestors,
			/// searching each whose path prefixes the variable's parent path. Example: variable
			/// "a.b.c" searches ancestors whose path starts "a.b".
			/// </summary>
			private IRecipeVariableTreeTableNode SearchInParentWithPrevNode(IRecipeVariable3 var, IRecipeVariableTreeTableNode prevVarNode)
			{
				IRecipeVariableTreeTableNode retValue = null;
				var parent = prevVarNode.RecipeVariableParent;
				var indexInParent = (int) prevVarNode.IndexInParent;

				if (parent != null)
				{
					if (parent.ChildCount > indexInParent + 1)
					{
						var nextNode = parent.GetRecipeVariableChild(indexInParent + 1);
						if (nextNode.VariableId == var.Id)
						{
							// Records the index in the parent so the next lookup can again try the
							// following sibling.
							nextNode.IndexInParent = indexInParent + 1;
							return nextNode;
						}
					}
					if (var.VariableName.LastIndexOf('.') > 0)
					{
						string stVariableNameSubPath = var.VariableName.Substring(0, var.VariableName.LastIndexOf('.'));
						while (parent != null)
						{
							retValue = SearchInParent(var, parent, stVariableNameSubPath);
							if (retValue != null)
								return retValue;
							parent = parent.RecipeVariableParent;
						}
					}
				}
				return retValue;
			}

			/// <summary>
			/// Tries the previous-node hint first, then each root and its subtree in order; null
			/// when the variable has no node.
			/// </summary>
			private IRecipeVariableTreeTableNode FindNodeMain(IRecipeVariable3 var, IRecipeVariableTreeTableNode prevVarNode)
			{
				IRecipeVariableTreeTableNode retValue = null;
				if (prevVarNode != null)
				{
					retValue = SearchInParentWithPrevNode(var, prevVarNode);
					if (retValue != null)
						return retValue;
				}
				foreach (var node in _RootNodes)
				{
					if (node.VariableId == var.Id)
					{
						return node;
					}
					retValue = FindNode(node, var);
					if (retValue != null)
						return retValue;
				}
				return null;
			}

			/// <summary>
			/// From compiler 35.9 on, true only for an optimisable array element whose array was
			/// declared by the interface, so the bodies depend on RecipeInterface having run with
			/// the same state. prevVarNode is advanced for the next call.
			/// </summary>
			private bool FindNodeAndCheckForArrayVariable(int i, ref IRecipeVariableTreeTableNode varNode, ref IRecipeVariableTreeTableNode prevVarNode, IRecipeVariable3 var3)
			{
				if (var3 != null)
				{
					if (CompilerVersions.GE_V35_9)
					{
						varNode = FindNodeMain(var3, prevVarNode);
						prevVarNode = varNode;
						if (varNode != null && IsArrayVariable(varNode, null, var3,false) && 
							_htDeclaredArrays.ContainsKey(
								varNode.RecipeVariableParent))
						{
							return true;
						}
					}
				}
				return false;
			}

			/// <summary>
			/// Computes the offset from the variable position to the element's index in its parent
			/// and the array names from the declaring position. Example: first element at variable
			/// 7 with index 0 gives offset -7 and names var_7 and var_7_copy.
			/// </summary>
			private void SetArrayGenerationState(int i, IRecipeVariableTreeTableNode varNode, IRecipeVariable3 var3)
			{
				Debug.Assert(_htDeclaredArrays.ContainsKey(varNode.RecipeVariableParent), "_htDeclaredArrays.ContainsKey(varNode.RecipeVariableParent)");
				this._iArrayOffset = (int) (varNode.IndexInParent - i);
				int iArrayPos = (int) _htDeclaredArrays[varNode.RecipeVariableParent];
				this._stVarNameArray = VarName(iArrayPos);
				this._stVarNameArrayCopy = CopyVarName(iArrayPos);
			}

			/// <summary>
			/// Example: two dimensions give "[diIndex1, diIndex2]".
			/// </summary>
			private string GetArrayLoopIndex(List<ArrayDimension> arrDim)
			{
				string stHelp = "[diIndex1";
				if (arrDim.Count == 1)
					stHelp += "]";
				if (arrDim.Count == 2)
					stHelp += ", diIndex2]";
				if (arrDim.Count == 3)
					stHelp += ", diIndex2, diIndex3]";

				return stHelp;
			}

			/// <summary>
			/// Opens one FOR per dimension over its bounds; GenerateArrayLoopEnd closes the same
			/// number.
			/// </summary>
			private void GenerateArrayLoopStart(List<ArrayDimension> arrDim)
			{
				if (arrDim.Count > 0)
					this._sbTemp.AppendFormat("FOR diIndex1 := {0} TO {1} DO\r\n", arrDim[0].LowerBound, arrDim[0].UpperBound);
				if (arrDim.Count > 1)
					this._sbTemp.AppendFormat("FOR diIndex2 := {0} TO {1} DO\r\n", arrDim[1].LowerBound, arrDim[1].UpperBound);
				if (arrDim.Count > 2)
					this._sbTemp.AppendFormat("FOR diIndex3 := {0} TO {1} DO\r\n", arrDim[2].LowerBound, arrDim[2].UpperBound);
			}

			private void GenerateArrayLoopEnd(List<ArrayDimension> arrDim)
			{
				if (arrDim.Count > 0)
					this._sbTemp.Append("END_FOR\r\n");
				if (arrDim.Count > 1)
					this._sbTemp.Append("END_FOR\r\n");
				if (arrDim.Count > 2)
					this._sbTemp.Append("END_FOR\r\n");
			}

			/// <summary>
			/// Emits loops that set each element's value pointer, type, size and name. The name
			/// string is built at runtime as parent path + "[" + indices + "]" and stored at
			/// diIndex + offset, which for the first element equals its index in the parent,
			/// matching the 0-based string array.
			/// </summary>
			private void GenerateArrayLoopFillDescription(IRecipeVariableTreeTableNode varNode, int iStartIndex, string stArrayType)
			{
				var stHelpPtr = "desc.descData.pData^[diIndex].pstVarName";
				var stNameHelp = string.Format("var_{0}_strings", iStartIndex);
				this._sbTemp.AppendFormat("diIndex := {0};\r\n", iStartIndex);

				var arrDim = ((ArrayInfo)_htNodeToArrayDimensions[(varNode.RecipeVariableParent)]).Dimensions;

				GenerateArrayLoopStart(arrDim);

				var stIndexHelp = GetArrayLoopIndex(arrDim);
				var varArrayName = _stVarNameArrayCopy + stIndexHelp;

				var stIndexPSTR = "diIndex + " + _iArrayOffset;

				this._sbTemp.AppendFormat("{0}[{2}] := '{1}[';\r\n", stNameHelp, varNode.RecipeVariableParent.VariablePathToNode, stIndexPSTR);
				if (arrDim.Count > 0)
					this._sbTemp.AppendFormat("{0}[{1}] := CONCAT({0}[{1}], DINT_TO_STRING(diIndex1));\r\n", stNameHelp, stIndexPSTR);
				if (arrDim.Count > 1)
				{
					this._sbTemp.AppendFormat("{0}[{1}] := CONCAT({0}[{1}], ', ');\r\n", stNameHelp, stIndexPSTR);
					this._sbTemp.AppendFormat("{0}[{1}] := CONCAT({0}[{1}], DINT_TO_STRING(diIndex2));\r\n", stNameHelp, stIndexPSTR);
				}
				if (arrDim.Count > 2)
				{
					this._sbTemp.AppendFormat("{0}[{1}] := CONCAT({0}[{1}], ', ');\r\n", stNameHelp, stIndexPSTR);
					this._sbTemp.AppendFormat("{0}[{1}] := CONCAT({0}[{1}], DINT_TO_STRING(diIndex3));\r\n", stNameHelp, stIndexPSTR);
				}
				this._sbTemp.AppendFormat("{0}[{1}] := CONCAT({0}[{1}], ']');\r\n", stNameHelp, stIndexPSTR);
				this._sbTemp.AppendFormat("{0} := ADR({1}[{2}]);\r\n", stHelpPtr, stNameHelp, stIndexPSTR);

				this._sbTemp.AppendFormat("desc.data.pData^[diIndex].value.pData := ADR({0});\r\n", varArrayName);

				// On 35.17 and later, X types get their type from __TYPEOF at runtime; other types
				// use the IEC data type constant.
				if (CompilerVersions.GE_V35_17 && IsXType(stArrayType))
				{
					this._sbTemp.AppendFormat("desc.data.pData^[diIndex].value.typeof := RecipeMan_FctTypeClassToDataType(__TYPEOF({0}));\r\n", varArrayName);	
				}
				else
				{	
					this._sbTemp.AppendFormat("desc.data.pData^[diIndex].value.typeof := {0}.TYPE_{1};\r\n", _identifiers.IEC_DataType, stArrayType);
				}

				this._sbTemp.AppendFormat("desc.data.pData^[diIndex].value.size := SIZEOF({0});\r\n", varArrayName);
				this._sbTemp.Append("diIndex := diIndex + 1;\r\n");
				GenerateArrayLoopEnd(arrDim);
			}
			
			/// <summary>
			/// Emits loops that read each element's value pointer from the description and copy the
			/// value into both the array and its copy, advancing diIndex per element.
			/// </summary>
			private void GenerateArrayLoopUpdateFromDescription(int iStartIndex, IRecipeVariableTreeTableNode varNode, string stPtr)
			{
				List<ArrayDimension> arrDim = ((ArrayInfo)_htNodeToArrayDimensions[(varNode.RecipeVariableParent)]).Dimensions;

				this._sbTemp.AppendFormat("diIndex := {0};\r\n", iStartIndex);
				GenerateArrayLoopStart(arrDim);
				var stHelp = GetArrayLoopIndex(arrDim);
				var varNameArray = this._stVarNameArray + stHelp;
				string varNameArrayCopy = this._stVarNameArrayCopy + stHelp;

				this._sbTemp.AppendFormat("{0} := desc.data.pData^[diIndex].value.pData;\r\n", stPtr);
				this._sbTemp.AppendFormat("{0} := {1} := {2}^;\r\n", varNameArray, varNameArrayCopy, stPtr);
				this._sbTemp.Append("diIndex := diIndex + 1;\r\n");
				this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
				GenerateArrayLoopEnd(arrDim);
			}

			/// <summary>
			/// Emits loops that return as soon as an element differs from the live variable,
			/// leaving Compare at the FALSE set earlier.
			/// </summary>
			private void GenerateArrayLoopCompare(IRecipeVariableTreeTableNode varNode)
			{
				List<ArrayDimension> arrDim = ((ArrayInfo)_htNodeToArrayDimensions[(varNode.RecipeVariableParent)]).Dimensions;
				GenerateArrayLoopStart(arrDim);
				string stHelp = GetArrayLoopIndex(arrDim);
				var recipeDefParentStrNode = varNode.RecipeVariableParent.VariablePathToNode;
				var varNameArray = this._stVarNameArray + stHelp;
				var recipeDefStr = recipeDefParentStrNode + stHelp;

				this._sbTemp.AppendFormat("IF {0} <> {1} THEN\r\nRETURN;\r\nEND_IF\r\n", varNameArray, recipeDefStr);

				this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
				GenerateArrayLoopEnd(arrDim);
			}

			/// <summary>
			/// Emits loops that copy each live element into the array and its copy.
			/// </summary>
			private void GenerateArrayLoopRead(IRecipeVariableTreeTableNode varNode)
			{
				List<ArrayDimension> arrDim = ((ArrayInfo)_htNodeToArrayDimensions[(varNode.RecipeVariableParent)]).Dimensions;

				GenerateArrayLoopStart(arrDim);
				var stHelp = GetArrayLoopIndex(arrDim);
				var recipeDefParentStrNode = varNode.RecipeVariableParent.VariablePathToNode;
				var varNameArray = this._stVarNameArray + stHelp;
				var varNameArrayCopy = this._stVarNameArrayCopy + stHelp;
				var recipeDefStr = recipeDefParentStrNode + stHelp;

				this._sbTemp.AppendFormat("{0} := {1} := {2};\r\n", varNameArray, varNameArrayCopy, recipeDefStr);

				this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
				GenerateArrayLoopEnd(arrDim);
			}

			/// <summary>
			/// Emits loops that write each array element back to the live variable.
			/// </summary>
			private void GenerateArrayLoopWrite(IRecipeVariableTreeTableNode varNode)
			{
				List<ArrayDimension> arrDim = ((ArrayInfo)_htNodeToArrayDimensions[(varNode.RecipeVariableParent)]).Dimensions;

				GenerateArrayLoopStart(arrDim);
				var stHelp = GetArrayLoopIndex(arrDim);
				var recipeDefParentStrNode = varNode.RecipeVariableParent.VariablePathToNode;
				var varNameArray = this._stVarNameArray + stHelp;
				var recipeDefStr = recipeDefParentStrNode + stHelp;

				this._sbTemp.AppendFormat("{0} := {1};\r\n", recipeDefStr, varNameArray);

				this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
				GenerateArrayLoopEnd(arrDim);
			}

			/// <summary>
			/// Returns the registered block whose variable range, from VarPosition up to but not
			/// including NextVarPosition, holds the given position.
			/// </summary>
			private bool IsUserdefTypeOptimization(ref int iVarPosition,List<UserdefTypeOptimization> userdefTypeOptimizations, out UserdefTypeOptimization userdefTypeOptimization)
			{
				userdefTypeOptimization = null;
				foreach (var optimization in userdefTypeOptimizations)
				{
					if(iVarPosition >= optimization.VarPosition && iVarPosition < optimization.NextVarPosition )
					{
						userdefTypeOptimization = optimization;
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Generates the FillDescription method body.
			/// </summary>
			/// <returns>The string body.</returns>
			private string FillDescriptionBodyGE359
			{
				get
				{
					Clear();
					// Reserves about 800 characters per variable up front.
					_sbTemp.EnsureCapacity(800 * _obj.Variables.Count);
					_sbOptimized.Clear();

					if (_obj.MetaObject.Name.Length > 80)
					{
						var stErrorText = string.Format(Strings.RecipeDefinitionNameTooLong_Error, _obj.MetaObject.Name);
						_sbTemp.AppendFormat("{0}{{error '{1}' show_compile}}", _obj.MessageGuidPragma, stErrorText);
					}
					_sbTemp.AppendFormat("{0}", _obj.MessageGuidPragma);
					_sbTemp.AppendFormat("IF desc.data.iDataCount <> {0} OR desc.data.pData = 0 THEN\r\n{1}RETURN;\r\n", _obj.Variables.Count, LanguageModelUtilities.GetOptionalLogOutput(_obj.MetaObject.Name, "Invalid RecipeDescription structure given in FillDescription"));
					_sbTemp.Append("END_IF\r\n");


					_sbTemp.AppendFormat("{0} := TRUE;\r\n", "FillDescription");
					_sbTemp.AppendFormat("desc.stName := {0};\r\n", NAMEVAR);

					_sbTemp.AppendFormat("FOR diIndex := 0 TO {0} DO\r\n", _obj.Variables.Count - 1);
					_sbTemp.Append("\tdesc.descData.pData^[diIndex].pstName := ADR('');\r\n");
					_sbTemp.Append("\tdesc.descData.pData^[diIndex].MinValue.pData := 0;\r\n");
					_sbTemp.AppendFormat("\tdesc.descData.pData^[diIndex].MinValue.typeof := {0}.TYPE_NONE;\r\n", _identifiers.IEC_DataType);
					_sbTemp.Append("\tdesc.descData.pData^[diIndex].MaxValue.pData := 0;\r\n");
					_sbTemp.AppendFormat("\tdesc.descData.pData^[diIndex].MaxValue.typeof := {0}.TYPE_NONE;\r\n", _identifiers.IEC_DataType);
					_sbTemp.Append("\tdesc.descData.pData^[diIndex].pstComment := ADR('');\r\n");
					_sbTemp.Append("END_FOR\r\n");

					var alreadyGeneratedArrays = new Hashtable();
					var vars = this._obj.Variables;
					IRecipeVariableTreeTableNode prevVarNode = null;

					for (int i = 0; i < _obj.Variables.Count; i++)
					{
						var @var = vars[i];
						var sptType = SourcePositionTool.CreateForVariable(@var, VariablePositionInfo.VariableType);

						var var3 = @var as IRecipeVariable3;
						IRecipeVariableTreeTableNode varNode = null;
						bool bIsArrayVariable = false;

						UserdefTypeOptimization userdefTypeOptimization;

						// Membership in a user-defined type block is checked first; the
						// scalar-array lookup runs only for variables outside every block.
						if (IsUserdefTypeOptimization(ref i, _userdefTypeOptimizations, out userdefTypeOptimization))
						{
							bIsArrayVariable = true;
						}

						if (var3 != null && bIsArrayVariable == false)
						{
							bIsArrayVariable = FindNodeAndCheckForArrayVariable(i, ref varNode, ref prevVarNode, var3);
						}

						// value
						string stHelpType = AdaptStringTypes(@var.TypeAsString, true);

						// Plain variables point the description at their copy variable, so the
						// copy and not the live value is exposed.
						if (!bIsArrayVariable)
						{
							this._sbTemp.AppendFormat("desc.data.pData^[{0}].value.pData := ADR({1});\r\n", i, CopyVarName(i));
							if (CompilerVersions.GE_V35_17 && IsXType(@var.Type))
							{
								this._sbTemp.AppendFormat("{0}desc.data.pData^[{1}].value.typeof := RecipeMan_FctTypeClassToDataType(__TYPEOF({2}));\r\n", sptType.PositionPragma, i, CopyVarName(i));	
							}
							else
							{	
								this._sbTemp.AppendFormat("{0}desc.data.pData^[{1}].value.typeof := {3}.TYPE_{2};\r\n", sptType.PositionPragma, i, stHelpType, _identifiers.IEC_DataType);
							}
							this._sbTemp.AppendFormat("desc.data.pData^[{0}].value.size := SIZEOF({1});\r\n", i, CopyVarName(i));
						}
						// name
						string stNameHelp = string.Format("desc.descData.pData^[{0}].pstVarName", i);
						if (bIsArrayVariable)
						{
							// The loops for a scalar array are emitted at its first element only.
							if (varNode != null && !alreadyGeneratedArrays.ContainsKey(varNode.RecipeVariableParent))
							{
								SetArrayGenerationState(i, varNode, var3);
								GenerateArrayLoopFillDescription(varNode, i,stHelpType);
								alreadyGeneratedArrays.Add(varNode.RecipeVariableParent, null);
							}
							else if (userdefTypeOptimization != null)
							{
								// User-defined type block code goes to the optimised buffer, once
								// per block; the key combines name, start index and variable
								// range.
								string stSearch = userdefTypeOptimization.VarName + userdefTypeOptimization.StartIndex + "]" +
												  userdefTypeOptimization.PosStart + "_" + userdefTypeOptimization.PosEnd;
								if(alreadyGeneratedArrays.ContainsKey(stSearch) == false)
								{
									GenerateFillDescriptionForUserdefTypeOptimization(userdefTypeOptimization, i);
									alreadyGeneratedArrays.Add(stSearch, null);
								}
							}
						}
						else
						{
							// The variable name is embedded as a string literal and its address
							// stored.
							this._sbTemp.AppendFormat("{0} := ADR('{1}');\r\n", stNameHelp, @var.VariableName);
						}

						// comment
						var var2 = @var as IRecipeVariable2;
						if (var2 != null && !string.IsNullOrEmpty(var2.Comment))
						{
							string stCommentHelp = string.Format("desc.descData.pData^[{0}].pstComment", i);
							_sbTemp.AppendLine(String.Format("{0}{1} := ADR('{2}');\r\n", sptType.PositionPragma, stCommentHelp, var2.Comment));
						}

						// name
						if(!string.IsNullOrEmpty(@var.Name))
						{
							this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].pstName := ADR('{2}');\r\n", sptType.PositionPragma, i, @var.Name);
						}
						
						// boundaries
						IRecipeVariableBoundaries boundaries = @var.Boundaries;
						if (boundaries != null && boundaries.LowerBound != null && boundaries.LowerBound.Length > 0)
						{
							var stForType = string.Empty;

							// A bound that is a variable expression is pointed at directly; a
							// constant is stored in the min variable through the shared type
							// pointer.
							if (IsVariable(boundaries.LowerBound,ref stForType, @var.TypeAsString))
							{
								this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MinValue.pData := {1};\r\n", i, stForType);
								if (CompilerVersions.GE_V35_17 && IsXType(@var.Type))
								{
									this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MinValue.typeof := RecipeMan_FctTypeClassToDataType(__TYPEOF({1}));\r\n", i, MinVarName(i));	
								}
								else
								{
									this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MinValue.typeof := {2}.TYPE_{1};\r\n", i, stHelpType, _identifiers.IEC_DataType);
								}
							}
							else
							{
								// The type pointer is registered on demand when the interface did
								// not declare it.
								if (!_htTypePointers.ContainsKey(@var.TypeAsString))
								{
									_htTypePointers.Add(@var.TypeAsString,TempPointerTypeName(@var.TypeAsString));
								}

								var stHelp = (string)_htTypePointers[_obj.Variables[i].TypeAsString];

								this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MinValue.pData := ADR({1});\r\n", i, MinVarName(i));
								if (CompilerVersions.GE_V35_17 && IsXType(@var.Type))
								{
									this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].MinValue.typeof := RecipeMan_FctTypeClassToDataType(__TYPEOF({2}));\r\n", sptType.PositionPragma, i, MinVarName(i));	
								}
								else
								{
									this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].MinValue.typeof := {3}.TYPE_{2};\r\n", sptType.PositionPragma, i, stHelpType, _identifiers.IEC_DataType);
								}
								// The temporary pointer takes the address of the min variable so
								// GenerateAssignAddress can store the constant through it.
								this._sbTemp.AppendFormat("{0} := desc.descData.pData^[{1}].MinValue.pData;\r\n", stHelp, i);

								GenerateAssignAddress(boundaries.LowerBound, stHelp, @var.TypeAsString);
							}
						}
						if (boundaries != null && boundaries.UpperBound != null && boundaries.UpperBound.Length > 0)
						{
							var stForType = string.Empty;

							if (IsVariable(boundaries.UpperBound, ref stForType, @var.TypeAsString))
							{
								_sbTemp.AppendFormat("desc.descData.pData^[{0}].MaxValue.pData := {1};\r\n", i, stForType);
								if (CompilerVersions.GE_V35_17 && IsXType(@var.Type))
								{
									this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MaxValue.typeof := RecipeMan_FctTypeClassToDataType(__TYPEOF({1}));\r\n", i, MaxVarName(i));	
								}
								else
								{
									_sbTemp.AppendFormat("desc.descData.pData^[{0}].MaxValue.typeof := {2}.TYPE_{1};\r\n", i, stHelpType, _identifiers.IEC_DataType);	
								}
							}
							else
							{
								if (!_htTypePointers.ContainsKey(@var.TypeAsString))
								{
									_htTypePointers.Add(@var.TypeAsString, TempPointerTypeName(@var.TypeAsString));
								}

								string stHelp = (string)_htTypePointers[vars[i].TypeAsString];

								this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MaxValue.pData := ADR({1});\r\n", i, MaxVarName(i));
								if (CompilerVersions.GE_V35_17 && IsXType(@var.Type))
								{
									this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].MaxValue.typeof := RecipeMan_FctTypeClassToDataType(__TYPEOF({2}));\r\n", sptType.PositionPragma, i, MaxVarName(i));
								}
								else
								{
									this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].MaxValue.typeof := {3}.TYPE_{2};\r\n", sptType.PositionPragma, i, stHelpType, _identifiers.IEC_DataType);
								}
								this._sbTemp.AppendFormat("{0} := desc.descData.pData^[{1}].MaxValue.pData;\r\n", stHelp, i);

								GenerateAssignAddress(boundaries.UpperBound, stHelp, @var.TypeAsString);
							}
						}
						this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
					}
					// The companion method runs the block code that was collected into the
					// optimised buffer above.
					this._sbTemp.AppendFormat("{0}(desc);\r\n", "FillDescriptionUserdefTypeOptimized");

					// Copies every value type into the description type after all values are set,
					// including those filled by the companion.
					this._sbTemp.AppendFormat("FOR diIndex := 0 TO {0} DO\r\n", _obj.Variables.Count - 1);
					this._sbTemp.Append("desc.descData.pData^[diIndex].typeof := desc.data.pData^[diIndex].value.typeof;\r\n");
					this._sbTemp.Append("END_FOR\r\n");
					return _sbTemp.ToString();
				}
			}

			/// <summary>
			/// Emits, into the optimised buffer, the FillDescription code of one block starting at
			/// variable position i; a block without members emits nothing. With all members in one
			/// loop, each pass handles one element index and visits the members in order, so
			/// diIndex advances like r[0].x, r[0].y, r[1].x.
			/// </summary>
			private void GenerateFillDescriptionForUserdefTypeOptimization(UserdefTypeOptimization userdefTypeOptimization, int i)
			{
				if(userdefTypeOptimization.Userdef.Count == 0)
					return;
				_sbOptimized.AppendFormat("{0}", string.Format("diIndex := {0};", i));

				string stHelpPtr = "desc.descData.pData^[diIndex].pstVarName";
				string stIndexHelp = "diIndex1]";
				string stArrayName = userdefTypeOptimization.VarName + stIndexHelp;
				uint uiStateOptimizeMaxUserdefVars = 0;

				foreach (var userdef in userdefTypeOptimization.Userdef)
				{
					// Loops are split after _uiOptimizeMaxUserdefVars members: with a limit of 2
					// and 3 members the output is FOR, m1, m2, END_FOR, FOR, m3, END_FOR.
					if (uiStateOptimizeMaxUserdefVars == 0)
					{
						_sbOptimized.AppendFormat("FOR diIndex1 := {0} TO {1} DO\r\n",
							userdefTypeOptimization.StartIndex, userdefTypeOptimization.EndIndex);
					}
					var stNameHelp = userdef.VarNameStrings;
					// The name string is built at runtime as VarName + index + "]" + member.
					_sbOptimized.AppendFormat("{0}[diIndex1] := '{1}';\r\n", stNameHelp, userdefTypeOptimization.VarName);
					_sbOptimized.AppendFormat("{0}[diIndex1] := CONCAT({0}[diIndex1], DINT_TO_STRING(diIndex1));\r\n", stNameHelp);
					_sbOptimized.AppendFormat("{0}[diIndex1] := CONCAT({0}[diIndex1], ']');\r\n", stNameHelp);
					_sbOptimized.AppendFormat("{0}[diIndex1] := CONCAT({0}[diIndex1], '{1}');\r\n", stNameHelp, userdef.Member);
					_sbOptimized.AppendFormat("{0} := ADR({1}[diIndex1]);\r\n", stHelpPtr, stNameHelp);
					
					var stHelp = stArrayName + userdef.Member;
					_sbOptimized.AppendFormat("desc.data.pData^[diIndex].value.pData := ADR({0}[diIndex1]);\r\n", userdef.CopyVarName);
					_sbOptimized.AppendFormat("desc.data.pData^[diIndex].value.typeof := RecipeMan_FctTypeClassToDataType(__TYPEOF({0}));\r\n", stHelp);
					_sbOptimized.AppendFormat("desc.data.pData^[diIndex].value.size := SIZEOF({0});\r\n", stHelp);
					_sbOptimized.Append("diIndex := diIndex + 1;\r\n");

					uiStateOptimizeMaxUserdefVars++;

					if (uiStateOptimizeMaxUserdefVars == _uiOptimizeMaxUserdefVars)
					{
						_sbOptimized.Append("END_FOR\r\n");
						uiStateOptimizeMaxUserdefVars = 0;
					}
				}
				// Closes the loop that is still open when the members ran out before the limit.
				if (uiStateOptimizeMaxUserdefVars != 0)
				{
					_sbOptimized.Append("END_FOR\r\n");
				}
			}
			/// <summary>
			/// Interface of the companion method that runs the FillDescription block code.
			/// </summary>
			internal string FillDecriptionUserdefTypeOptimizedInterface
			{
				get
				{
					Clear();
					_sbTemp.Append("{attribute 'no_check'}");
					_sbTemp.AppendFormat("{0}{1}", _obj.MessageGuidPragma, 
						string.Format("METHOD {0}\r\nVAR_INPUT\r\n\tdesc : REFERENCE TO {1};\r\nEND_VAR\r\nVAR\r\n", "FillDescriptionUserdefTypeOptimized", _identifiers.RecipeDescription));
					_sbTemp.Append("diIndex : DINT;\r\n");
					_sbTemp.Append("diIndex1 : DINT;\r\n");
					_sbTemp.Append("END_VAR\r\n");
					return _sbTemp.ToString();
				}
			}
			/// <summary>
			/// Returns whatever FillDescriptionBody collected, so it is empty unless that body was
			/// generated first.
			/// </summary>
			internal string FillDecriptionUserdefTypeOptimizedBody
			{
				get
				{
					return _sbOptimized.ToString();
				}
			}

			/// <summary>
			/// X types are the four platform-sized types, both as type class and as type name.
			/// </summary>
			bool IsXType(TypeClass tc)
			{
				if (tc == TypeClass.__XWORD || tc == TypeClass.__XINT ||
					tc == TypeClass.__UXINT || tc == TypeClass.__XSTRING)
				{
					return true;
				}
				return false;
			}
			bool IsXType(string tc)
			{
				if (tc == "__XWORD" || tc == "__XINT" ||
					tc == "__UXINT" || tc == "__XSTRING")
				{
					return true;
				}
				return false;
			}
			public string FillDescriptionBody
			{
				get
				{
					if(CompilerVersions.GE_V35_9)
					{
						return FillDescriptionBodyGE359;
					}
					Clear();
					_sbTemp.EnsureCapacity(800 * _obj.Variables.Count);

					if (CompilerVersions.GE_V35_6 && _obj.MetaObject.Name.Length > 80)
					{
						var stErrorText = Strings.RecipeDefinitionNameTooLong_Error;
						stErrorText = string.Format(Strings.RecipeDefinitionNameTooLong_Error, _obj.MetaObject.Name);
						_sbTemp.AppendFormat("{0}{{error '{1}' show_compile}}", _obj.MessageGuidPragma, stErrorText);
					}
					_sbTemp.AppendFormat("{0}", _obj.MessageGuidPragma);
					_sbTemp.AppendFormat("IF desc.data.iDataCount <> {0} OR desc.data.pData = 0 THEN\r\n{1}RETURN;\r\n", _obj.Variables.Count, LanguageModelUtilities.GetOptionalLogOutput(_obj.MetaObject.Name, "Invalid RecipeDescription structure given in FillDescription"));
					_sbTemp.Append("END_IF\r\n");

					_sbTemp.AppendFormat("{0} := TRUE;\r\n", "FillDescription");
					_sbTemp.AppendFormat("desc.stName := {0};\r\n", NAMEVAR);

					bool bGE_33_0_10 = CompilerVersions.GE_33_0_10;

					var vars = _obj.Variables;
					for (int i = 0; i < _obj.Variables.Count; i++)
					{
						var @var = vars[i];
						var sptType = SourcePositionTool.CreateForVariable(@var, VariablePositionInfo.VariableType);
						// value
						_sbTemp.AppendFormat("desc.data.pData^[{0}].value.pData := ADR({1});\r\n", i, CopyVarName(i));

						// Before 33.0.10 the type text is used unchanged; from then on string
						// types drop their length.
						string stHelpType = AdaptStringTypes(@var.TypeAsString, bGE_33_0_10);

						_sbTemp.AppendFormat("{0}desc.data.pData^[{1}].value.typeof := {3}.TYPE_{2};\r\n", sptType.PositionPragma, i, stHelpType, _identifiers.IEC_DataType);

						if (bGE_33_0_10)
						{
							_sbTemp.AppendLine(String.Format("\r\n{{IF defined(variable:{0})}}\r\n\tdesc.data.pData^[{1}].value.size := SIZEOF({2});\r\n{{END_IF}}\r\n", _identifiers.RecipeManager_Version_AtLeast_3_3_0_10, i, CopyVarName(i)));
						}

						// From 32.1.1 on, the name is passed by address when the library defines
						// the version variable, and otherwise copied into the fixed string.
						if (CompilerVersions.GE_32_1_1)
						{
							string stNameHelp = string.Format("desc.descData.pData^[{0}].stVarName", i);
							string stNamePtrHelp = string.Format("desc.descData.pData^[{0}].pstVarName", i);
							_sbTemp.AppendLine(String.Format("{0}\r\n{{IF defined(variable:{4})}}\r\n\t{1} := ADR('{2}');\r\n\t{5}(pstDest := ADR({3}), pstSrc := {1}, diDestSize := SIZEOF({3}));\r\n{{ELSE}}\r\n\t{3} := '{2}';\r\n{{END_IF}}", sptType.PositionPragma, stNamePtrHelp, @var.VariableName, stNameHelp, _identifiers.RecipeManager_Version_AtLeast_3_2_0_1, _identifiers.RecipePStrnCpy));
						}
						else
						{
							_sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].stVarName := '{2}';\r\n", sptType.PositionPragma, i, @var.VariableName);
						}

						var var2 = @var as IRecipeVariable2;
						if (CompilerVersions.GE_33 && var2 != null)
						{
							string stCommentHelp = string.Format("desc.descData.pData^[{0}].pstComment", i);
							_sbTemp.AppendLine(String.Format("{0}\r\n{{IF defined(variable:{3})}}\r\n\t{1} := ADR('{2}');\r\n{{END_IF}}", sptType.PositionPragma, stCommentHelp, var2.Comment, _identifiers.RecipeManager_Version_AtLeast_3_2_0_2));
						}

						_sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].stName := '{2}';\r\n", sptType.PositionPragma, i, @var.Name);
						_sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].typeof := {3}.TYPE_{2};\r\n", sptType.PositionPragma, i, stHelpType, _identifiers.IEC_DataType);
						
						// boundaries
						IRecipeVariableBoundaries boundaries = @var.Boundaries;
						if (boundaries != null && boundaries.LowerBound != null && boundaries.LowerBound.Length > 0)
						{
							var stForType = string.Empty;
							// Variable bounds are pointed at directly only from 33 on; older
							// versions always copy through the temporary pointer.
							if (IsVariable(boundaries.LowerBound,ref stForType, @var.TypeAsString) && CompilerVersions.GE_33)
							{
								this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MinValue.pData := {1};\r\n", i, stForType);
								this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MinValue.typeof := {2}.TYPE_{1};\r\n", i, stHelpType, _identifiers.IEC_DataType);
							}
							else
							{
								// The pointer is per variable before 33.1 and per type from then
								// on.
								string stHelp = TempPointerName(i);
								if (CompilerVersions.GE_33_1)
								{
									if (!_htTypePointers.ContainsKey(@var.TypeAsString))
									{
										_htTypePointers.Add(@var.TypeAsString, TempPointerTypeName(vars[i].TypeAsString));
									}

									stHelp = (string)_htTypePointers[vars[i].TypeAsString];
								}

								this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MinValue.pData := ADR({1});\r\n", i, MinVarName(i));
								this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].MinValue.typeof := {3}.TYPE_{2};\r\n", sptType.PositionPragma, i, stHelpType, _identifiers.IEC_DataType);
								this._sbTemp.AppendFormat("{0} := desc.descData.pData^[{1}].MinValue.pData;\r\n", stHelp, i);

								GenerateAssignAddress(boundaries.LowerBound, stHelp, @var.TypeAsString);
							}
						}
						else
						{
							// Missing bounds are set explicitly to no data with TYPE_NONE.
							this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MinValue.pData := 0;\r\n", i);
							this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].MinValue.typeof := {2}.TYPE_NONE;\r\n", sptType.PositionPragma, i, _identifiers.IEC_DataType);
						}

						if (boundaries != null && boundaries.UpperBound != null && boundaries.UpperBound.Length > 0)
						{
							var stForType = string.Empty;
							if (IsVariable(boundaries.UpperBound, ref stForType, @var.TypeAsString) && CompilerVersions.GE_33)
							{
								this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MaxValue.pData := {1};\r\n", i, stForType);
								this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MaxValue.typeof := {2}.TYPE_{1};\r\n", i, stHelpType, _identifiers.IEC_DataType);
							}
							else
							{
								string stHelp = TempPointerName(i);
								if (CompilerVersions.GE_33_1)
								{
									if (!_htTypePointers.ContainsKey(@var.TypeAsString))
									{
										_htTypePointers.Add(@var.TypeAsString, TempPointerTypeName(vars[i].TypeAsString));
									}

									stHelp = (string)_htTypePointers[vars[i].TypeAsString];
								}

								this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MaxValue.pData := ADR({1});\r\n", i, MaxVarName(i));
								this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].MaxValue.typeof := {3}.TYPE_{2};\r\n", sptType.PositionPragma, i, stHelpType, _identifiers.IEC_DataType);
								this._sbTemp.AppendFormat("{0} := desc.descData.pData^[{1}].MaxValue.pData;\r\n", stHelp, i);

								GenerateAssignAddress(boundaries.UpperBound, stHelp, @var.TypeAsString);
							}
						}
						else
						{
							this._sbTemp.AppendFormat("desc.descData.pData^[{0}].MaxValue.pData := 0;\r\n", i);
							this._sbTemp.AppendFormat("{0}desc.descData.pData^[{1}].MaxValue.typeof := {2}.TYPE_NONE;\r\n", sptType.PositionPragma, i, _identifiers.IEC_DataType);
						}

						this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
					}
					return _sbTemp.ToString();
				}
			}
			
			/// <summary>
			/// True when the bound text parses to a variable, component, index, global-scope or
			/// dereference expression; then stToGenerate holds ADR(text), or
			/// REFERENCE_TO_POINTER(text) for a reference type. Empty or unanalysable text gives
			/// false.
			/// </summary>
			private bool IsVariable(string stValue, ref string stToGenerate, string stForcedType)
			{
				Debug.Assert(stValue != null);

				bool bRet = false;

				var info = GetExpressionInfo(stValue, _obj.ApplicationGuid, _obj._metaObject.ObjectGuid);

				if (info != null && info.Expression != null
					&& (info.Expression is IVariableExpression
						|| info.Expression is ICompoAccessExpression
						|| info.Expression is IIndexAccessExpression
						|| info.Expression is IGlobalScopeExpression
						|| info.Expression is IDeRefAccessExpression
						))
				{
					bool bNeedsRef = info.Type != null && info.Type is IReferenceType;
					string stMessage = string.Format(global::PELTELOR.ElreVia.RecipeManObject.Strings.WrongExpressionType_Error, stValue, stForcedType);

					string stHelper = string.Format("{{assert(hastype(variable:{0}, {1}), '{2}')}}", stValue, stForcedType, stMessage);

					if (bNeedsRef)
					{
						stToGenerate = string.Format("REFERENCE_TO_POINTER({0})", stValue);
					}
					else
					{
						stToGenerate = string.Format("ADR({0})", stValue);
					}

					bRet = true;
				}
				
				return bRet;
			}

			/// <summary>
			/// Emits pointer := ADR(value) or REFERENCE_TO_POINTER(value) for variable expressions;
			/// for other expressions with a known type it emits pointer^ := value so the constant
			/// lands in the target variable. Nothing is emitted when the expression cannot be
			/// analysed.
			/// </summary>
			private void GenerateAssignAddress(string stValue, string stTempPointerVar, string stForcedType)
			{
				Debug.Assert(stValue != null);

				var info = GetExpressionInfo(stValue, _obj.ApplicationGuid, _obj._metaObject.ObjectGuid);

				if (info != null && info.Expression != null)
				{
					if (info.Expression is IVariableExpression
					    || info.Expression is ICompoAccessExpression
					    || info.Expression is IIndexAccessExpression
					    || info.Expression is IGlobalScopeExpression
					    || info.Expression is IDeRefAccessExpression)
					{
						bool bNeedsRef = info.Type != null && info.Type is IReferenceType;
						string stMessage = string.Format(Strings.WrongExpressionType_Error, stValue, stForcedType);

						string stHelper = string.Format("{{assert(hastype(variable:{0}, {1}), '{2}')}}", stValue, stForcedType, stMessage);

						if (bNeedsRef)
						{
							this._sbTemp.AppendFormat("{0} := REFERENCE_TO_POINTER({1});", stTempPointerVar, stValue);
						}
						else
						{
							this._sbTemp.AppendFormat("{0} := ADR({1});", stTempPointerVar, stValue);
						}
					}
					else if (info.Type != null)
					{
						this._sbTemp.AppendFormat("{0}^ := {1};\r\n", stTempPointerVar, stValue);
					}
				}
			}

			/// <summary>
			/// One scanner is shared by all helpers and reinitialised with each text it reads.
			/// </summary>
			private static readonly IScanner s_Scanner =
				APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, false, false, false, false);

			/// <summary>
			/// Characters removed when an expression becomes part of an identifier, e.g. a length
			/// text c.LEN becomes cLEN.
			/// </summary>
			private static readonly string[] s_stCharsToReplaceInExpressions = new[] { "(", ")", "[", "]", "^", "." };

			/// <summary>
			/// Returns null for empty text, for a missing precompile context, or when the analysis
			/// throws.
			/// </summary>
			public static IExpressionInfo GetExpressionInfo(string stExpr, Guid gdApplication, Guid gdSign)
			{
				if (stExpr == null || stExpr.Length == 0)
				{
					return null;
				}

				IPreCompileContext context = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApplication);
				if (context == null)
				{
					return null;
				}

				try
				{
					return context.GetExpressionInfo(gdSign, stExpr);
				}
				catch
				{
					return null;
				}
			}

			/// <summary>
			/// Generates the Read method interface.
			/// </summary>
			/// <returns>The string body.</returns>
			public string ReadInterface
			{
				// On 35.9 and later, loop counters and no_check are added for the array loops.
				get
				{
					Clear();
					string stAdd = string.Empty;
					if(CompilerVersions.GE_V35_9)
					{
						var sb = new StringBuilder();
						sb.Append("diIndex : DINT;\r\n");
						sb.Append("diIndex1 : DINT;\r\n");
						sb.Append("diIndex2 : DINT;\r\n");
						sb.Append("diIndex3 : DINT;\r\n");
						stAdd = sb.ToString();
						_sbTemp.Append("{attribute 'no_check'}");
					}
					_sbTemp.AppendFormat("{0}METHOD Read : BOOL\r\nVAR_INPUT\r\nEND_VAR\r\nVAR\r\n\tudiTemp : UDINT;{1}\r\nEND_VAR\r\n", _obj.MessageGuidPragma, stAdd);
					return _sbTemp.ToString();
				}
			}

			/// <summary>
			/// Generates the Read method body.
			/// </summary>
			/// <returns>The string body.</returns>
			public string ReadBody(string stDSPrgName)
			{
				Clear();
				_sbTemp.AppendFormat("{0}", _obj.MessageGuidPragma);
				_sbTemp.Append("{implicit on}\r\n");
				bool bDataSourcesAwareness = Common.CompilerVersionIncludesDataSourcesAwareness;
				bool bDataSourcesExistent = GetDatasourcesVariableCandidates(_obj.Variables).Length != 0;

				if (bDataSourcesAwareness && bDataSourcesExistent)
				{
					// data server runtime exchange if data server is attached and rd variables are existent

					if (CompilerVersions.GE_V35_12_20)
					{
						_sbTemp.AppendLine(string.Format(
							"\r\n{{IF defined(variable:g_DataSources)}}\r\n\t{{IF NOT defined(variable:{0})}}\r\n\t\t{{warning '{1}' show_compile}}\r\n\t{{ELSE}}\r\n\t\t{{implicit on}}\r\n\t\t{2}();\r\n\t\t{{IF defined(pou:{5})}}\r\n\t\t\tudiTemp := {5}({2}.{3}, '{6}', FALSE, g_RecipeManager, g_DataSources);\r\n\t\t{{ELSE}}\r\n\t\t\tudiTemp := {4}({2}.{3}, FALSE, g_RecipeManager, g_DataSources);\r\n\t\t{{END_IF}}\r\n\t\t{{implicit off}}\r\n\t{{END_IF}}\r\n{{END_IF}}\r\nIF udiTemp = 0 THEN\r\n",
							_identifiers.RecipeManager_Version_AtLeast_3_5_10, Strings.NoDataSourcesSupport_Warning, stDSPrgName,
							RemoteVarsStructName, _identifiers.RecipeDoDataSourcesExchange, _identifiers.RecipeDoDataSourcesExchange2,
							_obj.MetaObject.Name));
					}
					else if (CompilerVersions.GE_V35_10)
					{
						_sbTemp.AppendLine(string.Format(
							"\r\n{{IF defined(variable:g_DataSources)}}\r\n\t{{IF NOT defined(variable:{0})}}\r\n\t\t{{warning '{1}' show_compile}}\r\n\t{{ELSE}}\r\n\t\t{{implicit on}}\r\n\t\t{2}();\r\n        udiTemp := {4}({2}.{3}, FALSE, g_RecipeManager, g_DataSources);\r\n\t\t{{implicit off}}\r\n\t{{END_IF}}\r\n{{END_IF}}\r\nIF udiTemp = 0 THEN\r\n",
							_identifiers.RecipeManager_Version_AtLeast_3_5_10, Strings.NoDataSourcesSupport_Warning, stDSPrgName,
							RemoteVarsStructName, _identifiers.RecipeDoDataSourcesExchange));
					}
					else
					{
						_sbTemp.AppendLine(string.Format(
							"\r\n{{IF defined(variable:g_DataServer)}}\r\n\t{{implicit on}}\r\n\t\t{{IF NOT (defined(variable:__DATASERVER_VERSION_3_2_0_1) AND defined(variable:DSD_STANDARDMONITORING_VERSION_ATLEAST_3_2_0_1))}}\r\n\t\t\t{{warning '{3}' show_compile}}\r\n\t\t{{END_IF}}\r\n\t{{implicit off}}\r\n\t{{IF NOT defined(variable:{4})}}\r\n\t\t{{warning '{0}' show_compile}}\r\n\t{{ELSE}}\r\n\t\t{{implicit on}}\r\n\t\t{1}();\r\n        {{IF defined(variable:{6})}}\r\n\t\t    udiTemp := {5}({1}.{2}, FALSE, g_RecipeManager, g_DataServer);\r\n        {{ELSE}}\r\n            udiTemp := {5}({1}.{2}, FALSE);\r\n        {{END_IF}}\r\n\t\t{{implicit off}}\r\n\t{{END_IF}}\r\n{{END_IF}}\r\nIF udiTemp = 0 THEN\r\n",
							Strings.NoDataServerSupport_Warning, stDSPrgName,
							RemoteVarsStructName, Strings.NoDataServerSupportDueToDsLibs_Warning,
							_identifiers.RecipeManager_Version_AtLeast_3_2_0_0, _identifiers.RecipeDoDataSourcesExchange,
							_identifiers.RecipeManager_Version_AtLeast_3_3_0_0));
					}
				}

				// check at runtime for variables that got added to the recipe manager twice
				var generateDupCheck = false;
				Dictionary<string, IRecipeVariable> variablesSeenSoFar = null; 
				Dictionary<string, object> lastVarNames = null; 
				List<IRecipeVariable> duplicatedVariables = null;

				// From 35.5 on, names read more than once are collected for compile warnings.
				if (CompilerVersions.GE_35_5)
				{
					generateDupCheck = true;
					variablesSeenSoFar = new Dictionary<string, IRecipeVariable>();
					lastVarNames = new Dictionary<string, object>();
					duplicatedVariables = new List<IRecipeVariable>();
				}
				var vars = _obj.Variables;
				var alreadyGeneratedArrays = new Hashtable();
				IRecipeVariableTreeTableNode prevVarNode = null;
				for (int i = 0; i < _obj.Variables.Count; i++)
				{
					var @var = vars[i];
					var var3 = @var as IRecipeVariable3;
					IRecipeVariableTreeTableNode varNode = null;
					bool bIsArrayVariable = false;
					UserdefTypeOptimization userdefTypeOptimization;
					
					if (IsUserdefTypeOptimization(ref i, _userdefTypeOptimizations, out userdefTypeOptimization))
					{
						bIsArrayVariable = true;
					}

					if (var3 != null && bIsArrayVariable == false)
					{
						bIsArrayVariable = FindNodeAndCheckForArrayVariable(i, ref varNode, ref prevVarNode, var3);
					}
					SourcePositionTool sptType = SourcePositionTool.CreateForVariable(@var, VariablePositionInfo.VariableName);
					if (bIsArrayVariable)
					{
						if (varNode != null && !alreadyGeneratedArrays.ContainsKey(varNode.RecipeVariableParent))
						{
							SetArrayGenerationState(i, varNode, var3);
							GenerateArrayLoopRead(varNode);
							alreadyGeneratedArrays.Add(varNode.RecipeVariableParent, null);
						}
						else if (userdefTypeOptimization != null && !alreadyGeneratedArrays.ContainsKey(userdefTypeOptimization.ConGenKey))
						{
							// Read code for a block is emitted once, keyed by the block's
							// ConGenKey.
							GenerateReadBodyForUserdefTypeOptimization(userdefTypeOptimization);
							alreadyGeneratedArrays.Add(userdefTypeOptimization.ConGenKey, null);
						}
					}
					else
					{
						// set the temp variable to read from first ...
						_sbTemp.AppendFormat("{0}{1} := {2} := {3};\r\n"
							, sptType.PositionPragma, VarName(i), CopyVarName(i), @var.VariableName);

						_sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
					}
					
					if (generateDupCheck)
					{
						// store name of all read variables
						if (!variablesSeenSoFar.ContainsKey(@var.VariableName))
						{
							// check for warning, first occurence
							variablesSeenSoFar.Add(@var.VariableName, @var);
						}
						else
						{
							// current variable was added to list already, need warning, add to dupes only if name has not been added to dupes before
							duplicatedVariables.Add(@var);
							// check if dupe name was written out already for the warning
							if (!lastVarNames.ContainsKey(@var.VariableName))
							{
								// had not been added to list, add it now
								lastVarNames.Add(@var.VariableName, null);
							}
						}
					}
				}
				if (bDataSourcesAwareness && bDataSourcesExistent)
				{
					_sbTemp.AppendLine("END_IF");
				}

				// Example: names A, B, A, A leave the second and third A as duplicates; the first
				// A is appended and the list reversed, giving A1, A3, A2, each warned only when
				// the parent keeps recipes in the PLC.
				if (generateDupCheck)
				{
					// read names to not write a lot of warnings and write a warning for variable names added twice to RecipeManager.
					foreach (KeyValuePair<string, object> pair in lastVarNames)
					{
						IRecipeVariable var = null;
						if (variablesSeenSoFar.TryGetValue(pair.Key, out var))
						{
							duplicatedVariables.Add(var);
						}
					}

					// reverse order of duplicates for warnings, is structured like a stack, last added is checked first
					duplicatedVariables.Reverse();

					// generate the warning after the code, cannot be changed easily
					foreach (IRecipeVariable var in duplicatedVariables)
					{
						var obj = APEnvironment.ObjectMgr.GetObjectToRead(_obj._metaObject.ProjectHandle, _obj._metaObject.ParentObjectGuid).Object as IRecipeManObject3;
						SourcePositionTool sptType = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.VariableName);
						string stHelp = string.Format(Strings.Recipes_VariableDuplicate_Warning, var.VariableName, _obj._metaObject.Name);
						if (obj.RecipesInPlc)
						{
							_sbTemp.AppendFormat("{0}{{warning '{1}' show_compile}}", sptType.PositionPragma, stHelp);
						}
					}
				}

				_sbTemp.Append("{implicit off}\r\n");
				return _sbTemp.ToString();
			}

			/// <summary>
			/// Emits loops copying each member's live value into its value array and copy array,
			/// split after the member limit like the FillDescription blocks.
			/// </summary>
			private void GenerateReadBodyForUserdefTypeOptimization(UserdefTypeOptimization userdefTypeOptimization)
			{
				string stIndexHelp = "diIndex1]";
				string stArrayName = userdefTypeOptimization.VarName + stIndexHelp;
				uint uiStateOptimizeMaxUserdefVars = 0;

				foreach (var userdef in userdefTypeOptimization.Userdef)
				{
					if (uiStateOptimizeMaxUserdefVars == 0)
					{
						this._sbTemp.AppendFormat("FOR diIndex1 := {0} TO {1} DO\r\n", userdefTypeOptimization.StartIndex, userdefTypeOptimization.EndIndex);
					}
					string stHelp = stArrayName + userdef.Member;
					this._sbTemp.AppendFormat("{0}[diIndex1] := {1}[diIndex1] := {2};\r\n", userdef.VarName, userdef.CopyVarName, stHelp);
					this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
					
					uiStateOptimizeMaxUserdefVars++;

					if (uiStateOptimizeMaxUserdefVars == _uiOptimizeMaxUserdefVars)
					{
						this._sbTemp.Append("END_FOR\r\n");
						uiStateOptimizeMaxUserdefVars = 0;
					}
				}
				if (uiStateOptimizeMaxUserdefVars != 0)
				{
					this._sbTemp.Append("END_FOR\r\n");
				}
			}

			/// <summary>
			/// Emits loops returning on the first member element that differs from the stored
			/// value, split after the member limit.
			/// </summary>
			private void GenerateCompareForUserdefTypeOptimization(UserdefTypeOptimization userdefTypeOptimization)
			{
				string stIndexHelp = "diIndex1]";
				string stArrayName = userdefTypeOptimization.VarName + stIndexHelp;
				int iVarsInArray = userdefTypeOptimization.Userdef.Count;
				uint uiStateOptimizeMaxUserdefVars = 0;

				for (int i = 0; i < iVarsInArray; i++)
				{
					if (uiStateOptimizeMaxUserdefVars == 0)
					{
						this._sbTemp.AppendFormat("FOR diIndex1 := {0} TO {1} DO\r\n", userdefTypeOptimization.StartIndex, userdefTypeOptimization.EndIndex);
					}
					string stHelp = stArrayName + userdefTypeOptimization.Userdef[i].Member;

					this._sbTemp.AppendFormat("IF {0} <> {1}[diIndex1] THEN\r\nRETURN;\r\nEND_IF\r\n", stHelp, userdefTypeOptimization.Userdef[i].VarName);
					this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
				
					uiStateOptimizeMaxUserdefVars++;

					if (uiStateOptimizeMaxUserdefVars == _uiOptimizeMaxUserdefVars)
					{
						this._sbTemp.Append("END_FOR\r\n");
						uiStateOptimizeMaxUserdefVars = 0;
					}
				}
				if (uiStateOptimizeMaxUserdefVars != 0)
				{
					this._sbTemp.Append("END_FOR\r\n");
				}
			}

			/// <summary>
			/// Generates the Write method interface.
			/// </summary>
			/// <returns>The string body.</returns>
			public string WriteInterface
			{
				// Same loop counters as ReadInterface; no udiTemp is needed.
				get
				{
					Clear();
					string stAdd = string.Empty;
					if(CompilerVersions.GE_V35_9)
					{
						var sb = new StringBuilder();
						sb.Append("\r\ndiIndex : DINT;\r\n");
						sb.Append("diIndex1 : DINT;\r\n");
						sb.Append("diIndex2 : DINT;\r\n");
						sb.Append("diIndex3 : DINT;\r\n");
						stAdd = sb.ToString();
						_sbTemp.Append("{attribute 'no_check'}");
					}
					_sbTemp.AppendFormat("{0}METHOD Write : BOOL\r\nVAR_INPUT\r\nEND_VAR\r\nVAR{1}\r\nEND_VAR\r\n", _obj.MessageGuidPragma, stAdd);
					return _sbTemp.ToString();
				}
			}
			private void GenerateWriteBodyBoundariesLowerAndUpperBoundUsed(IRecipeVariable var, IRecipeVariableBoundaries boundaries
				, SourcePositionTool sptMin, SourcePositionTool sptMax, bool bDoNotWriteMinMaxToVariables, 
				ref string stRValue, ref string stIfMinMaxStatement)
			{
				string stHelp = string.Empty;
				if (!MinMaxChecker.IsMinMaxInLimits(boundaries.UpperBound, boundaries.LowerBound, boundaries.Type, ref stHelp))
				{
					if (string.IsNullOrEmpty(stHelp))
					{
						stHelp = string.Format(Strings.InvalidLimits_Error, var.VariableName);
					}
					stHelp = stHelp.Replace("'", "");
					_sbTemp.AppendFormat("{0}{{warning '{1}' show_compile}}", sptMin.PositionPragma, stHelp);
				}
				if (bDoNotWriteMinMaxToVariables)
				{
					stIfMinMaxStatement = string.Format("IF({0}{1}{2} <= {3} AND {3} <= {4}{5}{2}) THEN", 
						sptMin.PositionPragma, boundaries.LowerBound, SourcePositionTool.EmptyPositionPragma, 
						stRValue, sptMax.PositionPragma, boundaries.UpperBound);
				}
				else
				{
					stRValue = string.Format("LIMIT({0}{1}{2}, {3}, {4}{5}{2})",
						sptMin.PositionPragma, boundaries.LowerBound, SourcePositionTool.EmptyPositionPragma, stRValue,
						sptMax.PositionPragma, boundaries.UpperBound);
				}
			}
			/// <summary>
			/// Lower bound only: an IF requiring value &gt;= bound, or MAX(bound, value).
			/// </summary>
			private void GenerateWriteBodyBoundariesLowerBoundUsed(IRecipeVariableBoundaries boundaries
				, SourcePositionTool sptMin, bool bDoNotWriteMinMaxToVariables, 
				ref string stRValue, ref string stIfMinMaxStatement)
			{
				if (bDoNotWriteMinMaxToVariables)
				{
					stIfMinMaxStatement = string.Format("IF({0}{1}{2} <= {3}) THEN",
						sptMin.PositionPragma, boundaries.LowerBound, SourcePositionTool.EmptyPositionPragma, stRValue);
				}
				else
				{
					stRValue = string.Format("MAX({0}{1}{2}, {3})",
						sptMin.PositionPragma, boundaries.LowerBound, SourcePositionTool.EmptyPositionPragma, stRValue);
				}
			}
			/// <summary>
			/// Upper bound only: an IF requiring value &lt;= bound, or MIN(bound, value).
			/// </summary>
			private void GenerateWriteBodyBoundariesUpperBoundUsed(IRecipeVariableBoundaries boundaries
				, SourcePositionTool sptMax, bool bDoNotWriteMinMaxToVariables, 
				ref string stRValue, ref string stIfMinMaxStatement)
			{
				if (bDoNotWriteMinMaxToVariables)
				{
					stIfMinMaxStatement = string.Format("IF({3} <= {0}{1}{2}) THEN",
						sptMax.PositionPragma, boundaries.UpperBound, SourcePositionTool.EmptyPositionPragma, stRValue);
				}
				else
				{
					stRValue = string.Format("MIN({0}{1}{2}, {3})",
						sptMax.PositionPragma, boundaries.UpperBound, SourcePositionTool.EmptyPositionPragma, stRValue);
				}
			}
			/// <summary>
			/// Chooses the case from which bound strings are non-empty; without Boundaries both
			/// references stay unchanged.
			/// </summary>
			public void GenerateWriteBodyBoundaries(IRecipeVariable var, bool bDoNotWriteMinMaxToVariables, ref string stRValue, ref string stIfMinMaxStatement)
			{
				bool bLowerBoundUsed = false;
				bool bUpperBoundUsed = false;

				IRecipeVariableBoundaries boundaries = var.Boundaries;
				if (boundaries != null)
				{
					bLowerBoundUsed = boundaries.LowerBound != null && boundaries.LowerBound.Length > 0;
					bUpperBoundUsed = boundaries.UpperBound != null && boundaries.UpperBound.Length > 0;
				}
				if (boundaries != null)
				{
					bLowerBoundUsed = boundaries.LowerBound != null && boundaries.LowerBound.Length > 0;
					bUpperBoundUsed = boundaries.UpperBound != null && boundaries.UpperBound.Length > 0;

					var sptMin = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.MinValue);
					var sptMax = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.MaxValue);

					if (bLowerBoundUsed && bUpperBoundUsed)
					{
						GenerateWriteBodyBoundariesLowerAndUpperBoundUsed(var, boundaries, sptMin, sptMax, bDoNotWriteMinMaxToVariables, ref stRValue, ref stIfMinMaxStatement);
					}
					else if (bLowerBoundUsed)
					{
						GenerateWriteBodyBoundariesLowerBoundUsed(boundaries, sptMin, bDoNotWriteMinMaxToVariables, ref stRValue, ref stIfMinMaxStatement);
					}
					else if (bUpperBoundUsed)
					{
						GenerateWriteBodyBoundariesUpperBoundUsed(boundaries, sptMax, bDoNotWriteMinMaxToVariables, ref stRValue, ref stIfMinMaxStatement);
					}
				}
			}

			/// <summary>
			/// Generates the Write method body.
			/// </summary>
			/// <returns>The string body.</returns>
			public string WriteBody(string stDSPrgName)
			{
				Clear();
				_sbTemp.AppendFormat("{0}", _obj.MessageGuidPragma);
				_sbTemp.Append("{implicit on}\r\n");

				var vars = _obj.Variables;
				var alreadyGeneratedArrays = new Hashtable();
				IRecipeVariableTreeTableNode prevVarNode = null;

				var metaO = APEnvironment.ObjectMgr.GetObjectToRead(_obj.MetaObject.ProjectHandle, _obj.MetaObject.ParentObjectGuid);
				var logWriteType = CompilerVersions.GE_V35_12 && metaO != null && metaO.Object is RecipeManObject && ((RecipeManObject)metaO.Object).StorageSettings is IRecipeManagerStorageSettings4 && ((IRecipeManagerStorageSettings4)((RecipeManObject)metaO.Object).StorageSettings).WriteType == RecipeManagerWriteType.DoNotWriteMinMaxToVariables;

				for (int i = 0; i < vars.Count; i++)
				{
					var @var = vars[i];
					var sptType = SourcePositionTool.CreateForVariable(@var, VariablePositionInfo.VariableName);
					var var3 = @var as IRecipeVariable3;
					IRecipeVariableTreeTableNode varNode = null;
					bool bIsArrayVariable = false;
					UserdefTypeOptimization userdefTypeOptimization;

					if (IsUserdefTypeOptimization(ref i, _userdefTypeOptimizations, out userdefTypeOptimization))
					{
						bIsArrayVariable = true;
					}

					if (var3 != null && bIsArrayVariable == false)
					{
						bIsArrayVariable = FindNodeAndCheckForArrayVariable(i, ref varNode, ref prevVarNode, var3);
					}

					string stLValue = sptType.PositionPragma + @var.VariableName + " ";
					string stRValue = VarName(i);
					string stIfMinMaxStatement = string.Empty;
					// The bounds are applied before the variable kind is known; array elements
					// have no bounds, so their loops write unchanged.
					GenerateWriteBodyBoundaries(@var, logWriteType, ref stRValue, ref stIfMinMaxStatement);

					if (bIsArrayVariable)
					{
						if (varNode != null && !alreadyGeneratedArrays.ContainsKey(varNode.RecipeVariableParent))
						{
							SetArrayGenerationState(i, varNode, var3);
							GenerateArrayLoopWrite(varNode);
							alreadyGeneratedArrays.Add(varNode.RecipeVariableParent, null);
						}
						else if (userdefTypeOptimization != null && !alreadyGeneratedArrays.ContainsKey(userdefTypeOptimization.ConGenKey))
						{
							GenerateWriteBodyForUserdefTypeOptimization(userdefTypeOptimization, logWriteType);
							alreadyGeneratedArrays.Add(userdefTypeOptimization.ConGenKey, null);
						}
					}
					else
					{
						// The guarding IF is emitted only in the DoNotWriteMinMaxToVariables mode
						// and when a bound produced a statement.
						if (logWriteType && !string.IsNullOrEmpty(stIfMinMaxStatement))
						{
							_sbTemp.AppendFormat("{0}\r\n\t{1} := {2};\r\nEND_IF\r\n", stIfMinMaxStatement, stLValue, stRValue);
						}
						else
						{
							_sbTemp.AppendFormat("{0} := {1};\r\n", stLValue, stRValue);
						}
					}
					
					_sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
				}

				bool bDataSourcesAwareness = Common.CompilerVersionIncludesDataSourcesAwareness;
				bool bDataSourcesExistent = GetDatasourcesVariableCandidates(_obj.Variables).Length != 0;

				// The exchange after writing passes TRUE where Read passes FALSE.
				if (bDataSourcesAwareness && bDataSourcesExistent)
				{
					// start data server runtime exchange if data server is attached and rd variables are existent

					if (CompilerVersions.GE_V35_12_20)
					{
						_sbTemp.AppendLine(string.Format(
							"\r\n{{IF defined(variable:g_DataSources)}}\r\n\t{{IF defined(variable:{2})}}\r\n\t\t{{implicit on}}\r\n\t\t{0}();\r\n\t\t{{IF defined(pou:{4})}}\r\n\t\t    {4}({0}.{1}, '{5}', TRUE, g_RecipeManager, g_DataSources);\r\n\t\t{{ELSE}}\r\n\t\t\t{3}({0}.{1}, TRUE, g_RecipeManager, g_DataSources);\r\n\t\t{{END_IF}}\r\n\t\t{{implicit off}}\r\n\t{{END_IF}}\r\n{{END_IF}}\r\n",
							stDSPrgName, RemoteVarsStructName, _identifiers.RecipeManager_Version_AtLeast_3_5_10,
							_identifiers.RecipeDoDataSourcesExchange, _identifiers.RecipeDoDataSourcesExchange2, _obj.MetaObject.Name));	
					}
					else if (CompilerVersions.GE_V35_10)
					{
						_sbTemp.AppendLine(string.Format(
							"\r\n{{IF defined(variable:g_DataSources)}}\r\n\t{{IF defined(variable:{2})}}\r\n\t\t{{implicit on}}\r\n\t\t{0}();\r\n\t    {3}({0}.{1}, TRUE, g_RecipeManager, g_DataSources);\r\n\t\t{{implicit off}}\r\n\t{{END_IF}}\r\n{{END_IF}}\r\n",
							stDSPrgName, RemoteVarsStructName, _identifiers.RecipeManager_Version_AtLeast_3_5_10,
							_identifiers.RecipeDoDataSourcesExchange));
					}
					else
					{
						_sbTemp.AppendLine(string.Format(
							"\r\n{{IF defined(variable:g_DataServer)}}\r\n\t{{IF defined(variable:{2})}}\r\n\t\t{{implicit on}}\r\n\t\t{0}();\r\n        {{IF defined(variable:{4})}}\r\n\t\t    {3}({0}.{1}, TRUE, g_RecipeManager, g_DataServer);\r\n        {{ELSE}}\r\n            {3}({0}.{1}, TRUE);\r\n        {{END_IF}}\r\n\t\t{{implicit off}}\r\n\t{{END_IF}}\r\n{{END_IF}}\r\n",
							stDSPrgName, RemoteVarsStructName, _identifiers.RecipeManager_Version_AtLeast_3_2_0_0,
							_identifiers.RecipeDoDataSourcesExchange, _identifiers.RecipeManager_Version_AtLeast_3_3_0_0));
					}
				}

				_sbTemp.Append("{implicit off}\r\n");
				return _sbTemp.ToString();
			}

			/// <summary>
			/// Inside a member's loop, emits an IF/ELSIF chain on diIndex1 for the elements whose
			/// variables have bounds and an ELSE that writes unchanged. Example: start index 0 with
			/// bounds only on element 1 gives IF diIndex1 = 1 ... ELSE ... END_IF.
			/// </summary>
			private void CreateBoundariesCodeForUserdefTypeToOptimize(UserdefTypeToOptimize userdef, int startIndex, bool bDoNotWriteMinMaxToVariables, string stVarNameHelpMember)
			{
				string stRValue;

				bool bFirstIndex = true;
				int iIndex = startIndex;
				{
					foreach (var var in userdef.RecipeVariables)
					{
						if (var.Boundaries != null)
						{
							var sptType = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.VariableName);
							var stLValue = sptType.PositionPragma + stVarNameHelpMember + " ";
							string stIfMinMaxStatement = string.Empty;
							stRValue = string.Format("{0}[diIndex1] ", userdef.VarName);

							GenerateWriteBodyBoundaries(var, bDoNotWriteMinMaxToVariables, ref stRValue, ref stIfMinMaxStatement);

							if (bFirstIndex)
							{
								_sbTemp.AppendFormat("IF diIndex1 = {0} THEN\r\n", iIndex);
							}
							else
							{
								_sbTemp.AppendFormat("ELSIF diIndex1 = {0} THEN\r\n", iIndex);
							}
							if (bDoNotWriteMinMaxToVariables && !string.IsNullOrEmpty(stIfMinMaxStatement))
							{
								_sbTemp.AppendFormat("{0}\r\n\t{1} := {2};\r\nEND_IF\r\n", stIfMinMaxStatement, stLValue, stRValue);
							}
							else
							{
								_sbTemp.AppendFormat("{0} := {1};\r\n", stLValue, stRValue);
							}

							bFirstIndex = false;
						}
						// Element numbers follow the order of the member's recipe variables,
						// starting at the block start index.
						iIndex++;
					}
				}
				stRValue = string.Format("{0}[diIndex1] ", userdef.VarName);
				_sbTemp.Append("ELSE\r\n");
				_sbTemp.AppendFormat("{0} := {1};\r\n", stVarNameHelpMember, stRValue);
				_sbTemp.Append("END_IF\r\n");
			}

			/// <summary>
			/// Emits the Write loops of one block, using the bound chain only for members that
			/// contain bounds.
			/// </summary>
			private void GenerateWriteBodyForUserdefTypeOptimization(UserdefTypeOptimization userdefTypeOptimization, bool bDoNotWriteMinMaxToVariables)
			{
				string stIndexHelp = "diIndex1]";
				string stArrayName = userdefTypeOptimization.VarName + stIndexHelp;
				uint uiStateOptimizeMaxUserdefVars = 0;

				foreach (var userdef in userdefTypeOptimization.Userdef)
				{
					if (uiStateOptimizeMaxUserdefVars == 0)
					{
						this._sbTemp.AppendFormat("FOR diIndex1 := {0} TO {1} DO\r\n", userdefTypeOptimization.StartIndex, userdefTypeOptimization.EndIndex);
					}
					string stHelp = stArrayName + userdef.Member;
					
					if(userdef.ContainsBoundaries())
					{
						CreateBoundariesCodeForUserdefTypeToOptimize(userdef, userdefTypeOptimization.StartIndex, bDoNotWriteMinMaxToVariables, stHelp);
					}
					else
					{
						this._sbTemp.AppendFormat("{0} := {1}[diIndex1];\r\n", stHelp, userdef.VarName);
					}
					this._sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
					
					uiStateOptimizeMaxUserdefVars++;

					if (uiStateOptimizeMaxUserdefVars == _uiOptimizeMaxUserdefVars)
					{
						this._sbTemp.Append("END_FOR\r\n");
						uiStateOptimizeMaxUserdefVars = 0;
					}
				}
				if (uiStateOptimizeMaxUserdefVars != 0)
				{
					this._sbTemp.Append("END_FOR\r\n");
				}
			}

			/// <summary>
			/// Generates the UpdateFromDescription method interface.
			/// </summary>
			/// <returns>The string body.</returns>
			public string UpdateFromDescriptionInterface
			{
				// Clears the type pointer map and declares one pointer per distinct type from 33.1
				// on (one per variable before); the body then uses these names.
				get
				{
					Clear();
					_htTypePointers.Clear();
					
					_sbTemp.AppendFormat("{0}", _obj.MessageGuidPragma);
					if(CompilerVersions.GE_V35_9)
					{
						_sbTemp.Append("{attribute 'no_check'}");
					}
					_sbTemp.AppendFormat("{0}{1}", _obj.MessageGuidPragma, string.Format(
							"METHOD UpdateFromDescription : BOOL\r\nVAR_INPUT\r\n\tdesc : REFERENCE TO {0};\r\nEND_VAR\r\nVAR\r\n;", _identifiers.RecipeDescription));
										
					var vars = _obj.Variables;
					for (int i = 0; i < vars.Count; i++)
					{
						if (CompilerVersions.GE_33_1)
						{
							if (!_htTypePointers.ContainsKey(vars[i].TypeAsString))
							{
								_htTypePointers.Add(vars[i].TypeAsString, TempPointerTypeName(vars[i].TypeAsString));
								_sbTemp.AppendFormat("{0} : POINTER TO {1};\r\n", TempPointerTypeName(vars[i].TypeAsString), vars[i].TypeAsString);
							}
						}
						else
						{
							_sbTemp.AppendFormat("{0} : POINTER TO {1};\r\n", TempPointerName(i), vars[i].TypeAsString);	
						}
					}
					if(CompilerVersions.GE_V35_9)
					{
						_sbTemp.Append("diIndex : DINT;\r\n");
						_sbTemp.Append("diIndex1 : DINT;\r\n");
						_sbTemp.Append("diIndex2 : DINT;\r\n");
						_sbTemp.Append("diIndex3 : DINT;\r\n");
					}

					_sbTemp.Append("END_VAR\r\n");
					return _sbTemp.ToString();
				}
			}

			/// <summary>
			/// Generates the UpdateFromDescription method body.
			/// </summary>
			/// <returns>The string body.</returns>
			private string GetUpdateFromDescriptionBodyGE359()
			{
				Clear();
				_sbOptimized.Clear();

				_sbTemp.AppendFormat("{0}", _obj.MessageGuidPragma);
				_sbTemp.AppendFormat("IF desc.data.iDataCount <> {0} OR desc.data.pData = 0 THEN\r\n{1}\r\nRETURN;\r\n", _obj.Variables.Count, LanguageModelUtilities.GetOptionalLogOutput(_obj.MetaObject.Name, "Invalid RecipeDescription structure given in UpdateDescription"));
				_sbTemp.Append("END_IF\r\n");

				_sbTemp.AppendFormat("FOR diIndex := 0 TO {0} DO\r\n", _obj.Variables.Count - 1);
				_sbTemp.AppendFormat("{0}IF desc.data.pData^[diIndex].value.pData = 0 THEN\r\n{1}\r\nRETURN;\r\n", SourcePositionTool.EmptyPositionPragma, LanguageModelUtilities.GetOptionalLogOutput(_obj.MetaObject.Name, "Invalid RecipeDataValue for a variable"));
				_sbTemp.Append("END_IF\r\n");
				_sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
				_sbTemp.Append("END_FOR\r\n");

				_sbTemp.AppendFormat("{0} := TRUE;\r\n", "UpdateFromDescription");

				var alreadyGeneratedArrays = new Hashtable();
				IRecipeVariableTreeTableNode prevVarNode = null;
				for (int i = 0; i < _obj.Variables.Count; i++)
				{
					var @var = _obj.Variables[i];
					var var3 = @var as IRecipeVariable3;
					
					IRecipeVariableTreeTableNode varNode = null;
					bool bIsArrayVariable = false;

					UserdefTypeOptimization userdefTypeOptimization;
					if (IsUserdefTypeOptimization(ref i, _userdefTypeOptimizations, out userdefTypeOptimization))
					{
						bIsArrayVariable = true;
					}
				
					if (var3 != null && bIsArrayVariable == false)
					{
						bIsArrayVariable = FindNodeAndCheckForArrayVariable(i, ref varNode, ref prevVarNode, var3);
					}

					// Types not declared by the interface are still given a pointer name here.
					if (!_htTypePointers.ContainsKey(@var.TypeAsString))
					{
						_htTypePointers.Add(_obj.Variables[i].TypeAsString, TempPointerTypeName(@var.TypeAsString));
					}
					var stHelp = (string)_htTypePointers[@var.TypeAsString];
					GenerateCodeWithArrayOptimizationUpdateFromDescription(alreadyGeneratedArrays, i, var3, varNode, bIsArrayVariable, userdefTypeOptimization, stHelp);
				}
				this._sbTemp.AppendFormat("{0}(desc);\r\n", "UpdateFromDescriptionUserdefTypeOptimized");
				return _sbTemp.ToString();
			}

			/// <summary>
			/// Emits the element loops once per array or block, and for plain variables loads the
			/// pointer from the description and copies its target.
			/// </summary>
			private void GenerateCodeWithArrayOptimizationUpdateFromDescription(System.Collections.Hashtable htOptimizedGeneratedArrays,int i, IRecipeVariable3 var3, IRecipeVariableTreeTableNode varNode, bool bIsArrayVariable, UserdefTypeOptimization userdefTypeOptimization, string stPtr)
			{
				if (bIsArrayVariable)
				{
					if (varNode != null && !htOptimizedGeneratedArrays.ContainsKey(varNode.RecipeVariableParent))
					{
						SetArrayGenerationState(i, varNode, var3);
						GenerateArrayLoopUpdateFromDescription(i, varNode, stPtr);
						htOptimizedGeneratedArrays.Add(varNode.RecipeVariableParent, null);
						return;
					}
					else if (userdefTypeOptimization != null && !htOptimizedGeneratedArrays.ContainsKey(userdefTypeOptimization.ConGenKey))
					{
						GenerateUpdateFromDescriptionForUserdefTypeOptimization(userdefTypeOptimization, i);
						htOptimizedGeneratedArrays.Add(userdefTypeOptimization.ConGenKey, null);
						return;
					}
				}
				else
				{
					this._sbTemp.AppendFormat("{0} := desc.data.pData^[{1}].value.pData;\r\n", stPtr, i);
					this._sbTemp.AppendFormat("{0} := {1} := {2}^;\r\n", VarName(i), CopyVarName(i), stPtr);
					return;
				}
			}

			/// <summary>
			/// Emits into the optimised buffer the UpdateFromDescription code of one block starting
			/// at diIndex i, looking up the pointer by the member's type text, which the companion
			/// interface declares.
			/// </summary>
			private void GenerateUpdateFromDescriptionForUserdefTypeOptimization(UserdefTypeOptimization userdefTypeOptimization, int i)
			{
				if (userdefTypeOptimization.Userdef.Count == 0)
					return;
				this._sbOptimized.AppendFormat("{0}", string.Format("diIndex := {0};", i));

				uint uiStateOptimizeMaxUserdefVars = 0;
				foreach (var userdef in userdefTypeOptimization.Userdef)
				{
					if (uiStateOptimizeMaxUserdefVars == 0)
					{
						this._sbOptimized.AppendFormat("FOR diIndex1 := {0} TO {1} DO\r\n", userdefTypeOptimization.StartIndex, userdefTypeOptimization.EndIndex);
					}

					var stHlp = (string)_htTypePointers[userdef.Type];
					this._sbOptimized.AppendFormat("{0} := desc.data.pData^[diIndex].value.pData;\r\n", stHlp);
					this._sbOptimized.AppendFormat("{0}[diIndex1] := {1}[diIndex1] := {2}^;\r\n", userdef.VarName, userdef.CopyVarName, stHlp);
					this._sbOptimized.Append(SourcePositionTool.EmptyPositionPragma);
					this._sbOptimized.Append("diIndex := diIndex + 1;\r\n");

					uiStateOptimizeMaxUserdefVars++;
					if (uiStateOptimizeMaxUserdefVars == _uiOptimizeMaxUserdefVars)
					{
						this._sbOptimized.Append("END_FOR\r\n");
						uiStateOptimizeMaxUserdefVars = 0;
					}
				}
				if (uiStateOptimizeMaxUserdefVars != 0)
				{
					this._sbOptimized.Append("END_FOR\r\n");
				}
			}
			/// <summary>
			/// Generates the UpdateFromDescription method body.
			/// </summary>
			/// <returns>The string body.</returns>
			public string UpdateFromDescriptionBody
			{
				get
				{
					if(CompilerVersions.GE_V35_9)
					{
						return GetUpdateFromDescriptionBodyGE359();
					}
					Clear();
					_sbTemp.AppendFormat("{0}", _obj.MessageGuidPragma);
					_sbTemp.AppendFormat("IF desc.data.iDataCount <> {0} OR desc.data.pData = 0 THEN\r\n{1}\r\nRETURN;\r\n", _obj.Variables.Count, LanguageModelUtilities.GetOptionalLogOutput(_obj.MetaObject.Name, "Invalid RecipeDescription structure given in UpdateDescription"));
					_sbTemp.Append("END_IF\r\n");

					bool bGE_33_0_10 = CompilerVersions.GE_33_0_10;

					for (int i = 0; i < _obj.Variables.Count; i++)
					{
						var @var = _obj.Variables[i];
						var sptType = SourcePositionTool.CreateForVariable(@var, VariablePositionInfo.VariableType);
						_sbTemp.AppendFormat("{0}IF desc.data.pData^[{1}].value.typeof <> {4}.TYPE_{2} OR desc.data.pData^[{1}].value.pData = 0 THEN\r\n{3}\r\nRETURN;\r\n"
							, sptType.PositionPragma
							, i, AdaptStringTypes(@var.TypeAsString, bGE_33_0_10)
									, LanguageModelUtilities.GetOptionalLogOutput(_obj.MetaObject.Name, string.Format("Invalid RecipeDataValue for variable {0}", i))
									, _identifiers.IEC_DataType);
						
						_sbTemp.Append("END_IF\r\n");
						_sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
					}

					_sbTemp.AppendFormat("{0} := TRUE;\r\n", "UpdateFromDescription");
					for (int i = 0; i < _obj.Variables.Count; i++)
					{
						string stHelp = TempPointerName(i);
						if (CompilerVersions.GE_33_1)
						{
							if (!_htTypePointers.ContainsKey(_obj.Variables[i].TypeAsString))
							{
								_htTypePointers.Add(_obj.Variables[i].TypeAsString, TempPointerTypeName(_obj.Variables[i].TypeAsString));
							}

							stHelp = (string)_htTypePointers[_obj.Variables[i].TypeAsString];
						}
						_sbTemp.AppendFormat("{0} := desc.data.pData^[{1}].value.pData;\r\n", stHelp, i);
							this._sbTemp.AppendFormat("{0} := {1} := {2}^;\r\n", VarName(i), CopyVarName(i), stHelp);
					}
					return _sbTemp.ToString();
				}
			}
			/// <summary>
			/// Clears the type pointer map again and declares one pointer per distinct type for the
			/// companion method.
			/// </summary>
			internal string UpdateFromDescriptionUserdefTypeOptimizedInterface
			{
				get
				{
					Clear();
					_htTypePointers.Clear();
					_sbTemp.AppendFormat("{0}", _obj.MessageGuidPragma);
					_sbTemp.Append("{attribute 'no_check'}");
					_sbTemp.AppendFormat("{0}{1}", _obj.MessageGuidPragma, string.Format(
							"METHOD {0}\r\nVAR_INPUT\r\n\tdesc : REFERENCE TO {1};\r\nEND_VAR\r\nVAR\r\n;", "UpdateFromDescriptionUserdefTypeOptimized", _identifiers.RecipeDescription));

					for (int i = 0; i < _obj.Variables.Count; i++)
					{
						if (!_htTypePointers.ContainsKey(_obj.Variables[i].TypeAsString))
						{
							_htTypePointers.Add(_obj.Variables[i].TypeAsString, TempPointerTypeName(_obj.Variables[i].TypeAsString));
							_sbTemp.AppendFormat("{0} : POINTER TO {1};\r\n", TempPointerTypeName(_obj.Variables[i].TypeAsString), _obj.Variables[i].TypeAsString);
						}
					}
					this._sbTemp.Append("diIndex : DINT;\r\n");
					this._sbTemp.Append("diIndex1 : DINT;\r\n");
					this._sbTemp.Append("END_VAR\r\n");
					return _sbTemp.ToString();
				}
			}

			/// <summary>
			/// Returns what the UpdateFromDescription body collected, so that body must be
			/// generated first.
			/// </summary>
			internal string UpdateFromDescriptionUserdefTypeOptimizedBody
			{
				get
				{
					return _sbOptimized.ToString();
				}
			}

			/// <summary>
			/// Generates the Name property get method interface.
			/// </summary>
			/// <returns>The string body.</returns>
			public string NameInterfaceGetName
			{
				get
				{
					Clear();
					// The getter returns the stored name variable.
					_sbTemp.AppendFormat("{0}{1}", _obj.MessageGuidPragma, "METHOD __getName : STRING\r\nVAR\r\nEND_VAR\r\n");
					return _sbTemp.ToString();
				}
			}

			/// <summary>
			/// Generates the Name property get method body.
			/// </summary>
			/// <returns>The string body.</returns>
			public string NameBodyGetName
			{
				get
				{
					return string.Format("{{implicit on}}\r\n{0}__getName := {1};\r\n{{implicit off}}", _obj.MessageGuidPragma, NAMEVAR);
				}
			}

			/// <summary>
			/// Generates the Name property set method interface.
			/// </summary>
			/// <returns>The string body.</returns>
			public string NameInterfaceSetName
			{
				get
				{
					Clear();
					// The setter copies its Name input into the stored name variable.
					_sbTemp.AppendFormat("{0}{1}", _obj.MessageGuidPragma, "METHOD __setName : BOOL\r\nVAR_INPUT\r\n    Name : STRING;\r\nEND_VAR\r\n");
					return _sbTemp.ToString();
				}
			}

			/// <summary>
			/// Generates the Name property set method body.
			/// </summary>
			/// <returns>The string body.</returns>
			public string NameBodySetName
			{
				get
				{
					return string.Format("{{implicit on}}\r\n{0}{1} := Name;\r\n{{implicit off}}", _obj.MessageGuidPragma, NAMEVAR);
				}
			}

			/// <summary>
			/// Generates the Recipe Initializing function interface.
			/// </summary>
			/// <returns>The string</returns>
			public string RecipeInitInterface
			{
				get
				{
					Clear();
					var htHelp = new Hashtable();
					var stFunctionInterface = string.Format("FUNCTION {0} : BOOL\r\nVAR_INPUT\r\nEND_VAR\r\n", ValueInitFunction(_obj.MetaObject.Name));
					_sbTemp.AppendFormat("{0}\r\n{{implicit on}}{1}\r\nVAR\r\n", _obj.MessageGuidPragma, stFunctionInterface);

					foreach (IRecipeVariable va in _obj.Variables)
					{
						if (!htHelp.ContainsKey(va.TypeAsString))
						{
							_sbTemp.AppendFormat("{0} : POINTER TO {1};\r\n", PointerFromType(va.TypeAsString), va.TypeAsString);
							htHelp.Add(va.TypeAsString, null);
						}
					}
					if(CompilerVersions.GE_V35_9)
					{
						_sbTemp.Append("diIndex : DINT;\r\n");
					}
			
					_sbTemp.AppendFormat("def : {0};\r\nrecDesc : {1};\r\ncursor : {2};\r\ni : INT;\r\nxRecipeModified : BOOL;\r\n",
								_identifiers.IRecipeDefinition, _identifiers.RecipeDescription, _identifiers.IRecipeSelection);
					if(CompilerVersions.GE_V35_17)
					{
						_sbTemp.AppendFormat("iRecipeCheckOnStart : {0};\r\n", _identifiers.IRecipeCheckOnStart);
					}
					_sbTemp.Append("END_VAR\r\n{implicit off}\r\n");

					return _sbTemp.ToString();
				}
			}

			/// <summary>
			/// Quoted values are checked by parsing them as a literal; when that throws
			/// FormatException the quotes are stripped and the text converted again. Unquoted
			/// values are converted into a literal. A lone quote is not stripped.
			/// </summary>
			private string GetStringLiteral(string stValue)
			{
				var converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.FullText);
				var converter3 = converter as IConverterToIEC3;
				if (stValue.StartsWith("'") && stValue.EndsWith("'"))
				{
					if (converter3 == null)
						return stValue;
					var converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
					try
					{
						converterFromIEC.GetSingleByteString(stValue);
					}
					catch (FormatException)
					{
						if ("'" != stValue)
						{
							stValue = stValue.Substring(1, stValue.Length - 2);
						}
						stValue = converter3.GetSingleByteString(stValue, true);
					}
				}
				else if (null == converter3)
				{
					stValue = converter.GetLiteralText(stValue, TypeClass.STRING);
				}
				else
				{
					stValue = converter3.GetSingleByteString(stValue, true);
				}
				return stValue;
			}

			/// <summary>
			/// Same as GetStringLiteral for double-quoted WSTRING values.
			/// </summary>
			private string GetWStringLiteral(string stValue)
			{
				var converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.FullText);
				var converter3 = converter as IConverterToIEC3;
				if (stValue.StartsWith("\"") && stValue.EndsWith("\""))
				{
					if (converter3 == null)
						return stValue;
					var converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
					try
					{
						converterFromIEC.GetDoubleByteString(stValue);
					}
					catch (FormatException)
					{
						if ("\"" != stValue)
						{
							stValue = stValue.Substring(1, stValue.Length - 2);
						}
						stValue = converter3.GetDoubleByteString(stValue, true);
					}
				}
				else if (null == converter3)
				{
					stValue = converter.GetLiteralText(stValue, TypeClass.WSTRING);
				}
				else
				{
					stValue = converter3.GetDoubleByteString(stValue, true);
				}
				return stValue;
			}

			/// <summary>
			/// Generates the Recipe Initializing function body.
			/// </summary>
			/// <returns>The string</returns>
			public string RecipeInitBody
			{
				get
				{
					Clear();

					_sbTemp.Append(_obj.MessageGuidPragma);

					var recipes = _obj.Recipes;
					var variables = _obj.Variables;

					if (recipes.Count <= 0 || variables.Count <= 0)
					{
						_sbTemp.Append(";\r\n");
						return _sbTemp.ToString();
					}

					_sbTemp.Append("{implicit on}\r\n");
					var stRecipeManagerHelper = string.Format(
						"{{IF defined(variable:{3})}}\r\n\t                    def := {0}.GetRecipeDefinitionByName('{1}');\r\n                        {{ELSE}}\r\n                        def := {2}.GetRecipeDefinitionByName('{1}');\r\n                        {{END_IF}}",
						"g_RecipeManager", _obj._metaObject.Name, _identifiers.G_RecipeManager, _identifiers.RecipeManager_Version_AtLeast_3_3_0_0);
					_sbTemp.AppendLine(stRecipeManagerHelper);
					_sbTemp.Append("FOR i := 0 TO def.RecipeCount - 1 DO\r\n");

					// Here the Recipes are generated
					_sbTemp.Append("recDesc := def.GetRecipe(i);\r\n");
					
					/*iDataCount check for minimalized Libraries*/
					_sbTemp.AppendFormat(
						"IF recDesc.{0} = 0 OR recDesc.{1} <> {2} THEN\r\n{3}\r\nCONTINUE;\r\nEND_IF\r\n",
						"data.pData", "data.iDataCount", variables.Count,
						LanguageModelUtilities.GetOptionalLogOutput(_obj._metaObject.Name,
							string.Format("Invalid Recipedescription returned of init for Recipedescription <{0}>", _obj.MetaObject.Name)));

					_sbTemp.AppendFormat("FOR diIndex := 0 TO {0} DO\r\n", variables.Count - 1);
					string dataVariable = string.Format("recDesc.{0}^[diIndex].{1}", "data.pData", "value");
					_sbTemp.AppendFormat("IF {0}.pData = 0 THEN\r\n{1}\r\nCONTINUE;\r\nEND_IF\r\n",
						dataVariable,
						LanguageModelUtilities.GetOptionalLogOutput(_obj.MetaObject.Name,
							string.Format("Invalid Recipedescription returned of init for Recipedescription <{0}>", _obj.MetaObject.Name)));
					_sbTemp.Append("END_FOR\r\n");
					

					var objR = APEnvironment.ObjectMgr.GetObjectToRead(_obj._metaObject.ProjectHandle, _obj._metaObject.ParentObjectGuid);
					var parent = objR.Object as IRecipeManObject2;
					var settings = parent?.StorageSettings as IRecipeManagerStorageSettings2;
					// From 35.17 on, with textual storage and auto-saving, recipes that already
					// exist at start are skipped.
					if(CompilerVersions.GE_V35_17 && settings != null && settings.AutoSaveRecipes && settings.StorageType == RecipeManagerStorageType.Textual)
					{
						_sbTemp.Append("IF __QUERYINTERFACE(def, iRecipeCheckOnStart) THEN\r\n");
						_sbTemp.Append("\tIF iRecipeCheckOnStart.AlreadyExisting(recDesc.stName) THEN\r\n\t\tCONTINUE;\r\n");
						_sbTemp.Append("\tEND_IF\r\nEND_IF\r\n");
					}
					_sbTemp.Append("xRecipeModified := FALSE;\r\n");
					GenerateRecipeValueAssignments(recipes, variables);
	
					_sbTemp.Append("IF xRecipeModified THEN\r\n");
					_sbTemp.Append("def.SelectRecipe(i);\r\ncursor := def.Current;\r\n");
					_sbTemp.Append("cursor.UpdateFromValues(recDesc);\r\n");
					_sbTemp.Append("END_IF\r\n");
					
					_sbTemp.Append("END_FOR\r\n");
					
					_sbTemp.Append("{implicit off}");

					return _sbTemp.ToString();
				}
			}

			/// <summary>
			/// Emits an IF/ELSIF chain on the recipe name, one branch per recipe, closed by a
			/// single END_IF.
			/// </summary>
			private void GenerateRecipeValueAssignments(IRecipeList recipes, IRecipeVariableList variables)
			{
				Debug.Assert(recipes.Count > 0, "recipes.Count > 0");

				for (int i = 0; i < recipes.Count; i++)
				{
					GenerateSingleRecipeValueAssignments(recipes[i], variables, i);
				}

				// end all ifs
				_sbTemp.Append("END_IF\r\n");
			}

			private void GenerateSingleRecipeValueAssignments(IRecipe rec, IRecipeVariableList variables, int iRecipeInd)
			{
				IRecipeValue[] values = rec.RecipeValues;
				// Only the first recipe opens with IF; every later one continues with ELSIF.
				string stStatement = iRecipeInd == 0 ? "IF" : "ELSIF";
				_sbTemp.AppendFormat("{0} recDesc.stName = '{1}' THEN\r\n", stStatement, rec.Name);

				Debug.Assert(values.Length == variables.Count);

				bool bAtLeastOneStmt = false;
				for (int i = 0; i < variables.Count; i++)
				{
					IRecipeVariable var = variables[i];
					GenerateSingleRecipeValueAssignment(rec, var, i, ref bAtLeastOneStmt);
				}
				// A branch that assigned something marks the recipe as modified; an empty branch
				// gets ";" so it stays valid.
				if (bAtLeastOneStmt)
				{
					_sbTemp.Append("xRecipeModified := TRUE;\r\n");
				}
				else
				{
					// no code for variables
					_sbTemp.Append(";\r\n");
				}
			}

			/// <summary>
			/// Empty values are skipped. Negative text for an unsigned type adds a compile error.
			/// F16# real values go through the conversion function, strings from 35.13 on through
			/// literal conversion, and all other values are emitted as written.
			/// </summary>
			private void GenerateSingleRecipeValueAssignment(IRecipe recipe, IRecipeVariable recVar, int iVariableInd, ref bool bAtLeastOneStmt)
			{
				IRecipeValue value = recipe.RecipeValues[iVariableInd];
				if (value.Value == null || value.Value.Length == 0)
					return;
				SourcePositionTool sptValue = SourcePositionTool.CreateForRecipe(recipe, iVariableInd);

				bAtLeastOneStmt = true;

				// negative values are not possible for unsigned types
				if (value.Type == TypeClass.USINT || value.Type == TypeClass.UINT || value.Type == TypeClass.UDINT
					 || value.Type == TypeClass.ULINT || value.Type == TypeClass.__UXINT
					 || value.Type == TypeClass.WORD || value.Type == TypeClass.BYTE
					 || value.Type == TypeClass.DWORD || value.Type == TypeClass.LWORD
					 || value.Type == TypeClass.__XWORD)
				{
					if (value.Value.Trim().StartsWith("-"))
					{
						var stWarning = Strings.WrongDataType_Error;
						_sbTemp.AppendFormat("{0}{{error '{1}' show_compile}}", sptValue.PositionPragma, stWarning);
					}
				}

				// The pointer name matches the one declared by RecipeInitInterface for this type.
				string stPointerVar = PointerFromType(recVar.TypeAsString);
				
				_sbTemp.AppendFormat("\t{0} := recDesc.{1}^[{2}].{3}.pData;\r\n"
					, stPointerVar, "data.pData", iVariableInd, "value");

				var stValue = value.Value;
				if ((value.Type == TypeClass.REAL || value.Type == TypeClass.LREAL) && (stValue.ToUpperInvariant().IndexOf("F16#") >= 0))
				{
					_sbTemp.AppendFormat("\t{0}{1}(ADR('{2}'), {3}, {4});"
						, sptValue.PositionPragma, _identifiers.RecipeMan_FctAnyFromString, stValue, stPointerVar
						, string.Format("{0}.{1}", _identifiers.IEC_DataType, (value.Type == TypeClass.REAL ? "TYPE_REAL" : "TYPE_LREAL")));
				}
				else if (CompilerVersions.GE_V35_13 && (TypeClass.STRING == value.Type || TypeClass.WSTRING == value.Type))
				{
					stValue = GetStringLiteral(stValue, value.Type);
					_sbTemp.AppendFormat("\t{0}{1}^ := {2};\r\n", sptValue.PositionPragma, stPointerVar, stValue);
				}
				else
				{
					_sbTemp.AppendFormat("\t{0}{1}^ := {2};\r\n", sptValue.PositionPragma, stPointerVar, value.Value);
				}
					
				_sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
			}

			/// <summary>
			/// Chooses the literal conversion by type; only STRING and WSTRING are expected here.
			/// </summary>
			private string GetStringLiteral(string stCurVal, TypeClass tc)
			{
				if (TypeClass.STRING == tc)
				{
					return GetStringLiteral(stCurVal);
				}
				else
				{
					Debug.Assert(tc == TypeClass.WSTRING);
					return GetWStringLiteral(stCurVal);
				}
			}

			/// <summary>
			/// Generates the CompareBody interface body.
			/// </summary>
			/// <returns>The header for the CompareBody.</returns>
			public string CompareInterface
			{
				get
				{
					Clear();

					_sbTemp.Append("{attribute 'no_check'}");
					_sbTemp.AppendFormat("{0}METHOD Compare : BOOL\r\nVAR_INPUT\r\nEND_VAR\r\nVAR\r\n"
						, _obj.MessageGuidPragma);
					_sbTemp.AppendFormat("    diIndex: DINT;\r\n"
						+ "    diIndex1 : DINT;\r\n" + "    diIndex2 : DINT;\r\n" + "    diIndex3 : DINT;\r\nEND_VAR\r\n");

					return _sbTemp.ToString();
				}
			}

			/// <summary>
			/// Generates the CompareBody method body.
			/// </summary>
			/// <returns>The string body.</returns>
			public string CompareBody(string stDSPrgName)
			{
				Clear();
				_sbTemp.AppendFormat("{0}{{implicit on}}\r\n", _obj.MessageGuidPragma);
				_sbTemp.AppendFormat("{{IF NOT defined(variable:{0})}}\r\n"
					, _identifiers.RecipeManager_Version_AtLeast_3_5_14);
				_sbTemp.AppendFormat("\t{{error '{0}' show_compile}}\r\n" + "{{ELSE}}\r\n" + "\t{1} := FALSE;\r\n"
					, string.Format(Strings.WrongLibraryVersion_Error, "3.5.14"), "Compare");

				var htAlreadyCheckedVarNames = new Dictionary<string, IRecipeVariable>();
				var htOccurenceOfVarName = new Dictionary<string, object>();
				var duplicatedVariables = new List<IRecipeVariable>();

				var vars = _obj.Variables;
				var alreadyGeneratedArrays = new Hashtable();
				IRecipeVariableTreeTableNode prevVarNode = null;
				for (int i = 0; i < vars.Count; i++)
				{
					var @var = vars[i];
					var var3 = @var as IRecipeVariable3;

					IRecipeVariableTreeTableNode varNode = null;
					bool bIsArrayVariable = false;

					UserdefTypeOptimization userdefTypeOptimization;
					if (IsUserdefTypeOptimization(ref i, _userdefTypeOptimizations, out userdefTypeOptimization))
					{
						bIsArrayVariable = true;
					}

					if (var3 != null && bIsArrayVariable == false)
					{
						bIsArrayVariable = FindNodeAndCheckForArrayVariable(i, ref varNode, ref prevVarNode, var3);
					}
					GenerateCodeWithArrayOptimizationCompareBody(alreadyGeneratedArrays,i, @var, var3, varNode, bIsArrayVariable, userdefTypeOptimization);

					// store name of all read variables
					if (!htAlreadyCheckedVarNames.ContainsKey(@var.VariableName))
					{
						htAlreadyCheckedVarNames.Add(@var.VariableName, @var);
					}
					else
					{
						// current variable was added to list already, need warning, add to dupes only if name has not been added to dupes before
						duplicatedVariables.Add(@var);
						// check if dupe name was written out already for the warning
						if (!htOccurenceOfVarName.ContainsKey(@var.VariableName))
						{
							// had not been added to list, add it now
							htOccurenceOfVarName.Add(@var.VariableName, null);
						}
					}
				}

				_sbTemp.AppendFormat("{{END_IF}}\r\n" + "{0} := TRUE;{1}", "Compare", "{implicit off}");
				return _sbTemp.ToString();
			}

			/// <summary>
			/// Plain variables return when the stored value differs from the live one; arrays and
			/// blocks get their loops once.
			/// </summary>
			private void GenerateCodeWithArrayOptimizationCompareBody(Hashtable htOptimizedGeneratedArrays, int i, IRecipeVariable var, IRecipeVariable3 var3, IRecipeVariableTreeTableNode varNode, bool bIsArrayVariable, UserdefTypeOptimization userdefTypeOptimization)
			{
				if (bIsArrayVariable)
				{
					if (varNode != null && !htOptimizedGeneratedArrays.ContainsKey(varNode.RecipeVariableParent))
					{
						SetArrayGenerationState(i, varNode, var3);
						GenerateArrayLoopCompare(varNode);
						htOptimizedGeneratedArrays.Add(varNode.RecipeVariableParent, null);
						return;
					}
					else if (userdefTypeOptimization != null && !htOptimizedGeneratedArrays.ContainsKey(userdefTypeOptimization.ConGenKey))
					{
						GenerateCompareForUserdefTypeOptimization(userdefTypeOptimization);
						htOptimizedGeneratedArrays.Add(userdefTypeOptimization.ConGenKey, null);
						return;
					}
				}
				else
				{
					_sbTemp.AppendFormat("IF {0} <> {1} THEN \r\n RETURN; \r\n END_IF", VarName(i), var.VariableName);
						_sbTemp.Append(SourcePositionTool.EmptyPositionPragma);
					}
				}

			/// <summary>
			/// Generates a variable name to access the i-th implementation variable of a recipe variable
			/// </summary>
			/// <param name="iVarIndex">The index of the recipe variable</param>
			/// <returns>A name of a variable</returns>
			internal static string VarName(int iVarIndex)
			{
				return string.Format("var_{0}", iVarIndex);
			}

			/// <summary>
			/// Generates a variable name to access the i-th implementation variable of a recipe variable copy
			/// </summary>
			/// <param name="iVarIndex">The index of the recipe variable</param>
			/// <returns>A name of a variable</returns>
			private static string CopyVarName(int iVarIndex)
			{
				return string.Format("var_{0}_copy", iVarIndex);
			}

			/// <summary>
			/// Retrieves the i-th min-value variable name
			/// </summary>
			/// <param name="iVarIndex">The index of the recipe variable</param>
			/// <returns>A name of a variable</returns>
			private static string MinVarName(int iVarIndex)
			{
				return string.Format("var_{0}_min", iVarIndex);
			}

			/// <summary>
			/// Retrieves the i-th max-value variable name
			/// </summary>
			/// <param name="iVarIndex">The index of the recipe variable</param>
			/// <returns>A name of a variable</returns>
			private static string MaxVarName(int iVarIndex)
			{
				return string.Format("var_{0}_max", iVarIndex);
			}

			/// <summary>
			/// Retrieves the i-th instance path variable name
			/// </summary>
			/// <param name="iVarIndex">The index of the recipe variable</param>
			/// <returns>A name of a variable</returns>
			private static string InstancePathVarName(int iVarIndex)
			{
				return string.Format("var_instpath_{0}", iVarIndex);
			}

			/// <summary>
			/// Retrieves the i-th temporary pointer variable name
			/// </summary>
			/// <param name="iVarIndex">The index of the recipe variable</param>
			/// <returns>A name of a variable</returns>
			private static string TempPointerName(int iVarIndex)
			{
				return string.Format("pvar_{0}", iVarIndex); 
			}

	
			/// <summary>
			/// Retrieves the type pointer name for type stType
			/// </summary>
			/// <param name="stType">The type</param>
			/// <returns>The pointer name</returns>
			private static string TempPointerTypeName(string stType)
			{
				string stPointer = stType;

				if (CompilerVersions.GE_33_2)
				{
					stPointer = stType.Replace('(', '_').Replace(')','_');
				}
				if (CompilerVersions.GE_35_5)
				{
					stPointer = stPointer.Replace('.', '_');
				}

				if (CompilerVersions.GE_V35_17)
				{
					stPointer = stPointer.Replace("__", "");
				}

				return string.Format("pvar_{0}", stPointer);
			}

			/// <summary>
			/// Retrieves a pointer name for a string of the given type
			/// </summary>
			/// <param name="stType">The type</param>
			/// <returns>A pointer name for a string of the given type</returns>
			private static string PointerFromType(string stType)
			{
				string stSuffix;
				if (CompilerVersions.GE_V35_17)
				{
					stType = stType.Replace("__", "");
				}
				stType = AdaptStringTypes(stType, CompilerVersions.GE_33_0_10, out stSuffix);
				return string.Format("p{0}{1}", stType, stSuffix);
			}

			/// <summary>
			/// Calculates the name of the valueinit function for a given recipe description
			/// </summary>
			/// <param name="stRecipeDefName">The name of the recipe description</param>
			/// <returns>The name of the valueinit function for this recipe description</returns>
			internal static string ValueInitFunction(string stRecipeDefName)
			{
				return string.Format("INIT__{0}__VALUES", stRecipeDefName);
			}

			/// <summary>
			/// The length of the longest recipe name
			/// </summary>
			int MaxRecipeNameLength
			{
				get
				{
					int iMax = 0;
					foreach (IRecipe recipe in _obj.Recipes)
					{
						iMax = Math.Max(iMax, recipe.Name.Length);
					}
					return iMax;
				}
			}

			/// <summary>
			/// Adapts the DataType string for the parameterization of the string subtypes.
			/// </summary>
			private static string AdaptStringTypes(string stType, bool bNewVersion)
			{
				string stHelp;
				return AdaptStringTypes(stType, bNewVersion, out stHelp);
			}

			/// <summary>
			/// Removes brackets, caret and dots from the expression text; null is rejected.
			/// </summary>
			private static string ExpressionToIdentifierPart(IExpression expr)
			{
				if(expr == null) throw new ArgumentNullException("expr");

				string stExpressionText = expr.ToString();
				foreach (var ch in s_stCharsToReplaceInExpressions)
				{
					stExpressionText = stExpressionText.Replace(ch, "");
				}

				return stExpressionText;
			}

			/// <summary>
			/// Adapts the DataType string for the parameterization of the string subtypes:
			/// "STRING(BufferSize)" becomes "STRING" with the size as suffix.
			/// </summary>
			/// <param name="stType">The declared type name</param>
			/// <param name="bNewVersion">Whether the adaption is done at all</param>
			/// <param name="stSizeSuffix">
			/// If a suffix was generated then this suffix is returned,
			/// otherwise <c>string.Empty</c>
			/// </param>
			/// <returns>Transformed type name</returns>
			/// <exception cref="ArgumentNullException">If <paramref name="stType"/> is <code>null</code></exception>
			private static string AdaptStringTypes(string stType, bool bNewVersion, out string stSizeSuffix)
			{
				if (stType == null)
					throw new ArgumentNullException("stType");

				stSizeSuffix = string.Empty;
				if (!bNewVersion)
					return stType;

				// first parse the type into a expression by the "normal" parser
				var scannerForPrecompiler = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);					
				var compiledType = APEnvironment.LanguageModelMgr.CreateParser(scannerForPrecompiler).ParseTypeDeclaration();
				// To change the way the datatype string is made we need to handle STRING and WSTRING differently
				if (compiledType != null)
				{
					if (compiledType.Class == TypeClass.STRING)
					{
						stType = "STRING"; // the STRING_LITERAL must have only plain "STRING" as type
						var stringType = compiledType as IStringType;
						IExpression sizeSuffixExpr = stringType == null ? null : stringType.LengthExpression;
							
						if (sizeSuffixExpr != null)
						{
							stSizeSuffix = ExpressionToIdentifierPart(sizeSuffixExpr);
						}
					}
					else if (compiledType.Class == TypeClass.WSTRING)
					{
						stType = "WSTRING"; // the WSTRING_LITERAL must have only plain "WSTRING" as type
						var stringType = compiledType as IWStringType;
						IExpression sizeSuffixExpr = stringType == null ? null : stringType.LengthExpression;

						if (sizeSuffixExpr != null)
						{
							stSizeSuffix = ExpressionToIdentifierPart(sizeSuffixExpr);
						}
					}
				}
				return stType;
			}
			#region Clear StringBuilders
			/// <summary>
			/// Empties the shared buffer in place; a string taken earlier from it is not affected.
			/// </summary>
			private void Clear()
			{
				_sbTemp.Remove(0, _sbTemp.Length); // faster than _sbTemp = new StringBuilder()
		    }
			
			#endregion Clear StringBuilders

			#region DataServer runtime exchange
			/// <summary>
			/// Declares the candidate path strings and the remote variable structures as outputs of
			/// the data-sources program.
			/// </summary>
			internal string DataSourcesPrgInterface(string stPrgName)
			{
				Clear();
				_sbTemp.AppendLine("{implicit}");
				_sbTemp.AppendLine(string.Format("PROGRAM {0}", stPrgName));

				_sbTemp.AppendLine("VAR_OUTPUT");
				AppendDataSourcesAwarenessDeclaration(_sbTemp, _obj.Variables);
				_sbTemp.AppendLine("END_VAR");

				return _sbTemp.ToString();
			}

			/// <summary>
			/// From 35.10 on, each remote entry points at the path string at the same position.
			/// Before, candidates are sorted and grouped by their three-identifier prefix, each
			/// group wrapped in a DataServerImage attribute check. Example: A.B.C.x, A.B.C.y and
			/// D.E.F.z fill entries 0 to 2, and diCount becomes 3.
			/// </summary>
			internal string DataSourcesPrgBody(string stPrgName)
			{
				Clear();
				
				var dataSourcesVariableCandidates = GetDatasourcesVariableCandidates(_obj.Variables);
				if (dataSourcesVariableCandidates.Length != 0)
				{
					if (CompilerVersions.GE_V35_10)
					{
						for (int i = 0; i < dataSourcesVariableCandidates.Length; i++)
						{
							_sbTemp.AppendLine(string.Format("{0}[{1}].pbtInstancePath := ADR({2});", RemoteVarsArrayName, i,
								InstancePathVarName(i)));
						}
						_sbTemp.AppendLine(string.Format("{0}.diCount := {1};", RemoteVarsStructName,
							dataSourcesVariableCandidates.Length));
						_sbTemp.AppendLine(string.Format("{0}.pVariables := ADR({1});", RemoteVarsStructName, RemoteVarsArrayName));
					}
					else
					{
						// old code: variables outside the pattern (no data server attribute) are exchanged with the runtime and not with standard monitoring. => and thus simply ignored.
						// to fix this (3.5.9), the order of the variable names must be sorted as in declaration

						var htVarNameToDSDeclPos = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
						for (int i = 0; i < dataSourcesVariableCandidates.Length; i++)
						{
							htVarNameToDSDeclPos[dataSourcesVariableCandidates[i].VariableName] = i;
						}

						// sort to make the prefix search easier
						Array.Sort(dataSourcesVariableCandidates, (IRecipeVariable var1, IRecipeVariable var2) => string.Compare(var1.VariableName, var2.VariableName, StringComparison.OrdinalIgnoreCase));

						// Counts the assigned entries across all groups; it becomes diCount.
						int iSetIndex = 0;
						for (int i = 0; i < dataSourcesVariableCandidates.Length; i++)
						{
#pragma warning disable 618
							// access to obsoleted method ok for this version interval
							string stFoundPrefix = GetDataserverPrefixStringIfPossible(dataSourcesVariableCandidates[i].VariableName);
#pragma warning restore 618
							Debug.Assert(stFoundPrefix != null);

							_sbTemp.AppendLine(string.Format("{{IF hasattribute(variable:{0}, 'DataServerImage')}}",
								stFoundPrefix));
							for (;
								i < dataSourcesVariableCandidates.Length &&
								dataSourcesVariableCandidates[i].VariableName.ToUpperInvariant().StartsWith(stFoundPrefix.ToUpperInvariant());
								++i)
							{
								// The entry keeps the path string at the candidate's original
								// position, not its sorted one.
								int iInd = htVarNameToDSDeclPos[dataSourcesVariableCandidates[i].VariableName];
								_sbTemp.AppendLine(string.Format("{0}[{1}].pbtInstancePath := ADR({2});", RemoteVarsArrayName, iSetIndex,
									InstancePathVarName(iInd)));
								iSetIndex++;
							}
							--i; // one index too far because there is increment in for loop
							_sbTemp.AppendLine("{END_IF}");
						}
						_sbTemp.AppendLine(string.Format("{0}.diCount := {1};", RemoteVarsStructName, iSetIndex));
						_sbTemp.AppendLine(string.Format("{0}.pVariables := ADR({1});", RemoteVarsStructName, RemoteVarsArrayName));
					}
				}

				return _sbTemp.ToString();
			}
			#endregion DataServer runtime exchange
			
			/// <summary>
			/// Collects an error for every variable whose type is the invalid marker and returns
			/// the collected error text.
			/// </summary>
			internal string CheckForPrecompileErrors()
			{
				var errorCollector = new ErrorCollector();
				this.CheckForInvalidTypeVariables(errorCollector);

				return errorCollector.ErrorText;
			}

			/// <summary>
			/// The message depends on whether the variable exists in the application with a simple
			/// type; the error is placed at the variable's type position.
			/// </summary>
			private void CheckForInvalidTypeVariables(ErrorCollector errorCollector)
			{
				foreach (IRecipeVariable variable in _obj.Variables)
				{
					if (variable.TypeAsString == RecipeVariable.InvalidType)
					{
						bool bIsSimpleType = false;
						if (this._obj.MetaObject != null)
						{
							var iprType = LanguageModelUtilities.GetVariableType(this._obj.MetaObject.ObjectGuid, Common.GetApplicationGuid(APEnvironment.Engine.Projects.PrimaryProject.Handle, this._obj.MetaObject.ObjectGuid), variable.VariableName);
	
							if (iprType != null)
							{
								if(LanguageModelUtilities.IsSimpleType(iprType.Class))
								{								
									bIsSimpleType = true;
								}
							}
						}
						string stHelp = string.Format(Strings.InvalidVariableTypeVarNotExisting_ErrorPattern, variable.VariableName);
						if (bIsSimpleType)
						{
							stHelp = string.Format(Strings.InvalidVariableTypeVarExisting_ErrorPattern, variable.VariableName);
						}
						var sptHelper = SourcePositionTool.CreateForVariable(variable, VariablePositionInfo.VariableType);

						errorCollector.AddError(sptHelper.Position, stHelp);
					}
				}
			}
		}

		#endregion ILanguageModelProvider

		/// <summary>
		/// Method names used in the generated code and as inputs to the name-based guids, so
		/// renaming one changes the ids it produces.
		/// </summary>
		internal static class Methods
		{
			/// <summary>
			/// The method name of the method to fill a recipe definition
			/// </summary>
			public const string FillDescription = "FillDescription";

			/// <summary>
			/// The method name of the method to fill a recipe definition
			/// </summary>
			public const string FillDescriptionUserdefTypeOptimized = "FillDescriptionUserdefTypeOptimized";
			
			/// <summary>
			/// The method name of the method to read variable values
			/// </summary>
			public const string Read = "Read";

			/// <summary>
			/// The method name of the method to write variable values
			/// </summary>
			public const string Write = "Write";

			/// <summary>
			/// The method name of the method to update a recipe definition from another recipe definition
			/// </summary>
			public const string UpdateFromDescription = "UpdateFromDescription";

			/// <summary>
			/// The method name of the method to update a recipe definition from another recipe definition
			/// </summary>
			public const string UpdateFromDescriptionUserdefTypeOptimized = "UpdateFromDescriptionUserdefTypeOptimized";
			
			/// <summary>
			/// The name of the Name property
			/// </summary>
			public const string Name = "Name";

			/// <summary>
			/// The name of the Name property SET method
			/// </summary>
			public const string NameSet = "NameSET";

			/// <summary>
			/// The Name of the method to initialize all 
			/// </summary>
			public const string ValuesInit = "ValuesInit";

			/// <summary>
			/// The name of the method from which the dataserver structure building for runtime exchange is called.
			/// </summary>
			public const string PrvFillDatasourcesStructures = "prvFillDataServerStructures";

			/// <summary>
			/// Prefix for program that is in charge of runtime exchange with datasources (running on device)
			/// </summary>
			public const string DataSourcesAwarenewssPrgNamePrefix = "REC_DS_PRG__";

			/// <summary>
			/// The method name of the compare method.
			/// </summary>
			public const string Compare = "Compare";

			/// <summary>
			/// Creates a new pouname beginning with a static prefix followed by a new guid (without braces and separators, lower case). Thus The characters are A-Z0-9_/x. 
			/// </summary>
			/// <returns></returns>
			public static string DataSourcesAwarenessPrgNameWithNewGuid
			{
				// Gives a new name on every call, unlike the object-derived name built by
				// SafeGetDataSourcesAwarenessPrgName.
				get { return DataSourcesAwarenewssPrgNamePrefix + Guid.NewGuid().ToString("N"); }
			}
		}
	}
}
