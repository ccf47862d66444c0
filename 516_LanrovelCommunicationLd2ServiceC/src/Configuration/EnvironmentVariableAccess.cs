/*
 * Overwrites properties of a settings object with values from environment variables named by
 * EnvironmentVariableAttribute. Each value is text converted through the property type's
 * TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;


namespace Lanrovel.Communication.Ld2.Service.Core.Configuration;

public class EnvironmentVariableAccess
{
    /// <summary>
    /// Properties are found through typeof(T), so properties declared only on a derived runtime
    /// type are skipped when T is a base type.
    /// </summary>
    public void OverrideSettings<T>(T instance)
    {
        var properties =
            typeof(T).GetProperties()
                       .Select(i => new
                       {
                           p = i, envName = i.GetCustomAttributes(false).OfType<EnvironmentVariableAttribute>()
                                         .Select(a => a.VariableName).FirstOrDefault() ?? String.Empty
                       })
                       .Where(i => !String.IsNullOrEmpty(i.envName)).ToList();

        properties.ForEach(i =>
        {
            try
            {

                var variable = Environment.GetEnvironmentVariable(i.envName);
                // An unset or empty variable leaves the property's current value in place.
                if (String.IsNullOrEmpty(variable))
                {
                    return;
                }
                var converter = TypeDescriptor.GetConverter(i.p.PropertyType);
                // Invariant culture, so for example "true" sets a bool and "500" sets an int
                // whatever the machine locale.
                var value = converter.ConvertFromString(null, CultureInfo.InvariantCulture, variable);
                i.p.SetValue(instance, value);
            }
            catch
            {
                // must not fail
            }
        });
    }
}
