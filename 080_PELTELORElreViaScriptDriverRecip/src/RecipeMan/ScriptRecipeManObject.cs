/*
 * Exposes a recipe manager object's settings to scripts as properties, and lets a script create
 * recipe definitions under it through a ScriptRecipeDefinitionContainer built for the same base
 * object. Getters read the current storage settings through GetReadable. Setters open a Modifyable
 * via GetModifyable, change one setting and call Commit inside a using block. The auto-save,
 * overwrite-on-download and load-mode setters do nothing unless recipe management in the PLC is
 * on, and separator and column writes do nothing unless storage is textual. Enum settings are
 * translated both ways. NoRecipeManObject is a shared marker answering false.
 */
using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.RecipeManObject;

using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

using PELTELOR.ElreVia.ScriptDriverRecipe.RecipeDefinition;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverRecipe.RecipeMan
{
	internal class ScriptRecipeManObject : IScriptRecipeManObject, IScriptRecipeManMarker
	{
		private readonly IScriptObject _baseObject;
		/// <summary>
		/// Built from this object's own project and guid, so recipe definitions created through it
		/// are placed directly beneath this recipe manager.
		/// </summary>
		private readonly ScriptRecipeDefinitionContainer _recipeDefinitionContainer;

		internal ScriptRecipeManObject(IScriptObject baseObject)
		{
			_baseObject = baseObject;
			_recipeDefinitionContainer = new ScriptRecipeDefinitionContainer(_baseObject);
		}

		#region IScriptRecipeManObject Members
		public bool is_recipemanager { get { return true; } }
		public bool recipe_mgmt_in_plc
		{
			get { return GetReadable().RecipesInPlc; }
			set
			{
				// Commit runs inside the using block, before the Modifyable is disposed at the end
				// of the block.
				using (Modifyable<IRecipeManObject3> modifyObject = GetModifyable())
				{
					modifyObject.Object.RecipesInPlc = value;
					modifyObject.Commit();
				}
			}
		}

		public bool save_to_file_automatically
		{
			// The cast assumes the storage settings implement IRecipeManagerStorageSettings6;
			// otherwise it throws InvalidCastException, as do the other settings properties below.
			get { return ((IRecipeManagerStorageSettings6)GetReadable().StorageSettings).AutoSaveRecipes; }
			set
			{
				// While recipe_mgmt_in_plc is false the assignment is silently dropped, so turn it
				// on first; this reads the manager once before opening it for modification.
				if (recipe_mgmt_in_plc == true)
				{
					using (Modifyable<IRecipeManObject3> modifyObject = GetModifyable())
					{
						((IRecipeManagerStorageSettings6)modifyObject.Object.StorageSettings).AutoSaveRecipes = value;
						modifyObject.Commit();
					}
				}
			}
		}

		public bool overwrite_recipes_on_download
		{
			get { return ((IRecipeManagerStorageSettings6)GetReadable().StorageSettings).OverwriteOnDownload; }
			set
			{
				// Both flags must already be true: with PLC management on but auto-save off,
				// assigning true leaves OverwriteOnDownload unchanged. Set recipe_mgmt_in_plc,
				// then save_to_file_automatically, then this.
				if ((recipe_mgmt_in_plc == true) && (save_to_file_automatically == true))
				{
					using (Modifyable<IRecipeManObject3> modifyObject = GetModifyable())
					{
						((IRecipeManagerStorageSettings6)modifyObject.Object.StorageSettings).OverwriteOnDownload = value;
						modifyObject.Commit();
					}
				}
			}
		}

		public LoadRecipeMode load_recipe_mode
		{
			get
			{
				if (((IRecipeManagerStorageSettings6)GetReadable().StorageSettings).LoadType == RecipeManagerLoadType.MatchingVariableNames)
					return LoadRecipeMode.load_by_variablename;
				// Any load type other than matching by variable names reads back as load_exactly_only,
				// so unknown values map to load_exactly_only.
				return LoadRecipeMode.load_exactly_only;
			}
			set
			{
				if (recipe_mgmt_in_plc == true)
				{
					using (Modifyable<IRecipeManObject3> modifyObject = GetModifyable())
					{
						IRecipeManagerStorageSettings6 storeSettings = (IRecipeManagerStorageSettings6)modifyObject.Object.StorageSettings;
						// Any mode other than load_by_variablename is stored as ExactVariableList,
						// so a round trip through the getter gives load_exactly_only.
						if (value == LoadRecipeMode.load_by_variablename)
							storeSettings.LoadType = RecipeManagerLoadType.MatchingVariableNames;
						else
							storeSettings.LoadType = RecipeManagerLoadType.ExactVariableList;
						modifyObject.Commit();
					}
				}
			}
		}

		public WriteRecipeMode write_recipe_mode
		{
			get
			{
				if (((IRecipeManagerStorageSettings6)GetReadable().StorageSettings).WriteType == RecipeManagerWriteType.DoNotWriteMinMaxToVariables)
					return WriteRecipeMode.skip_min_max_exceeded;
				// Any write type other than skipping min/max reads back as limit_min_max.
				return WriteRecipeMode.limit_min_max;
			}
			set
			{
				// Unlike the load mode, the write mode is stored whether or not recipe_mgmt_in_plc
				// is on.
				using (Modifyable<IRecipeManObject3> modifyObject = GetModifyable())
				{
					IRecipeManagerStorageSettings6 storeSettings = (IRecipeManagerStorageSettings6)modifyObject.Object.StorageSettings;
					if (value == WriteRecipeMode.skip_min_max_exceeded)
						storeSettings.WriteType = RecipeManagerWriteType.DoNotWriteMinMaxToVariables;
					else
						storeSettings.WriteType = RecipeManagerWriteType.LimitVariablesToMinMax;
					modifyObject.Commit();
				}
			}
		}

		public bool save_changed_recipes_only
		{
			get { return ((IRecipeManagerStorageSettings6)GetReadable().StorageSettings).CompareRecipes; }
			set
			{
				using (Modifyable<IRecipeManObject3> modifyObject = GetModifyable())
				{
					((IRecipeManagerStorageSettings6)modifyObject.Object.StorageSettings).CompareRecipes = value;
					modifyObject.Commit();
				}
			}
		}

		public RecipeStorageType storage_type
		{
			get
			{
				if (((IRecipeManagerStorageSettings6)GetReadable().StorageSettings).StorageType == RecipeManagerStorageType.Binary)
					return RecipeStorageType.binary;
				// Every storage type other than binary reads back as textual.
				return RecipeStorageType.textual;
			}
			set
			{
				using (Modifyable<IRecipeManObject3> modifyObject = GetModifyable())
				{
					IRecipeManagerStorageSettings6 storeSettings = (IRecipeManagerStorageSettings6)modifyObject.Object.StorageSettings;
					// Only the storage type is assigned here; while it is binary, later separator
					// and column assignments are ignored.
					if (value == RecipeStorageType.binary)
						storeSettings.StorageType = RecipeManagerStorageType.Binary;
					else
						storeSettings.StorageType = RecipeManagerStorageType.Textual;
					modifyObject.Commit();
				}
			}
		}

		public string storage_file_path
		{
			get { return ((IRecipeManagerStorageSettings6)GetReadable().StorageSettings).FilePath; }
			set
			{
				// The path is stored as given, without any check in this code; the extension
				// setter below works the same way.
				using (Modifyable<IRecipeManObject3> modifyObject = GetModifyable())
				{
					((IRecipeManagerStorageSettings6)modifyObject.Object.StorageSettings).FilePath = value;
					modifyObject.Commit();
				}
			}
		}

		public string storage_file_extension
		{
			get { return ((IRecipeManagerStorageSettings6)GetReadable().StorageSettings).FileExtension; }
			set
			{
				using (Modifyable<IRecipeManObject3> modifyObject = GetModifyable())
				{
					((IRecipeManagerStorageSettings6)modifyObject.Object.StorageSettings).FileExtension = value;
					modifyObject.Commit();
				}
			}
		}

		public RecipeStorageSeperator storage_separator
		{
			get
			{
				// An unrecognised separator string reads back as assign, the same as ":=".
				switch (((IRecipeManagerStorageSettings6)GetReadable().StorageSettings).TokenSeparator)
				{
					case ":=":
						return RecipeStorageSeperator.assign;
					case "\t":
						return RecipeStorageSeperator.tab;
					case ";":
						return RecipeStorageSeperator.semicolon;
					case ",":
						return RecipeStorageSeperator.comma;
					case " ":
						return RecipeStorageSeperator.space;
					case "|":
						return RecipeStorageSeperator.pipe;
					// Falls back to assign, so a round trip of an unknown stored separator
					// rewrites it as ":=".
					default:
						return RecipeStorageSeperator.assign;
				}
			}
			// Writes are dropped unless the storage type is textual, so set storage_type first when
			// changing both.
			set
			{
				// only set this by textual files
				if (this.storage_type == RecipeStorageType.textual)
				{
					using (Modifyable<IRecipeManObject3> modifyObject = GetModifyable())
					{
						IRecipeManagerStorageSettings6 _setting = (IRecipeManagerStorageSettings6)modifyObject.Object.StorageSettings;
						switch (value)
						{
							case RecipeStorageSeperator.assign:
								_setting.TokenSeparator = ":=";
								break;
							case RecipeStorageSeperator.tab:
								_setting.TokenSeparator = "\t";
								break;
							case RecipeStorageSeperator.semicolon:
								_setting.TokenSeparator = ";";
								break;
							case RecipeStorageSeperator.comma:
								_setting.TokenSeparator = ",";
								break;
							case RecipeStorageSeperator.space:
								_setting.TokenSeparator = " ";
								break;
							case RecipeStorageSeperator.pipe:
								_setting.TokenSeparator = "|";
								break;
							// An enum value outside the named ones, such as a cast integer, is
							// stored as ":=" and reads back as assign.
							default:
								_setting.TokenSeparator = ":=";
								break;
						}
						modifyObject.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Maps one token of the stored ColumnList back to a column; the digits are the inverse of
		/// the codes GetStringColumnList writes, e.g. "3" gives name.
		/// </summary>
		private RecipeStorageColumn GetColumnFromString(string stColumn)
		{
			switch (stColumn)
			{
				case "0":
					return RecipeStorageColumn.variable;
				case "1":
					return RecipeStorageColumn.currentvalue;
				case "2":
					return RecipeStorageColumn.type;
				case "3":
					return RecipeStorageColumn.name;
				case "4":
					return RecipeStorageColumn.comment;
				case "5":
					return RecipeStorageColumn.minvalue;
				case "6":
					return RecipeStorageColumn.maxvalue;
				// Unknown tokens, including an empty one, become variable rather than failing.
				default:
					// invalid column return one
					return RecipeStorageColumn.variable;
			}
		}

		/// <summary>
		/// Builds the pipe-separated token list, e.g. variable, name, comment gives
		/// "0|3|4".
		/// </summary>
		private string GetStringColumnList(System.Collections.Generic.IEnumerable<RecipeStorageColumn> columns)
		{
			LStringBuilder stbld = new LStringBuilder(100);
			// Counts the columns already seen, so a "|" is written before every column except the
			// first; an empty sequence gives an empty string.
			int i = 0;
			foreach (RecipeStorageColumn col in columns)
			{
				if (i != 0)
					stbld.Append("|");

				switch (col)
				{
					case RecipeStorageColumn.variable:
						stbld.Append("0");
						break;
					case RecipeStorageColumn.currentvalue:
						stbld.Append("1");
						break;
					case RecipeStorageColumn.type:
						stbld.Append("2");
						break;
					case RecipeStorageColumn.name:
						stbld.Append("3");
						break;
					case RecipeStorageColumn.comment:
						stbld.Append("4");
						break;
					case RecipeStorageColumn.minvalue:
						stbld.Append("5");
						break;
					case RecipeStorageColumn.maxvalue:
						stbld.Append("6");
						break;
					// An unmapped value adds no token but the separator is still written, leaving
					// an empty token that reads back as variable.
					default:
						// do nothing
						break;
				}

				++i;
			}
			return stbld.ToString();
		}

		public System.Collections.Generic.IEnumerable<RecipeStorageColumn> storage_columns
		{
			get
			{
				// Every token produces one entry, so duplicates and order from the stored string
				// are kept as they are.
				LList<RecipeStorageColumn> list = new LList<RecipeStorageColumn>();
				// An empty ColumnList splits into one empty token, so the getter returns a single
				// variable rather than an empty list.
				foreach (string col in ((IRecipeManagerStorageSettings6)GetReadable().StorageSettings).ColumnList.Split('|'))
				{
					list.Add(GetColumnFromString(col));
				}
				return list;
			}
			set
			{
				// Like the separator, columns are stored only for textual storage; other types ignore
				// the assignment.
				if (this.storage_type == RecipeStorageType.textual)
				{
					using (Modifyable<IRecipeManObject3> modifyObject = GetModifyable())
					{
						((IRecipeManagerStorageSettings6)modifyObject.Object.StorageSettings).ColumnList = GetStringColumnList(value);
						modifyObject.Commit();
					}
				}
			}
		}

		public IExtendedObject<IScriptObject> create_recipedefinition([Optional]string name)
		{
			// The container checks that this object is a recipe manager before adding the
			// definition; a null name gets a generated unique one.
			return _recipeDefinitionContainer.create_recipedefinition(name);
		}

		#endregion

		#region internals
		/// <summary>
		/// Each call asks the object manager again, so property reads are not cached by this
		/// wrapper.
		/// </summary>
		internal IRecipeManObject3 GetReadable()
		{
			return (IRecipeManObject3)APEnvironment.ObjectMgr.GetObjectToRead(_baseObject.handle, _baseObject.guid).Object;
		}

		/// <summary>
		/// Virtual so a subclass can supply the modifiable object; every setter above disposes it
		/// with using.
		/// </summary>
		internal virtual Modifyable<IRecipeManObject3> GetModifyable()
		{
			return new Modifyable<IRecipeManObject3>(APEnvironment.ObjectMgr.GetObjectToModify(_baseObject.handle, _baseObject.guid));
		}

		internal int ProjectHandle { get { return _baseObject.handle; } }
		internal Guid ObjectGuid { get { return _baseObject.guid; } }
		#endregion
	}

	/// <summary>
	/// This class is repsonsible for generating objects that marks the current selected object to not being a recipe manger
	/// </summary>
	internal class NoRecipeManObject : IScriptRecipeManMarker
	{
		/// <summary>
		/// The marker holds no state, so a private constructor and one static instance serve every
		/// caller.
		/// </summary>
		private NoRecipeManObject() { }
		internal static readonly NoRecipeManObject Singleton = new NoRecipeManObject();

		public bool is_recipemanager
		{
			get { return false; }
		}
	}
}
