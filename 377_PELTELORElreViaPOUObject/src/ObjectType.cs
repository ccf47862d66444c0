/*
 * Lists the three POU kinds with fixed numeric values, which the wizard stores and restores.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.POUObject
{
    [TypeGuid("{B77463E8-A299-4dcd-9660-8850043AA05A}")]
    public enum ObjectType
    {
        Program = 0,
        FunctionBlock = 1,
        Function = 2
    }

}
