/*
 * Declares one initialization step that hands a data element its project element.
 */
namespace Lanrovel.Model.ProjectManager
{
    public interface IDataElement
    {
        void Initialize(IProjectElement projectElement);
    }
}
