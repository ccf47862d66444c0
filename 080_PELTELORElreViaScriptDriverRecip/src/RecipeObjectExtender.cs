using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.ScriptDriverRecipe.RecipeDefinition;
using PELTELOR.ElreVia.ScriptDriverRecipe.RecipeMan;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverRecipe
{
	/// <summary>
	/// Gives each script object its recipe extensions, chosen by the type of its stored object: a recipe
	/// manager its script recipe manager, a recipe definition its script recipe definition, every other
	/// object the markers that say it is neither; an application also gets its recipe manager container.
	/// </summary>
	[TypeGuid("{5E3B1C77-2A4D-4F0E-9C61-8D2B7A4E91F3}")]
	public class RecipeObjectExtender : IObjectExtender
	{
		public IEnumerable<Type> ExtendableTypes
		{
			get { yield return typeof(IScriptObject); }
		}

		public IEnumerable<object> GetExtensions<T>(IExtendedObject<T> extendedObject) where T : IBaseObject<T>
		{
			IScriptObject scriptObject = extendedObject.BaseObject as IScriptObject;
			if (scriptObject == null)
				yield break;

			Type objectType = APEnvironment.ObjectMgr.GetMetaObjectStub(scriptObject.handle, scriptObject.guid).ObjectType;
			if (typeof(IRecipeManObject).IsAssignableFrom(objectType))
				yield return new ScriptRecipeManObject(scriptObject);
			else
				yield return NoRecipeManObject.Singleton;

			if (typeof(IRecipeDefinitionObject).IsAssignableFrom(objectType))
				yield return new ScriptRecipeDefinitionObject(scriptObject);
			else
				yield return NoRecipeDefinitionObject.Singleton;

			if (typeof(IApplicationObject).IsAssignableFrom(objectType))
				yield return new ScriptRecipeManObjectContainer(scriptObject);
		}
	}

	/// <summary>
	/// The recipe managers below an application object, as a script finds them.
	/// </summary>
	internal class ScriptRecipeManObjectContainer : IScriptRecipeManObjectContainer
	{
		private readonly IScriptObject _baseObject;

		internal ScriptRecipeManObjectContainer(IScriptObject baseObject)
		{
			_baseObject = baseObject;
		}

		/// <summary>
		/// The first recipe manager below the application; null where it has none.
		/// </summary>
		public IExtendedObject<IScriptObject> get_recipemanager()
		{
			Guid recipeManager = FindRecipeManager();
			return recipeManager == Guid.Empty ? null : APEnvironment.ScriptDriverProjects.CreateScriptObject(_baseObject.project, recipeManager);
		}

		public bool has_recipemanager
		{
			get { return FindRecipeManager() != Guid.Empty; }
		}

		private Guid FindRecipeManager()
		{
			foreach (Guid child in APEnvironment.ObjectMgr.GetMetaObjectStub(_baseObject.handle, _baseObject.guid).SubObjectGuids)
			{
				if (typeof(IRecipeManObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(_baseObject.handle, child).ObjectType))
					return child;
			}
			return Guid.Empty;
		}
	}
}
