/*
 * Builds a project diff tree by wrapping the two project numbers as left and right
 * CompareProjectImpl objects, running the ProjectDiffViewModel's UpdateContents, and returning
 * that view model itself as the tree root. It also hands out fresh default ProjectDiffOptions.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    [TypeGuid("99F75C51-AB43-4AB1-8CC4-4A49E98878FE")]
    public class ProjectDiffService : IProjectDiffService
    {
        public IProjectDiffTreeRoot CreateDiffTree(int leftProject, int rightProject, IProjectDiffOptions2 options)
        {
            var diffViewModel = new ProjectDiffViewModel(
                new CompareProjectImpl(leftProject, "left", false, false),
                new CompareProjectImpl(rightProject, "right", false, false), options, null);

            diffViewModel.UpdateContents();

            return diffViewModel;
        }

        public IProjectDiffOptions2 CreateDiffOptions()
        {
            return new ProjectDiffOptions();
        }
    }
}
