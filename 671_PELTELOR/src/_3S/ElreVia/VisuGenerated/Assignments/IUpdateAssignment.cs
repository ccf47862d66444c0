using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.ConvertedIECCode;

namespace _3S.ElreVia.VisuGenerated.Assignments
{
    ///<summary> Assignment of a Target-Visu update expression in a Visualisation frame </summary>
    public interface IUpdateAssignment : IAssignment
    {
    }
}
