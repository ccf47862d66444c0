/*
 * Marks a function strategy, exposing a settable, untyped context object.
 */
namespace Engineering.ComponentModel.FunctionStrategies
{
    public interface IFunctionStrategy
    {
        object Context { get; set; }
    }
}
