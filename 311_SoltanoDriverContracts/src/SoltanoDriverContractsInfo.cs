/*
 * Reports where the assembly was loaded from, followed by its version, as one string.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;


namespace Soltano.Driver.Contracts
{
  
  public static class SoltanoDriverContractsInfo
  {
    public static string Version ()
    {
      Assembly assembly = Assembly.GetExecutingAssembly ();
      string dll_path = assembly.GetName().CodeBase;
      string ver_nbr = ""+assembly.GetName().Version;
      string res = dll_path.Remove(0,8) + " - " + ver_nbr;
      return res;
    }

  }
}
