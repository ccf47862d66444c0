using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

// The observation kinds that 019's objects implement and no part declares (the storage file limits are in
// RuntimeStorage/RuntimeStorageFileLimitContracts.cs); each kind
// on the base its class derives from (019's ExpressionObservation, HysteresisSupportingObservation). Called
// members only.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [ReleasedInterface]
    public interface IDigitalObservation : IExpressionObservation
    {
        /// <summary>The expression the observed expression is compared with (019's value provider reads it).</summary>
        string ExpressionToCompare { get; set; }

        /// <summary>The operator the expressions are compared with (the alarm compare (018) reads it).</summary>
        Operator Comparison { get; set; }
    }

    [ReleasedInterface]
    public interface IUpperLimitObservation : IHysteresisSupportingObservation
    {
        /// <summary>The operator the expression is compared with the limit by (the alarm compare (018) reads it).</summary>
        Operator Comparison { get; set; }

        /// <summary>The limit expression the observed expression is compared with.</summary>
        string ExpressionToCompare { get; set; }
    }

    [ReleasedInterface]
    public interface ILowerLimitObservation : IHysteresisSupportingObservation
    {
        /// <summary>The operator the expression is compared with the limit by (the alarm compare (018) reads it).</summary>
        Operator Comparison { get; set; }

        /// <summary>The limit expression the observed expression is compared with.</summary>
        string ExpressionToCompare { get; set; }
    }

    [ReleasedInterface]
    public interface IOutOfAreaObservation : IHysteresisSupportingObservation
    {
    }

    [ReleasedInterface]
    public interface IForbiddenAreaObservation : IHysteresisSupportingObservation
    {
    }

    [ReleasedInterface]
    public interface IChangeObservation : IExpressionObservation
    {
    }

    [ReleasedInterface]
    public interface IEventObservation : IObservationType
    {
    }

    [ReleasedInterface]
    public interface IAlarmAPIObservation : IObservationType
    {
    }
}
