/*
 * Describes a numerator and denominator scale-factor input. It is set up with both strings and a
 * limit switch, and reports problems through InputError and HasError and edits through IsChanged.
 */
using System;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog
{
  internal interface IScaleFactor
  {
    void Init(System.String numerator, System.String denominator, System.Boolean limitEnabled);

    void SetLimitsEnabled(System.Boolean limitEnabled);

    event EventHandler InputError;

    System.String Numerator { get; set; }

    System.String Denominator { get; set; }

    System.Boolean HasError { get; }

    System.Boolean IsChanged { get; }
  }
}
