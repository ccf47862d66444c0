/*
 * Wraps a recipe definition object for scripts, using the project handle and guid of its base
 * script object. The variable and recipe lists are created once in the constructor and are handed
 * this wrapper. Through it they can reach the handle, the guid and the readable or modifiable
 * underlying object.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

using PELTELOR.ElreVia.ScriptDriverRecipe;

namespace PELTELOR.ElreVia.ScriptDriverRecipe.RecipeDefinition
{
	internal class ScriptRecipeDefinitionObject :
		IScriptRecipeDefinitionObject, IScriptRecipeDefinitionMarker
	{
		private readonly IScriptObject _baseObject;
		private readonly IScriptRecipeVariableList _variables;
		private readonly IScriptRecipeList _recipes;

		internal ScriptRecipeDefinitionObject(IScriptObject baseObject)
		{
			_baseObject = baseObject;
			_variables = new ScriptRecipeVariableList(this);
			_recipes = new ScriptRecipeList(this);
		}

		#region IScriptRecipeDefinitionObject Members
		public bool is_recipedefinition { get { return true; } }
		public IScriptRecipeVariableList variables { get { return _variables; } }
		public IScriptRecipeList recipes { get { return _recipes; } }
		#endregion

		#region internals
		/// <summary>
		/// Each call asks the object manager again, and nothing is cached here; the cast throws if
		/// the stored object is not an IRecipeDefinitionObject2.
		/// </summary>
		internal IRecipeDefinitionObject2 GetReadable()
		{
			return (IRecipeDefinitionObject2)APEnvironment.ObjectMgr.GetObjectToRead(_baseObject.handle, _baseObject.guid).Object;
		}

		/// <summary>
		/// Virtual so a subclass can supply the modifiable object; callers own the result, dispose
		/// it and must call Commit for changes to be kept.
		/// </summary>
		internal virtual Modifyable<IRecipeDefinitionObject2> GetModifyable()
		{
			return new Modifyable<IRecipeDefinitionObject2>(APEnvironment.ObjectMgr.GetObjectToModify(_baseObject.handle, _baseObject.guid));
		}

		internal int ProjectHandle { get { return _baseObject.handle; } }
		internal Guid ObjectGuid { get { return _baseObject.guid; } }
		#endregion
	}
}
