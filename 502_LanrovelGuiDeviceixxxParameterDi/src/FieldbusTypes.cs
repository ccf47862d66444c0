/*
 * Fieldbus kinds as bit flags. Each member is a distinct power of two, so CanOpen | Modbus is 3.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs
{
    using System;
    
    [Flags]
    public enum FieldbusTypes
    {
        None = 0,
        CanOpen = 1,
        Modbus = 2,
        Profibus = 4,
        ProfiNet = 8,
        EtherCat = 16,
        EtherNetIp = 32,
        ModbusTcp = 64,
        PowerLink = 128,
        BacNet = 256,
        IoLink = 512,
    }
}
