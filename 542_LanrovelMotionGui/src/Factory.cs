namespace Lanrovel.Motion.Gui;

using GraphControl.Contracts;

using TableControl.Contracts;

using GraphControl.Implementation;
using TableControl.Implementation.Manager;

/// <summary>
/// exposes the factories needed for the diagnostic
/// </summary>
public static class Factory
{
    /// <summary>
    /// Creates an instance of the specified <see cref="IControl"/> interface.
    /// </summary>
    /// <typeparam name="T">The type of the interface to create.</typeparam>
    /// <returns>An instance of the specified <see cref="IControl"/> interface.</returns>
    public static T CreateInstance<T>(byte xScaleCount, byte yScaleCount) where T : IControl => (T)(object)new GraphControlView(xScaleCount, yScaleCount, typeof(T));

    /// <summary>
    /// Creates an instance of the specified <see cref="ITableControlBase"/> interface.
    /// </summary>
    /// <typeparam name="T">The type of the interface to create.</typeparam>
    /// <returns>An instance of the specified <see cref="ITableControlBase"/> interface, or the default value if the interface is not recognized.</returns>
    public static T CreateInstance<T>() where T : ITableControlBase => typeof(T) switch
    {
        // Each arm matches only when T is exactly that interface, so an interface derived from
        // either one falls through to default, which is null for an interface T. The cast goes
        // through object because a concrete class cannot be converted to a type parameter
        // directly.
        _ when typeof(T) == typeof(IDataTableControl) => (T)(object)new TableManager(),
        _ when typeof(T) == typeof(ITappetTableControl) => (T)(object)new TableManager2(),
        _ => default
    };
}
