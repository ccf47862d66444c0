using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using AlleTro.Properties;

namespace AlleTro
{
    /// <summary>
    /// Represents the command category for the refactoring plugin commands.
    /// </summary>
    [TypeGuid("{49D02496-40E3-43AB-B260-2DD72D56628F}")]
    public class AlleTroCategory : ICommandCategory
    {
        #region Properties
        /// <summary>
        /// Returns the guid of the <see cref="AlleTroCategory"/>.
        /// </summary>
        public static Guid Guid
        {
            // Indexing [0] throws if the TypeGuid attribute is removed.
            get { return (((TypeGuidAttribute[])typeof(AlleTroCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false))[0]).Guid; }
        }
        #endregion Properties

        #region ICommandCategory Members
        /// <summary>
        /// <see cref="ICommandCategory.Description"/>.
        /// </summary>
        public string Description
        {
            get { return Resources.RefactoringCategoryDescription; }
        }

        /// <summary>
        /// <see cref="ICommandCategory.Text"/>.
        /// </summary>
        public string Text
        {
            get { return Resources.RefactoringCategoryText; }
        }
        #endregion ICommandCategory Members
    }
}
