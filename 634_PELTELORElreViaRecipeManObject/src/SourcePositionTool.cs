/*
 * Packs a reference to a recipe value, a recipe name or a variable detail into one 64-bit number.
 * Factory methods build that number, and GetPositionInfo decodes it against a recipe definition
 * object by looking the id up among its recipes or variables. GetContent turns the decoded
 * position into the referenced text, and GetPositionText turns it into a readable description.
 * PositionPragma writes the number as a "{p n}" marker. Zero is the empty position, and a type
 * nibble of 0xF marks an invalid one.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// The SourcePositionTool class contains a number of helper functions and helps
	/// in creating, parsing and evaluating SourcePosition information.
	/// </summary>
	internal class SourcePositionTool
	{
		private long _lPos;


		public SourcePositionTool(long lPos)
		{
			_lPos = lPos;
		}


		public SourcePosition GetPositionInfo(IRecipeDefinitionObject rdo)
		{
			SourcePosition result = new SourcePosition();

			// Variable positions are decoded only when reserved bits 8 to 11 are clear; any other
			// variable position yields an empty result, because the recipe branch tests a
			// different type.
			if (IsVariable && (_lPos & BitHelper.RecipeReservedMask) == 0)
			{
				IRecipeVariable variableFound = FindVariableById(rdo.Variables, Id);
				if (variableFound != null)
				{
					result.Variable = variableFound;
					// The data byte is clamped to 1..5 before the cast, so 0 becomes 1 and 9
					// becomes 5.
					long lInfo = _lPos & 0xff;
					lInfo = Math.Max(1, lInfo);
					lInfo = Math.Min(5, lInfo);

					result.VariableDetails = (VariablePositionInfo)lInfo;
				}
			}
			else if (IsRecipe)
			{
				// Even when no recipe has the id, the value number or name flag is still set from
				// the bits; GetContent and GetPositionText use them only when Recipe is not null.
				IRecipe recipeFound = FindRecipeById(rdo.Recipes, Id);
				if (recipeFound != null)
					result.Recipe = recipeFound;

				// Reserved bits of 0 mean a value index in the low byte, and 0x100 means the name;
				// any other reserved value sets neither.
				if ((_lPos & BitHelper.RecipeReservedMask) == 0)
					result.RecipeValueNumber = (int)(_lPos & BitHelper.RecipeDataMask);
				else if ((_lPos & BitHelper.RecipeReservedMask) == BitHelper.RecipeName)
					result.RecipeName = true;
			}

			return result;
		}


		private bool IsVariable
		{
			get { return (_lPos & BitHelper.TypeMask) == BitHelper.Variable; }
		}


		private bool IsRecipe
		{
			get { return (_lPos & BitHelper.TypeMask) == BitHelper.Recipe; }
		}


		private int Id
		{
			// Bits 12 to 43 hold the id, so 0x0000200000005003 gives 5.
			get { return (int)((_lPos & BitHelper.IdMask) >> 12); }
		}


		private IRecipe FindRecipeById(IRecipeList recipes, int iId)
		{
			// Each element is cast to Recipe, so the list must hold only that type.
			foreach (Recipe recipe in recipes)
				if (recipe.Id == iId)
					return recipe;

			return null;
		}


		private IRecipeVariable FindVariableById(IRecipeVariableList variables, int iId)
		{
			// Each element is cast to RecipeVariable, so the list must hold only that type.
			foreach (RecipeVariable variable in variables)
				if (variable.Id == iId)
					return variable;

			return null;
		}


		/// <summary>
		/// Layout: type nibble in bits 44 to 47 (1 for a variable, 2 for a recipe, 0xF for
		/// invalid), id in bits 12 to 43, reserved kind in bits 8 to 11, data byte in bits 0 to 7.
		/// </summary>
		private abstract class BitHelper
		{
			public const long
				Variable = 0x0000100000000000,
				Recipe = 0x0000200000000000,
				Invalid = 0x0000f00000000000,

				TypeMask = 0x0000f00000000000,
				IdMask = 0x00000ffffffff000,

				RecipeReservedMask = 0x0f00,
				RecipeDataMask = 0xff,

				RecipeValueIndex = 0x00,
				RecipeName = 0x0100,

				VariableReservedMask = 0x0f00,
				VariableDataMask = 0xff,

				VariableStandardData = 0x00, // all standard info for a variable (name, type, min/max)
				VariableName = 0x01, // single name info
				VariableType = 0x02; // single type info
		}


		public string GetContent(IRecipeDefinitionObject rdo)
		{
			if (rdo == null)
				throw new ArgumentNullException("rdo");

			// Position 0 is the empty position and has no content.
			if (_lPos == 0)
				return String.Empty;

			SourcePosition sp = GetPositionInfo(rdo);

			// Returns the name, or the value at the stored index only when that index lies inside
			// the recipe's current value array; an index beyond it gives an empty string.
			if (sp.Recipe != null)
			{
				if (sp.RecipeName)
					return sp.Recipe.Name;
				else if ((sp.RecipeValueNumber >= 0) && (sp.RecipeValueNumber < sp.Recipe.RecipeValues.Length))
					return sp.Recipe.RecipeValues[sp.RecipeValueNumber].Value;
			}
			else if (sp.Variable != null)
			{
				IRecipeVariable variable = sp.Variable;
				// The bound cases fall through to the empty string when the variable has no
				// boundaries, and detail values without a case also give the empty string.
				switch (sp.VariableDetails)
				{
					case VariablePositionInfo.MaxValue:
						if (variable.Boundaries != null)
							return variable.Boundaries.UpperBound;
						break;

					case VariablePositionInfo.MinValue:
						if (variable.Boundaries != null)
							return variable.Boundaries.LowerBound;
						break;

					case VariablePositionInfo.Name:
						return variable.Name;

					case VariablePositionInfo.VariableName:
						return variable.VariableName;

					case VariablePositionInfo.VariableType:
						return variable.TypeAsString;
				}
			}

			return String.Empty;
		}


		public string GetPositionText(IRecipeDefinitionObject rdo)
		{
			if (rdo == null)
				throw new ArgumentNullException("rdo");

			// Unlike GetContent, the empty position gives null here rather than an empty string.
			if (_lPos == 0)
				return null;

			if ((_lPos & BitHelper.TypeMask) == BitHelper.Invalid)
				return Strings.UnknownPosition;

			SourcePosition sp = GetPositionInfo(rdo);

			if (sp.Recipe != null)
			{
				if (sp.RecipeName)
					return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "RecipeName");
				else
				{
					// Shows the zero-based list position of the recipe rather than its id,
					// followed by the stored value index.
					int index = rdo.Recipes.IndexOf(sp.Recipe);
					int value = sp.RecipeValueNumber;

					return String.Format("{0} {1}, {2} {3}", Strings.RecipeNr, index, Strings.RecipeValueNr, value);
				}
			}
			else if (sp.Variable != null)
			{
				int index = rdo.Variables.IndexOf(sp.Variable);
				return String.Format("{0} {1}", Strings.VariableNr, index);
			}
			else
				return Strings.UnknownPosition;
		}



		public VariablePositionInfo VariableInfo
		{
			set
			{
				// Only the low byte is replaced, so ...1003 set to 2 becomes ...1002 and the type
				// and id stay the same.
				_lPos &= ~0xffL;
				_lPos |= ((byte)value & 0xffL);
			}
		}


		public long Position
		{
			get { return _lPos; }
		}


		public string PositionPragma
		{
			// Doubled braces are literal, so position 0 gives {p 0}.
			get { return String.Format("{{p {0}}}", _lPos); }
		}


		public static string EmptyPositionPragma
		{
			get
			{
				SourcePositionTool sp = new SourcePositionTool(0);
				return sp.PositionPragma;
			}
		}


		public static SourcePositionTool CreateForRecipe(IRecipe ir, int iValueNr)
		{
			Recipe recipe = ir as Recipe;
			if (recipe == null)
				return SourcePositionTool.InvalidPosition;

			// Value numbers keep only their low 8 bits, so 300 is stored as 44. Recipe id 5 with
			// value 3 gives 0x0000200000005003.
			return new SourcePositionTool(BitHelper.Recipe
				| ((recipe.Id << 12) & BitHelper.IdMask)
				| BitHelper.RecipeValueIndex
				| (iValueNr & BitHelper.RecipeDataMask));
		}


		public static SourcePositionTool CreateForRecipeName(IRecipe ir)
		{
			Recipe recipe = ir as Recipe;
			if (recipe == null)
				return SourcePositionTool.InvalidPosition;

			// Sets the reserved kind to 0x100, so decoding takes the name branch and ignores the
			// low byte.
			return new SourcePositionTool(BitHelper.Recipe
				| ((recipe.Id << 12) & BitHelper.IdMask)
				| BitHelper.RecipeName);
		}


		public static SourcePositionTool CreateForVariable(IRecipeVariable iv, VariablePositionInfo info)
		{
			RecipeVariable variable = iv as RecipeVariable;
			if (variable == null)
				return SourcePositionTool.InvalidPosition;

			// The detail goes into the low byte, and GetPositionInfo later clamps it into 1..5.
			return new SourcePositionTool(BitHelper.Variable
				| ((variable.Id << 12) & BitHelper.IdMask)
				| BitHelper.VariableStandardData
				| ((byte)info & BitHelper.VariableDataMask)
				);
		}


		#region InvalidPosition
			public static SourcePositionTool InvalidPosition
			{
				get
				{
					// Each call returns a new instance with type nibble 0xF and id 0, which
					// GetPositionText reports as an unknown position and GetContent maps to an
					// empty string.
					return new SourcePositionTool(BitHelper.Invalid);
				}
			}
		#endregion
	}
}
