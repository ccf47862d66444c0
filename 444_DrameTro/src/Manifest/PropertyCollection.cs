using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DrameTro.Manifest
{
  /// <summary>
  /// A property collection (key value pairs) that is associated to 
  /// a <see cref="PackageModule"/> or the <see cref="PackageManifest"/>.
  /// </summary>
  [Serializable]
  public class PropertyCollection : Dictionary<string, string>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyCollection"/> class.
    /// </summary>
    public PropertyCollection()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyCollection"/> class.
    /// </summary>
    protected PropertyCollection(
      SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    /// <summary>
    /// Determines whether this instance contains the specified key.
    /// </summary>
    public bool Contains(string key)
    {
      // Same as ContainsKey; keys compare ordinally and case-sensitively, and a null key throws.
      return ContainsKey(key);
    }

    /// <summary>
    /// Gets the keys.
    /// </summary>
    /// <value> Gets all keys of the collection. </value>
    public new IEnumerable<string> Keys
    {
      // Hides the dictionary's Keys to expose only enumeration; a Keys access typed as Dictionary
      // still returns the base KeyCollection.
      get { return base.Keys; }
    }
  }
}
