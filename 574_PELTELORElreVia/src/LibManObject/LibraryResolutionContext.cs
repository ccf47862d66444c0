/*
 * Caches the answers of library resolution steps for one resolution context: placeholder
 * resolution, lookup of a library by display name, whether a placeholder is a device placeholder,
 * and a library's path. Each kind has a Get method that returns true and fills its out values on a
 * hit, and a Put method that records an answer. Callers check Get first and call Put after
 * computing the answer themselves. The four dictionaries start as null and are created by the
 * first Put of their kind, so a fresh context reports a miss for everything.
 */
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.LibManObject
{
  /// <summary>
  /// Gives access to properties of the model in which a library is resolved.
  /// Resolution-relevant properties are all properties that may affect resolution 
  /// and are or not available if the object is not yet ready to resolve.
  /// </summary>
  internal class LibraryResolutionContext : ILibraryResolutionContext
  {
    /// <summary>
    /// Keyed by the full set of placeholder resolution inputs, so a change in any one of them, such
    /// as considerRedirection, gives a separate entry.
    /// </summary>
    private LDictionary<ResolvePlaceholderLibraryParameters, ResolvePlaceholderLibraryResult> _resolvePlaceholderLibraryResults;
    /// <summary>
    /// Keyed by display name only, with no project or object handle in the key.
    /// </summary>
    private LDictionary<string, FindLibraryResult> _findLibraryResults;
    private LDictionary<IsDevicePlaceholderParameters, bool> _isDevicePlaceholderResults;
    private LDictionary<string, string> _pathResults;

    /// <summary>
    /// A hit can carry null values, since Put accepts null results; the return value, not a null
    /// result, tells a cached answer from a miss. On a miss every out value is null or false.
    /// </summary>
    internal bool GetResolvePlaceholderLibraryResult(int rootLibManProjectHandle, Guid rootLibManObjectGuid, string placeholderName, string defaultResolution, bool considerRedirection, Guid resolverGuid, out string result, out string resolutionInfo, out bool hasBeenRedirected, out string resultWithPreservedAsterisk)
    {
      ResolvePlaceholderLibraryParameters parameters = new ResolvePlaceholderLibraryParameters(rootLibManProjectHandle, rootLibManObjectGuid, placeholderName, defaultResolution, considerRedirection, resolverGuid);
      ResolvePlaceholderLibraryResult resolveResult;
      if (_resolvePlaceholderLibraryResults != null && _resolvePlaceholderLibraryResults.TryGetValue(parameters, out resolveResult))
      {
        result = resolveResult.Library;
        resolutionInfo = resolveResult.ResolutionInfo;
        hasBeenRedirected = resolveResult.HasBeenRedirected;
        resultWithPreservedAsterisk = resolveResult.LibraryWithPreservedAsterisk;
        return true;
      }
      result = null;
      resolutionInfo = null;
      hasBeenRedirected = false;
      resultWithPreservedAsterisk = null;
      return false;
    }

    /// <summary>
    /// Builds the same key type as the Get method from the same six inputs, so a Get with equal
    /// arguments finds this entry.
    /// </summary>
    internal void PutResolvePlaceholderLibraryResult(int rootLibManProjectHandle, Guid rootLibManObjectGuid, string placeholderName, string defaultResolution, bool considerRedirection, Guid resolverGuid, string result, string resolutionInfo, bool hasBeenRedirected, string resultWithPreservedAsterisk)
    {
      ResolvePlaceholderLibraryParameters resolveParameters = new ResolvePlaceholderLibraryParameters(rootLibManProjectHandle, rootLibManObjectGuid, placeholderName, defaultResolution, considerRedirection, resolverGuid);
      ResolvePlaceholderLibraryResult resolveResult = new ResolvePlaceholderLibraryResult(result, resolutionInfo, hasBeenRedirected, resultWithPreservedAsterisk);
      if (_resolvePlaceholderLibraryResults == null)
        _resolvePlaceholderLibraryResults = new LDictionary<ResolvePlaceholderLibraryParameters, ResolvePlaceholderLibraryResult>();
      _resolvePlaceholderLibraryResults[resolveParameters] = resolveResult;
    }

    private class ResolvePlaceholderLibraryResult
    {
      internal string Library { get; private set; }
      internal string ResolutionInfo { get; private set; }
      internal bool HasBeenRedirected { get; private set; }
      internal string LibraryWithPreservedAsterisk { get; private set; }

      internal ResolvePlaceholderLibraryResult(string library, string resolutionInfo, bool hasBeenRedirected, string libraryWithPreservedAsterisk)
      {
        Library = library;
        ResolutionInfo = resolutionInfo;
        HasBeenRedirected = hasBeenRedirected;
        LibraryWithPreservedAsterisk = libraryWithPreservedAsterisk;
      }
    }

    /// <summary>
    /// Value-equality key: two instances built from equal arguments compare equal and hash alike.
    /// The lookup needs this because each call creates a new instance.
    /// </summary>
    private sealed class ResolvePlaceholderLibraryParameters : IEquatable<ResolvePlaceholderLibraryParameters>
    {
      private int RootLibManProjectHandle { get; }
      private Guid RootLibManObjectGuid { get; }
      private string PlaceholderName { get; }
      private string DefaultResolution { get; }
      private bool ConsiderRedirection { get; }
      private Guid ResolverGuid { get; }

      internal ResolvePlaceholderLibraryParameters(int rootLibManProjectHandle, Guid rootLibManObjectGuid, string placeholderName, string defaultResolution, bool considerRedirection, Guid resolverGuid)
      {
        RootLibManProjectHandle = rootLibManProjectHandle;
        RootLibManObjectGuid = rootLibManObjectGuid;
        PlaceholderName = placeholderName;
        DefaultResolution = defaultResolution;
        ConsiderRedirection = considerRedirection;
        ResolverGuid = resolverGuid;
      }

      public override bool Equals(object obj)
      {
        ResolvePlaceholderLibraryParameters other = obj as ResolvePlaceholderLibraryParameters;

        // Delegates to the typed overload; any other type, or null, is unequal.
        return other != null && this.Equals(other);
      }

      public bool Equals(ResolvePlaceholderLibraryParameters rhs)
      {
        if (rhs == null)
          return false;
        // Without an overloaded operator this is a reference comparison, a shortcut for comparing
        // an instance with itself.
        if (this == rhs)
          return true;

        // String fields use ordinal, case-sensitive comparison, so placeholder names that differ
        // only in case are different keys.
        return this.RootLibManProjectHandle == rhs.RootLibManProjectHandle
            && this.RootLibManObjectGuid == rhs.RootLibManObjectGuid
            && this.PlaceholderName == rhs.PlaceholderName
            && this.DefaultResolution == rhs.DefaultResolution
            && this.ConsiderRedirection == rhs.ConsiderRedirection
            && this.ResolverGuid == rhs.ResolverGuid;
      }

      public override int GetHashCode()
      {
        // Each step multiplies the running value by 397 and XORs the next field in, so field order
        // affects the hash; null strings contribute 0. Example: handle 1 starts the chain at 397,
        // handle 2 at 794.
        return ((((this.RootLibManProjectHandle * 397
          ^ this.RootLibManObjectGuid.GetHashCode()) * 397
          ^ (this.PlaceholderName != null ? this.PlaceholderName.GetHashCode() : 0)) * 397
          ^ (this.DefaultResolution != null ? this.DefaultResolution.GetHashCode() : 0)) * 397
          ^ this.ConsiderRedirection.GetHashCode()) * 397
          ^ this.ResolverGuid.GetHashCode();
      }
    }

    /// <summary>
    /// Returns true even when the stored library and repository are null, so a recorded failed
    /// lookup is distinguished from an entry that was never stored.
    /// </summary>
    internal bool GetFindLibraryResult(string displayName, out IManagedLibrary library, out IManagedLibraryRepository repos)
    {
      FindLibraryResult findResult;
      if (_findLibraryResults != null && _findLibraryResults.TryGetValue(displayName, out findResult))
      {
        library = findResult.Library;
        repos = findResult.Repos;
        return true;
      }
      library = null;
      repos = null;
      return false;
    }

    internal void PutFindLibraryResult(string displayName, IManagedLibrary library, IManagedLibraryRepository repos)
    {
      FindLibraryResult findResult = new FindLibraryResult(library, repos);
      if (_findLibraryResults == null)
        _findLibraryResults = new LDictionary<string, FindLibraryResult>();
      _findLibraryResults[displayName] = findResult;
    }

    private class FindLibraryResult
    {
      internal IManagedLibrary Library { get; private set; }
      internal IManagedLibraryRepository Repos { get; private set; }

      internal FindLibraryResult(IManagedLibrary library, IManagedLibraryRepository repos)
      {
        Library = library;
        Repos = repos;
      }
    }

    /// <summary>
    /// result is set to false before the lookup, so a miss yields false both as the return value
    /// and as result.
    /// </summary>
    internal bool GetIsDevicePlaceholder(int rootLibManProjectHandle, Guid rootLibManObjectGuid, string placeholderName, Guid resolverGuid, out bool result)
    {
      IsDevicePlaceholderParameters parameters = new IsDevicePlaceholderParameters(rootLibManProjectHandle, rootLibManObjectGuid, placeholderName, resolverGuid);
      result = false;
      return (_isDevicePlaceholderResults != null) && _isDevicePlaceholderResults.TryGetValue(parameters, out result);
    }

    internal void PutIsDevicePlaceholder(int rootLibManProjectHandle, Guid rootLibManObjectGuid, string placeholderName, Guid resolverGuid, bool value)
    {
      IsDevicePlaceholderParameters parameters = new IsDevicePlaceholderParameters(rootLibManProjectHandle, rootLibManObjectGuid, placeholderName, resolverGuid);
      if (_isDevicePlaceholderResults == null)
        _isDevicePlaceholderResults = new LDictionary<IsDevicePlaceholderParameters, bool>();
      _isDevicePlaceholderResults[parameters] = value;
    }

    /// <summary>
    /// Plays the same key role as the placeholder parameters, over four inputs; Equals compares all
    /// four, with placeholder names compared ordinally and case-sensitively.
    /// </summary>
    private class IsDevicePlaceholderParameters
    {
      internal int RootLibManProjectHandle { get; private set; }
      internal Guid RootLibManObjectGuid { get; private set; }
      internal string PlaceholderName { get; private set; }
      internal Guid ResolverGuid { get; private set; }

      internal IsDevicePlaceholderParameters(int rootLibManProjectHandle, Guid rootLibManObjectGuid, string placeholderName, Guid resolverGuid)
      {
        RootLibManProjectHandle = rootLibManProjectHandle;
        RootLibManObjectGuid = rootLibManObjectGuid;
        PlaceholderName = placeholderName;
        ResolverGuid = resolverGuid;
      }

      public override bool Equals(object obj)
      {
        IsDevicePlaceholderParameters other = obj as IsDevicePlaceholderParameters;
        return other != null
            && (this.RootLibManProjectHandle == other.RootLibManProjectHandle)
            && (this.RootLibManObjectGuid == other.RootLibManObjectGuid)
            && (this.PlaceholderName == other.PlaceholderName)
            && (this.ResolverGuid == other.ResolverGuid);
      }

      public override int GetHashCode()
      {
        // Starts from a fixed seed and XORs each field's hash in with no multiplication, so the
        // order of the fields does not change the result; a null placeholder name is skipped.
        int num = 1078063071;
        num ^= this.RootLibManProjectHandle.GetHashCode();
        num ^= this.RootLibManObjectGuid.GetHashCode();
        if (this.PlaceholderName != null)
          num ^= this.PlaceholderName.GetHashCode();
        num ^= this.ResolverGuid.GetHashCode();
        return num;
      }
    }

    /// <summary>
    /// A null library, or no stored paths yet, is a miss with result null. Entries are keyed by
    /// display name, so any library object with the same display name finds the same path.
    /// </summary>
    internal bool GetPath(IManagedLibrary library, out string result)
    {
      result = null;
      return _pathResults != null && library != null && _pathResults.TryGetValue(library.DisplayName, out result);
    }

    /// <summary>
    /// The dictionary is created even when library is null, but nothing is stored in that case.
    /// </summary>
    internal void PutPath(IManagedLibrary library, string value)
    {
      if (_pathResults == null)
        _pathResults = new LDictionary<string, string>();
      if (library != null)
        _pathResults[library.DisplayName] = value;
    }
  }
}
