/*
 * Raw option that, for visible-string items only, records the byte length of the resolved LXD data
 * type as StringLength; for every other item type StringLength stays 0.
 */
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.Parameter.ParameterOptions
{
    internal class RawOption : ParameterOptionBase, IRawOption
    {
        public RawOption(IParameter parameter, LXDElement lxdElement) : base(parameter)
        {
            if (Parameter.ItemDataType == Engineering.Communication.Contracts.Model.ItemDataType.T_VisibleString)
            {
                LXDDataType dataType = lxdElement.ResolveTemplateElement<LXDDataType>();
                StringLength = dataType.GetByteLength();
            }
        }

        public int StringLength { get; }
    }
}
