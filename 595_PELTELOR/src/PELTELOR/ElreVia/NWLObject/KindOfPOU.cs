/*
 * Names three POU kinds: program, function block and function.
 */
namespace PELTELOR.ElreVia.NWLObject
{
    enum KindOfPOU { Program, FunctionBlock, Function };
}
