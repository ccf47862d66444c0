/*
 * Wraps the license key editor as a control with bindable properties. Changes to IsWriteable,
 * LicenseKey and LicenseKeyState are pushed into the LicenseKeyViewModel held by MainGrid. The
 * view model in turn writes the confirmed key back into LicenseKey and its editor state into
 * IsEditing. A key written back this way re-enters the view model through the LicenseKey change
 * handler.
 */
using System.Windows;
using System.Windows.Controls;
using Lanrovel.Setup.Frame.Contracts.License;

namespace Lanrovel.Setup.Frame.Gui.Content.LicenseKey
{
  public partial class LicenseKeyControl : UserControl
  {
    public static readonly DependencyProperty IsEditingProperty;
    public static readonly DependencyProperty IsWriteableProperty;
    public static readonly DependencyProperty LicenseKeyProperty;
    public static readonly DependencyProperty LicenseKeyStateProperty;

    static LicenseKeyControl()
    {
      // Change handlers run only when a value differs from the previous one, so the default true
      // never reaches the view model; its own write flag starts true to match.
      IsWriteableProperty = DependencyProperty.Register(nameof(IsWriteable), typeof(bool), typeof(LicenseKeyControl), new PropertyMetadata(true, (sender, e) => ((LicenseKeyControl)sender).ViewModel.SetWriteEnable((bool)e.NewValue)));
      LicenseKeyProperty = DependencyProperty.Register(nameof(LicenseKey), typeof(string), typeof(LicenseKeyControl), new PropertyMetadata("", (sender, e) => ((LicenseKeyControl)sender).ViewModel.SetKey(e.NewValue as string)));
      LicenseKeyStateProperty = DependencyProperty.Register(nameof(LicenseKeyState), typeof(LicenseNumberValidationResult), typeof(LicenseKeyControl), new PropertyMetadata(LicenseNumberValidationResult.NONE, (sender, e) => ((LicenseKeyControl)sender).ViewModel.SetKeyState((LicenseNumberValidationResult)e.NewValue)));
      // No change handler: IsEditing is only an output, set by the view model's open callback.
      IsEditingProperty = DependencyProperty.Register(nameof(IsEditing), typeof(bool), typeof(LicenseKeyControl), new PropertyMetadata(false));
    }

    public LicenseKeyControl()
    {
      this.InitializeComponent();
      // Registered after InitializeComponent, because MainGrid, and with it the view model, exists
      // only from then on.
      this.ViewModel.SetKeyChangedCallback(c => this.LicenseKey = c);
      this.ViewModel.SetIsOpenCallback(c => this.IsEditing = c);
    }

    public bool IsEditing
    {
      get
      {
        return (bool)this.GetValue(IsEditingProperty);
      }
      set
      {
        this.SetValue(IsEditingProperty, value);
      }
    }

    public bool IsWriteable
    {
      get
      {
        return (bool)this.GetValue(IsWriteableProperty);
      }
      set
      {
        this.SetValue(IsWriteableProperty, value);
      }
    }

    public string LicenseKey
    {
      get
      {
        return (string)this.GetValue(LicenseKeyProperty);
      }
      set
      {
        this.SetValue(LicenseKeyProperty, value);
      }
    }

    public LicenseNumberValidationResult LicenseKeyState
    {
      get
      {
        return (LicenseNumberValidationResult)this.GetValue(LicenseKeyStateProperty);
      }
      set
      {
        this.SetValue(LicenseKeyStateProperty, value);
      }
    }

    private LicenseKeyViewModel ViewModel
    {
      get
      {
        return (LicenseKeyViewModel)this.MainGrid.DataContext;
      }
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      this.ViewModel.OnLoaded();
    }
  }
}
