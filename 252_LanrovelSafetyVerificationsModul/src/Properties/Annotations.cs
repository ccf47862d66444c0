using System;

namespace Lanrovel.Safety.VerificationsModule.Annotations
{
    /// <summary>
    /// Marks a method that raises PropertyChanged for the property named by its argument (code analysis hint only).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
