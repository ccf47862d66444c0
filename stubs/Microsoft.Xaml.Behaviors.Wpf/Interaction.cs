// Stand-in for the XAML behaviors library (Microsoft.Xaml.Behaviors): the Interaction.Triggers attached collection, and
// an event trigger that runs its actions when the named event of the element it is attached to is raised.
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors
{
    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection(obj);
                obj.SetValue(TriggersProperty, triggers);
            }

            return triggers;
        }
    }

    public abstract class TriggerAction : DependencyObject
    {
        public DependencyObject AssociatedObject { get; internal set; }

        protected abstract void Invoke(object parameter);

        internal void CallInvoke(object parameter) => Invoke(parameter);
    }

    public class TriggerActionCollection : Collection<TriggerAction>
    {
    }

    [ContentProperty("Actions")]
    public abstract class TriggerBase : DependencyObject
    {
        public TriggerActionCollection Actions { get; } = new TriggerActionCollection();

        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject element)
        {
            AssociatedObject = element;
            OnAttached();
        }

        protected virtual void OnAttached()
        {
        }

        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions)
            {
                action.AssociatedObject = AssociatedObject;
                action.CallInvoke(parameter);
            }
        }
    }

    /// <summary>Attached triggers: each trigger added is attached to the element that holds the collection.</summary>
    public class TriggerCollection : Collection<TriggerBase>
    {
        private readonly DependencyObject owner;

        internal TriggerCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, TriggerBase item)
        {
            base.InsertItem(index, item);
            // Only InsertItem attaches, so a trigger set through the indexer is never attached and
            // a removed one keeps its handler on the element; the library's collection attaches on
            // every add and detaches the triggers it loses.
            item.Attach(owner);
        }
    }

    /// <summary>Runs its actions when the element raises the event of the given name (Loaded by default).</summary>
    public class EventTrigger : TriggerBase
    {
        public string EventName { get; set; } = "Loaded";

        protected override void OnAttached()
        {
            var element = AssociatedObject;
            // EventName is read only here, at attach time, so changing it later keeps the old
            // subscription; the library's EventTrigger moves its handler when EventName changes.
            var info = element.GetType().GetEvent(EventName, BindingFlags.Public | BindingFlags.Instance);
            if (info == null)
            {
                throw new ArgumentException($"{element.GetType().Name} has no event {EventName}");
            }

            var handler = Delegate.CreateDelegate(info.EventHandlerType, this, typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance));
            info.AddEventHandler(element, handler);
        }

        private void OnEvent(object sender, EventArgs e) => InvokeActions(e);
    }
}

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>Names the trigger a behavior or action gets when none is given.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DefaultTriggerAttribute : Attribute
    {
        public DefaultTriggerAttribute(Type targetType, Type triggerType, object parameter)
            : this(targetType, triggerType, new[] { parameter })
        {
        }

        public DefaultTriggerAttribute(Type targetType, Type triggerType, params object[] parameters)
        {
            TargetType = targetType;
            TriggerType = triggerType;
            Parameters = parameters;
        }

        public Type TargetType { get; }

        public Type TriggerType { get; }

        public System.Collections.IEnumerable Parameters { get; }
    }
}
