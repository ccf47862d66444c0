namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.FieldbusCustomWords
{
    /// <summary>The custom words section of the EtherNet/IP page.</summary>
    public class FieldbusCustomWordsControlEtherNetIP : FieldbusCustomWordsControl
    {
    }
}
