/*
 * Keeps a string-keyed bag of values on a data element. Every set or remove goes through the base
 * class's SetIsModified, which reports the change to the project manager.
 */
namespace Lanrovel.Engineering.ProjectManager.Contracts.Services.DataElements
{
  using System.Collections.Generic;
  using Lanrovel.Model.ProjectManager;

  public class GenericDataElement : PersistableDataElement
  {
    private readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public T GetValue<T>(string key, T defaultValue)
    {
      if (values.TryGetValue(key, out var value) == false)
        return defaultValue;

      // A default is returned only when the key is absent; a stored value of another type makes
      // this cast throw.
      return (T)value;
    }

    public void SetValue<T>(string key, T value)
    {
      values[key] = value;
      SetIsModified();
    }

    public void RemoveValue(string key)
    {
      values.Remove(key);
      // The element is marked modified even if the key was not present.
      SetIsModified();
    }
  }
}
