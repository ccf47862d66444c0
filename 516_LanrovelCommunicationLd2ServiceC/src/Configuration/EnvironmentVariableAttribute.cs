/*
 * Marks a property with the name of the environment variable whose value EnvironmentVariableAccess
 * writes into it.
 */
using System;


namespace Lanrovel.Communication.Ld2.Service.Core.Configuration;

[AttributeUsage(AttributeTargets.Property)]
public class EnvironmentVariableAttribute : Attribute
{
    public EnvironmentVariableAttribute(string variableName)
    {
        VariableName = variableName;
    }

    public string VariableName { get; }
}
