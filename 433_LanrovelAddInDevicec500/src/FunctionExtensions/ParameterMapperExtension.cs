/*
 * Gives the parameter mapper base its candidate types: every type in the assembly that defines
 * Defines, whichever device is passed in.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lanrovel.ParameterDialogs.Devicec500;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Gui.FunctionExtensions;
using Lanrovel.Gui.ParameterList;
using Lanrovel.Model.Device;



namespace Lanrovel.AddIn.Devicec500.FunctionExtensions
{
    public class ParameterMapperExtension : ParameterMapperBaseExtension
    {
        protected override List<Type> GetDeviceTypes(IDevice device)
        {
            return new List<Type>(
                Assembly.GetAssembly(typeof(Defines)).GetTypes());

        }
    }
}
