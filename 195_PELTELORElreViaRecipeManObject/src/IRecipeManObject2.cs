using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// <para>This interface represents the attributes of a RecipeManObject and a Recipe Definition Object.</para>
    /// <para>This interface extends <see cref="IRecipeManObject"/> by <see cref="StorageSettings"/> property.</para>
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeManObject2 : IRecipeManObject
    {
        /// <summary>
        /// Gets the storage settings that are used to store and load recipes of textual or binary type depending on current settings.
        /// </summary>
        IRecipeManagerStorageSettings StorageSettings { get; }
    }
}
