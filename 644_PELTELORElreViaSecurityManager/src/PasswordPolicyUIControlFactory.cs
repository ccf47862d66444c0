using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SecurityManager.UI;
using ELREVIA.SecurityWin;

namespace PELTELOR.ElreVia.SecurityManager
{/// <summary>
  /// Implementation of a password policy UI control factory <see cref="IPasswordPolicyUIControlFactory"/>.
  /// </summary>
 [TypeGuidAttribute("17757A42-F219-4640-9E5A-7A3D34A07CF1")]
  public class PasswordPolicyUIControlFactory : IPasswordPolicyUIControlFactory
  {
    #region Public: Interface methods

    /// <summary>
    /// Creates a <see cref="PasswordPolicyUIControl"/>.
    /// </summary>
    /// <returns>The newly created <see cref="PasswordPolicyUIControl"/>.</returns>
    public IPasswordPolicyUIControl Create()
    {
      return new PasswordPolicyUIControl();
    }
    #endregion
  }
}
