/*
 * Holds serializable copies of assembly parameters for copy and paste. AddEntry wraps each
 * parameter in a copy object. CopyToClipboard test-serializes the instance and stores it under a
 * format named after the type's full name. GetFromClipboard reads the data back by that same name,
 * and GetAssemblyParameters rebuilds new parameter objects from the copies. The constructor also
 * hooks assembly resolution, so reading clipboard data back can find assemblies that are already
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
  /// <summary>
  /// Represents the clipboard need to copy the pasmatdata.
  /// </summary>  
  [Serializable]
  class CommunicationClipboard
  {
    public CommunicationClipboard()
    {
      Data = new List<AssemblyParameterCopyObject>();
      // Lets deserialization of clipboard data resolve to assemblies already loaded in the domain.
      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
    }

    /// <summary>
    /// Gets the data list.
    /// </summary>
    public IList<AssemblyParameterCopyObject> Data { get; private set; }

    public void AddEntry(AssemblyParameter entry)
    {
      Data.Add(new AssemblyParameterCopyObject(entry));
    }

    /// <summary>
    /// Each call builds new AssemblyParameter objects, so pasting the same data twice yields
    /// independent parameters.
    /// </summary>
    public IList<AssemblyParameter> GetAssemblyParameters()
    {
      return Data.Select(item => item.ToAssemblyParameter()).ToList();
    }

    /// <summary>
    /// Represents the serialized project concept.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static bool IsSerializable(object obj)
    {
      // A trial BinaryFormatter run into memory. On failure it shows the exception in an error
      // message and returns false.
      System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
      System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf
        = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
      try
      {
        bf.Serialize(memoryStream, obj);
      }
      catch (Exception ex)
      {
        APEnvironment.MessageService.Error("Your object cannot be serialized. The reason is: " + ex.ToString(), "ErrorSerializeObject");
        return false;
      }
      return true;
    }

    /// <summary>
    /// Represents the copies data in this instance to clipboard.
    /// </summary>
    public void CopyToClipboard()
    {
      if(IsSerializable(this))//Clipboard can only serialize STandard .NET Objects
      {
        DataFormats.Format cipCommunicationFormat =
          DataFormats.GetFormat(typeof(CommunicationClipboard).FullName);
        DataObject dataObject = new DataObject();
        // Auto-conversion is off, and Clipboard.SetDataObject with false does not keep the data
        // after the application exits.
        dataObject.SetData(cipCommunicationFormat.Name, false, this);
        Clipboard.SetDataObject(dataObject, false);
      }
    }

    /// <summary>
    /// Represents the resets the data from clipboard.
    /// </summary>
    /// <returns></returns>
    public static CommunicationClipboard GetFromClipboard()
    {
      CommunicationClipboard result = null;
      IDataObject Ido = Clipboard.GetDataObject();
      string cipCommunicationFormat = typeof(CommunicationClipboard).FullName;
      // Returns null when the format is absent or the stored object is not a
      // CommunicationClipboard.
      if (Ido.GetDataPresent(cipCommunicationFormat))
      {
        result = Ido.GetData(cipCommunicationFormat) as CommunicationClipboard;
      }
      return result;
    }

    /// <summary>
    /// Matches loaded assemblies by exact full name. Returning null leaves the normal resolution
    /// failure in place.
    /// </summary>
    static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
        foreach (System.Reflection.Assembly asm in ((AppDomain)sender).GetAssemblies())
            if (asm.FullName == args.Name)
                return asm;    
        return null;
    }
  }
}
