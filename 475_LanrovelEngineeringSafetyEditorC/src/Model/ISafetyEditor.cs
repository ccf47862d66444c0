/*
 * An editor that ISafetyManager registers per device; it can store its data and close.
 */
namespace Lanrovel.Engineering.SafetyEditor.Contracts.Model
{
  public interface ISafetyEditor
  {
    void StoreSafetyData();

    void Close();
  }
}
