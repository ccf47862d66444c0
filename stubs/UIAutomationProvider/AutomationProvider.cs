// Stand-in for the UI Automation provider contracts (UIAutomationProvider; Mono has none): the provider
// interfaces, and the interop entry, which answers that there is no automation host (no UI Automation
// service runs here). Called members only.
using System;

namespace System.Windows.Automation.Provider
{
    [Flags]
    public enum ProviderOptions
    {
        ClientSideProvider = 1,
        ServerSideProvider = 2,
        NonClientAreaProvider = 4,
        OverrideProvider = 8,
        ProviderOwnsSetFocus = 16,
        UseComThreading = 32
    }

    public enum NavigateDirection
    {
        Parent,
        NextSibling,
        PreviousSibling,
        FirstChild,
        LastChild
    }

    public interface IRawElementProviderSimple
    {
        ProviderOptions ProviderOptions { get; }
        object GetPatternProvider(int patternId);
        object GetPropertyValue(int propertyId);
        IRawElementProviderSimple HostRawElementProvider { get; }
    }

    public interface IRawElementProviderFragment : IRawElementProviderSimple
    {
        IRawElementProviderFragment Navigate(NavigateDirection direction);
        int[] GetRuntimeId();
        Rect BoundingRectangle { get; }
        IRawElementProviderSimple[] GetEmbeddedFragmentRoots();
        void SetFocus();
        IRawElementProviderFragmentRoot FragmentRoot { get; }
    }

    public interface IRawElementProviderFragmentRoot : IRawElementProviderFragment
    {
        IRawElementProviderFragment ElementProviderFromPoint(double x, double y);
        IRawElementProviderFragment GetFocus();
    }

    public interface IGridProvider
    {
        IRawElementProviderSimple GetItem(int row, int column);
        int RowCount { get; }
        int ColumnCount { get; }
    }

    public interface IGridItemProvider
    {
        int Row { get; }
        int Column { get; }
        int RowSpan { get; }
        int ColumnSpan { get; }
        IRawElementProviderSimple ContainingGrid { get; }
    }

    public interface IValueProvider
    {
        void SetValue(string value);
        string Value { get; }
        bool IsReadOnly { get; }
    }

    public interface IToggleProvider
    {
        void Toggle();
        ToggleState ToggleState { get; }
    }

    public interface IExpandCollapseProvider
    {
        void Expand();
        void Collapse();
        ExpandCollapseState ExpandCollapseState { get; }
    }

    public interface ISelectionItemProvider
    {
        void Select();
        void AddToSelection();
        void RemoveFromSelection();
        bool IsSelected { get; }
        IRawElementProviderSimple SelectionContainer { get; }
    }

    public interface IInvokeProvider
    {
        void Invoke();
    }

    /// <summary>The link to the UI Automation service, which does not run here: no host provider, no answer to a request.</summary>
    public static class AutomationInteropProvider
    {
        /// <summary>
        /// This stub always returns null, while the .NET method returns the provider that UI
        /// Automation keeps for the window handle.
        /// </summary>
        public static IRawElementProviderSimple HostProviderFromHandle(IntPtr hwnd)
        {
            return null;
        }

        /// <summary>
        /// This stub always returns zero, the answer for an unhandled message, while the .NET
        /// method hands the provider to UI Automation and returns the result to send back for
        /// WM_GETOBJECT.
        /// </summary>
        public static IntPtr ReturnRawElementProvider(IntPtr hwnd, IntPtr wParam, IntPtr lParam, IRawElementProviderSimple el)
        {
            return IntPtr.Zero;
        }
    }
}
