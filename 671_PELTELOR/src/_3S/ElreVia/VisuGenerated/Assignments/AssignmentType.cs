/*
 * Enumerates three assignment kinds, with default values 0, 1 and 2.
 */
namespace PELTELOR.ElreVia.VisuGenerated.Assignments
{
    enum AssignmentType
    {
        Initialize,
        Update,
        ConstantWithOptionalExpression
    }
}
