namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.FunctionAndIo
{
    /// <summary>
    /// Defines Direction of the data
    /// </summary>
    public enum Direction
    {
        Input,
        Output
    }
}
