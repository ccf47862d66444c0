using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated.Assignments
{
    ///<summary> Assignment of a Target-Visu update expression in a Visualisation frame </summary>
    public interface IUpdateAssignment : IAssignment
    {
    }
}
