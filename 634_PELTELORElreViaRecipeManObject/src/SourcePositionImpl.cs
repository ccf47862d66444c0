namespace PELTELOR.ElreVia.RecipeManObject
{
	using System;

	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.LanguageModelUtilities;

	#region Class SourcePosition

	/// <summary>
	/// Holds either a recipe or a variable, never both: setting one clears the other. RecipeName
	/// and RecipeValueNumber are also exclusive, with -1 meaning no value index.
	/// </summary>
	public class SourcePosition : ISourcePositionInfo
	{
		private IRecipe _recipe;
		private IRecipeVariable _variable;
		private VariablePositionInfo _varInfo;
		private int _iRecipeValInd;
		private bool _bRecipeName;

		/// <summary>
		/// The variable info class is used to determine the exact position of
		/// something inside the variable. If this is set, it is necessary, that
		/// the Variable property is set to the variable, this details info object
		/// is referring to.
		/// </summary>
		public VariablePositionInfo VariableDetails
		{
			get
			{
				return _varInfo;
			}
			set
			{
				_varInfo = value;
			}
		}

		public int RecipeValueNumber
		{
			get
			{
				return _iRecipeValInd;
			}
			set
			{
				// Any real value index (anything but -1) clears the recipe-name flag, so the
				// position points at that value instead of the name.
				if (value != -1)
					_bRecipeName = false;
				_iRecipeValInd = value;
			}//setter
		}//_iRecipeValInd


		/// <summary>
		/// Use this property, if you want the info to be referring something inside the variable. (For example the range)
		/// </summary>
		public IRecipeVariable Variable
		{
			get { return _variable; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				// Clearing the recipe keeps the helper from building a recipe position for what is
				// meant as a variable position, because the recipe branch is checked first.
				_recipe = null;
				_variable = value;
			}//setter
		}//_variable


		/// <summary>
		/// Use this property, if you want the info to be referring the recipe name inside the recipe. 
		/// </summary>
		public bool RecipeName
		{
			get { return _bRecipeName; }
			set
			{
				// Turning the name flag on resets the value index to -1. Turning it off leaves the
				// index as it was.
				if (value == true)
					_iRecipeValInd = -1;
				_bRecipeName = value;
			}//setter
		}//_bRecipeName


		/// <summary>
		/// Use this property, to refer something inside a recipe.
		/// </summary>
		public IRecipe Recipe
		{
			get { return _recipe; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				// Clearing the variable keeps only one target set; GetSourcePosition checks Recipe
				// first, so a stale variable would otherwise be ignored silently.
				_variable = null;
				_recipe = value;
			}//setter
		}//_recipe

	
	}//class SourcePosition

	#endregion Class SourcePosition


	#region Class SourcePositionHelperImpl

	public class SourcePositionHelperImpl : ISourcePositionHelper
	{
		private IRecipeDefinitionObject _rdo;

		/// <summary>
		/// Creates an instance
		/// </summary>
		public SourcePositionHelperImpl(IRecipeDefinitionObject rdo)
		{
			if (rdo == null)
				throw new ArgumentNullException("rdo");

			_rdo = rdo;
		}

		/// <summary>
		/// Retrieves Positions information for the given source position.
		/// The returned class will be defaultly initialized (the Variable or
		/// Recipe property will be set, but all other properties will be null).
		/// </summary>
		/// <param name="lPosition">The Parameter of a MessageObject that was
		/// created by the tool's respective method to store position information.</param>
		/// <returns>Resulting PositionInfo</returns>
		public ISourcePositionInfo GetPositionInfo(long lPosition)
		{
			// Decoding needs the definition object because the stored long is matched against its
			// recipes and variables.
			SourcePositionTool tool = new SourcePositionTool(lPosition);
			return tool.GetPositionInfo(_rdo);
		}

		/// <summary>
		/// Creates a source position value from the given position information.
		/// </summary>
		/// <param name="info">position information</param>
		/// <returns>Resulting source position.</returns>
		public long GetSourcePosition(ISourcePositionInfo info)
		{
			// If neither Recipe nor Variable is set, the invalid position is returned rather than
			// an exception being thrown.
			long lResult = SourcePositionTool.InvalidPosition.Position;

			if (info.Recipe != null)
			{
				// The name flag takes precedence over RecipeValueNumber, although the setters
				// already keep the two exclusive.
				if (info.RecipeName)
					lResult = SourcePositionTool.CreateForRecipeName(info.Recipe).Position;
				else
					lResult = SourcePositionTool.CreateForRecipe(info.Recipe, info.RecipeValueNumber).Position;
			}
			else if (info.Variable != null)
				lResult = SourcePositionTool.CreateForVariable(info.Variable, info.VariableDetails).Position;

			return lResult;
		}

		public ISourcePositionInfo CreateNewPositionInfo()
		{
			return new SourcePosition();
		}
	
	}//class SourcePositionHelperImpl

	#endregion Class SourcePositionHelperImpl

}//ns
