/*
 * Generates or removes the body of the visualization block's IsAntialiasingInactive method. When
 * the compiler-version flag holds and the context lists groups with inactive antialiasing, it
 * builds a CASE on the method's first input argument. Each branch reads a per-group array at the
 * second input argument. Otherwise the method is removed. The returned flag reports whether a body
 * was generated.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    partial class CodeGenerationVisu
    {
        /// <summary>
        /// Add generated code to method 'IsAntialiasingInactive', if needed.
        /// </summary>
        /// <returns>True if implementation of method changed, else false.</returns>
        private bool GenerateIsAntialiasingInactiveIfNeeded()
        {
            bool returnValue = false;

            // With the null-conditional, a null list compares as false, just like an empty one, so
            // the method is removed.
            if (CompilerVersions.GE_V35_12 && _context.GroupsWithInactiveAntialiasing?.Count > 0)
            {
                returnValue = true;

                Method method = _visuFb.GetMethod("IsAntialiasingInactive");
                // Argument 0 picks the branch and argument 1 indexes the chosen group's array.
                IExpression caseExpression1 = GetNthInputArgument(method, 0);
                IExpression indexExpression = GetNthInputArgument(method, 1);

                List<ICase> cases = new List<ICase>();
                foreach (Tuple<IVisualElem5, int> groupWithInactiveAntialiasing in _context.GroupsWithInactiveAntialiasing)
                {
                    // Item2, the group's number, is used for both the case label and the array
                    // name suffix, so Item2 = 3 gives label 3 and variable
                    // _axGenAntialisingInactive_3; Item1 is not read here. Repeated numbers are
                    // not filtered and give repeated labels.
                    IExpression caseExpression2 =
                        LMBuilder.CreateLiteralExpression(null, groupWithInactiveAntialiasing.Item2);

                    List<IExpression> caseExpressionList = new List<IExpression>();
                    caseExpressionList.Add(caseExpression2);
                    ICaseLabelStatement caseLabelStatement1 = LMBuilder.CreateCaseLabelStatement(null, caseExpressionList);

                    IExpression arrayExpression1 = LMBuilder.CreateVariableExpression(null,
                        string.Format("{0}_{1}", "_axGenAntialisingInactive", groupWithInactiveAntialiasing.Item2));
                    IExpression indexAccessExpression1 = 
                        LMBuilder.CreateIndexAccessExpression(null, arrayExpression1, indexExpression);
                    IExpression variableExpression1 = LMBuilder.CreateVariableExpression(null,
                            "IsAntialiasingInactive");

                    // Each branch holds one assignment of the indexed element to
                    // IsAntialiasingInactive.
                    IExpressionStatement assignmentStatement1 =
                        LMBuilder.CreateAssignmentStatement(null, variableExpression1, indexAccessExpression1);
                    ISequenceStatement2 sequenceStatement1 = LMBuilder.CreateSequenceStatement(null);
                    sequenceStatement1.AddStatement(assignmentStatement1);

                    ICase case1 = LMBuilder.CreateCase(caseLabelStatement1, sequenceStatement1);
                    cases.Add(case1);
                }

                ICaseStatement caseStatement1 =
                    LMBuilder.CreateCaseStatement(null, caseExpression1, cases, null);

                ISequenceStatement2 sequenceStatement2 = LMBuilder.CreateSequenceStatement(null);
                sequenceStatement2.AddStatement(caseStatement1);
                // Overwrites any earlier implementation, so repeated calls rebuild the body from
                // the current list.
                method.Implementation = sequenceStatement2;
            }
            else
            {
                _visuFb.RemoveMethod("IsAntialiasingInactive");
            }

            return returnValue;
        }
    }
}
