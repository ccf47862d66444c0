namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.FieldbusCustomWords
{
    /// <summary>The custom words section of the EtherCAT page.</summary>
    public class FieldbusCustomWordsControlEtherCAT : FieldbusCustomWordsControl
    {
    }
}
