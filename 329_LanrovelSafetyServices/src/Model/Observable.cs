/*
 * Derived view models build event arguments from a lambda that names a property and raise
 * PropertyChanged with those arguments. The string overload builds new arguments on every call.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// Base of the safety view models: raises PropertyChanged with arguments made once per property.
    /// </summary>
    public abstract class Observable<T> : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected static PropertyChangedEventArgs CreateArgs(Expression<Func<T, object>> property)
        {
            // A value-type property is boxed, so the lambda body is a Convert around the member
            // access; for example, x => x.Count becomes Convert(x.Count). A body that is not a
            // member access, such as a method call, makes the cast throw.
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return new PropertyChangedEventArgs(((MemberExpression)body).Member.Name);
        }

        protected static PropertyChangedEventArgs CreateArgs<TModel>(Expression<Func<TModel, object>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return new PropertyChangedEventArgs(((MemberExpression)body).Member.Name);
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChanged?.Invoke(this, args);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
