/*
 * Where an operand sits relative to a box; None is zero.
 */
namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    enum OperandPosition { None = 0, BoxInput, BoxOutput, BoxInstance }
}
