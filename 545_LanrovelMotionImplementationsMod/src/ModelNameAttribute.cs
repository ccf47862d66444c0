/*
 * Tags a class with a model name string that only its constructor sets.
 */
using System;

namespace Lanrovel.Motion.Implementations.Model;

[AttributeUsage(AttributeTargets.Class)]
internal class ModelNameAttribute : Attribute
{
    public ModelNameAttribute(string modelName)
    {
        ModelName = modelName;
    }

    public string ModelName { get; private set; }
}
