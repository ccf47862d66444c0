using System;
using System.Linq;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.LanguageModel;
using _3S.ELREVIA.LadderObjectAP.Util;
using PELTELOR.ElreVia.Core.LanguageModel;
using Operator = PELTELOR.ElreVia.Core.LanguageModel.Operator;

namespace PELTELOR.ELREVIA.LadderObjectAP.LanguageModel
{
  public static class BlockHelper
  {
    /// <summary>
    /// Creates inputs for external operators (=, AND, ADD, ...)
    /// </summary>
    /// <param name="opInfo">Information about the used operator.</param>
    /// <param name="inputTypes">Types of the created inputs</param>
    /// <returns>Inputs for new instance</returns>
    public static LadderObject.Input[] CreateOperatorInputs (IOperatorInformation opInfo, out string[] inputTypes)
    {
      LadderObject.Input[] inputs;
      // Internal mux, select and move get named pins with fixed types; other operators get unnamed
      // pins.
      if (opInfo.Operator == Operator.MuxInternal)
      {
        inputs = new[] {
          new LadderObject.Input (new Pin ("G", Modifier.None), Sequence.Single (new InVariable (CreateQuestionOperand ()))),
          new LadderObject.Input (new Pin ("IN0", Modifier.None), Sequence.Single (new InVariable (CreateQuestionOperand ()))),
          new LadderObject.Input (new Pin ("IN1", Modifier.None), Sequence.Single (new InVariable (CreateQuestionOperand ())))
        };
        // The selector G is BOOL; both selectable values accept any type.
        inputTypes = new[] { "BOOL", "ANY", "ANY" };
      }
      else if (opInfo.Operator == Operator.SelectInternal)
      {
        // Pin order is minimum, value, maximum.
        inputs = new[] {
          new LadderObject.Input (new Pin ("MN", Modifier.None), Sequence.Single (new InVariable (CreateQuestionOperand ()))),
          new LadderObject.Input (new Pin ("IN", Modifier.None), Sequence.Single (new InVariable (CreateQuestionOperand ()))),
          new LadderObject.Input (new Pin ("MX", Modifier.None), Sequence.Single (new InVariable (CreateQuestionOperand ())))
        };
        inputTypes = new[] { "ANY", "ANY", "ANY" };
      }
      else if (opInfo.Operator == Operator.MoveInternal)
      {
        // The first pin is named K; the other two stay unnamed.
        inputs = new[] {
          new LadderObject.Input (new Pin ("K", Modifier.None), Sequence.Single (new InVariable (CreateQuestionOperand ()))),
          new LadderObject.Input (new Pin ("", Modifier.None), Sequence.Single (new InVariable (CreateQuestionOperand ()))),
          new LadderObject.Input (new Pin ("", Modifier.None), Sequence.Single (new InVariable (CreateQuestionOperand ())))
        };
        inputTypes = new[] { "ANY", "ANY", "ANY" };
      }
      else
      {
        // Repeat reuses one Input instance, so every slot refers to the same object; e.g.
        // MinInputPinCount 2 gives two references to one input. Each is filled with the "???"
        // placeholder operand.
        inputs = Enumerable.Repeat (new LadderObject.Input (Pin.Empty, Sequence.Single (new InVariable (CreateQuestionOperand ()))),
          opInfo.MinInputPinCount).ToArray ();
        // Empty type strings keep inputTypes the same length as inputs without giving a type.
        inputTypes = Enumerable.Repeat(string.Empty, opInfo.MinInputPinCount).ToArray();
      }

      return inputs;
    }

    /// <summary>
    /// Creates default inputs for actions.
    /// </summary>
    /// <returns>Default inputs for actions</returns>
    internal static LadderObject.Input[] CreateTwoDefaultInputs ()
    {
      // default is an action with two inputs
      return new[] {
        new LadderObject.Input (Pin.Empty, Sequence.Single (new InVariable (CreateQuestionOperand ()))),
        new LadderObject.Input (Pin.Empty, Sequence.Single (new InVariable (CreateQuestionOperand ())))
      };
    }

    /// <summary>
    /// Create default outputs for actions.
    /// </summary>
    /// <returns>Default outputs for actions</returns>
    internal static LadderObject.Output[] CreateDefaultOutputs ()
    {
      // default is an action with one output
      return new[] {
        new LadderObject.Output (Pin.Empty, (OutVariable)null)
      };
    }

    /// <summary>
    /// Creates inputs for an actionblock. Variables which do not belong
    /// as a pin to an actionblock are filtered.
    /// </summary>
    /// <param name="variables">Variables to create pins from</param>
    /// <returns>Inputs for the relevant variables</returns>
    internal static LadderObject.Input[] CreateInputsFromVariables (IVariable[] variables)
    {
      // Pins take their names from OrgName, with an empty operand rather than the "???"
      // placeholder.
      return
        variables.Where (IsRelevantInput)
          .Select (v => new LadderObject.Input (new Pin (v.OrgName, Modifier.None),
            Sequence.Single (new InVariable (Operand.Void)))).ToArray ();
    }

    /// <summary>
    /// Creates outputs for an actionblock. Variables which do not belong
    /// as a pin to an actionblock are filtered.
    /// </summary>
    /// <param name="variables">Variables to create pins from</param>
    /// <returns>Outputs for the relevant variables</returns>
    internal static LadderObject.Output[] CreateOutputsFromVariables (IVariable[] variables)
    {
      // Outputs begin with no variable attached.
      return
        variables.Where (IsRelevantOutput)
          .Select (v => new LadderObject.Output (new Pin (v.OrgName, Modifier.None), (OutVariable)null))
          .ToArray ();
    }

    internal static Operand CreateEmptyOperand ()
    {
      return Operand.Void;
    }

    internal static Operand CreateQuestionOperand ()
    {
      // "???" marks an operand the user still has to enter.
      return new Operand ("???", string.Empty, Modifier.None);
    }

    /// <summary>
    /// Creates input parameter for symbols of block variables.
    /// Only variables which belong as a pin to a block are included.
    /// </summary>
    /// <param name="variables">Variables to create input parameter from</param>
    /// <returns>Input parameters for the relevant variables</returns>
    internal static PELTELOR.ELREVIA.LadderObject.LanguageModel.IParameter[] CreateInputParametersFromVariables(IVariable[] variables)
    {
      // Uses the same filter as CreateInputsFromVariables, so parameters line up with the created
      // input pins.
      PELTELOR.ELREVIA.LadderObject.LanguageModel.IParameter[] parameters = variables.Where(IsRelevantInput).Select(v => new Parameter { Name = v.OrgName, Type = LanguageModelUtil.GetVariableType(v) }).ToArray();
      return parameters;
    }

    /// <summary>
    /// Creates output parameter for symbols of block variables.
    /// Only variables which belong as a pin to a block are included.
    /// </summary>
    /// <param name="variables">Variables to create output parameter from</param>
    /// <returns>Output parameters for the relevant variables</returns>
    internal static PELTELOR.ELREVIA.LadderObject.LanguageModel.IParameter[] CreateOutputParametersFromVariables(IVariable[] variables)
    {
      // Uses the same filter as CreateOutputsFromVariables, so parameters line up with the created
      // output pins.
      PELTELOR.ELREVIA.LadderObject.LanguageModel.IParameter[] parameters = variables.Where(IsRelevantOutput).Select(v => new Parameter { Name = v.OrgName, Type = LanguageModelUtil.GetVariableType(v) }).ToArray();
      return parameters;
    }

    private static bool IsRelevantInput(IVariable v)
    {
      // In-out variables are shown as inputs; hidden variables and those marked input_constant get
      // no pin.
      return v.HasFlag(VarFlag.Input | VarFlag.Inout) && !v.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE) && !v.HasAttribute("input_constant");
    }

    private static bool IsRelevantOutput(IVariable v)
    {
      // In-out variables are excluded here because they already appear as inputs, so none is drawn
      // twice.
      return v.HasFlag(VarFlag.Output) && !v.HasFlag(VarFlag.Inout) && !v.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE);
    }

  }
}
