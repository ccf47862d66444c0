using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
   /// <summary>
   /// Class to do the things, that are necessary the make native controls,
   /// that can be hosted in different ways, working.
   /// E.g. the Webbrowser from PELTELOR.NativeControls can be hosted as ShellDocObjView
   /// (for different Browsers e.g. Gecko and WebKit) or directly like the MS Webbrowser.PELTELOR.NativeControls.ShellDocObjView
   /// control which. To avoid handling this within the native control the command purposed
   /// code deals with this.
   /// </summary>
   public static class CommonNativeControlsManager
   {
      /// <summary>
      /// Determines, if a native control has a common definition over different host controls.
      /// </summary>
      internal static string DetermineCommonNativeControl(string stControlName, out CommonNativeControls eCommonNativeControl)
      {
         // Webbrowser from PELTELOR.NativeControls is "mapped"
         // to MS 'rendering behaviour' (Shell.Explorer.2).
         if("PELTELOR.NativeControls.Webbrowser".Equals(stControlName))
         {
            // Both flags are set together because the later lookups test for Browser and IE at
            // once.
            eCommonNativeControl = CommonNativeControls.Browser | CommonNativeControls.IE;
            // The returned name replaces the requested control name, so the control is hosted
            // under this identifier instead.
            return "Shell.Explorer.2";
         }
         else
         {
            eCommonNativeControl = CommonNativeControls.Undefined;
            // An unknown control keeps its name and gets Undefined, which makes the method mapping
            // pass names through unchanged.
            return stControlName;
         }
      }
      
      /// <summary>
      /// Determines the common initialization sequence for common native controls.
      /// </summary>
      /// <returns>Collection of InitializationMethods.</returns>
      internal static ICollection<InitializationMethod> DetermineCommonNativeControlInitializationSequence(CommonNativeControls eCommonNativeControl)
      {
			// Stays null for controls without a sequence, so callers must handle a null result as
			// well as a list.
			List<InitializationMethod> lstInitializationSequence = null;
         if((eCommonNativeControl & CommonNativeControls.Browser) != 0
            && (eCommonNativeControl & CommonNativeControls.IE) != 0)
         {
            // The order of entries is the order in which the initialization calls are meant to be
            // applied.
            lstInitializationSequence = new List<InitializationMethod>();

            // Set silent mode for MS Webbrowser.
            lstInitializationSequence.Add(new InitializationMethod("Silent", new object[] { true }));
         }
         
         return lstInitializationSequence;
      }

      /// <summary>
      /// Determines the common method to call for common native controls.
      /// </summary>
      /// <returns>Name of method to call.</returns>
      internal static string DetermineCommonNativeControlMethod(string stMethodName, CommonNativeControls eCommonNativeControl)
      {
         // Difference between the native controls Webbrowser from PELTELOR.NativeControls and
         // MS Webbrowsercontrol is missing functionality, which has to be fixed here.
         if(eCommonNativeControl == CommonNativeControls.Undefined)
         {
            // For an unmapped control the method name is used exactly as given.
            return stMethodName;
         }
         else if((eCommonNativeControl & CommonNativeControls.Browser) != 0
            && (eCommonNativeControl & CommonNativeControls.IE) != 0)
         {
            // Any browser method not listed here comes back as null, so callers have to check for
            // it before invoking.
            string stConvertedMethodName = null;
            if(stMethodName.Equals("PELTELOR.NativeControls.Webbrowser.Navigate"))
            {
               stConvertedMethodName = "Navigate";
            }
            else if(stMethodName.Equals("PELTELOR.NativeControls.Webbrowser.GoBack"))
            {
               stConvertedMethodName = "GoBack";
            }
            else if(stMethodName.Equals("PELTELOR.NativeControls.Webbrowser.GoForward"))
            {
               stConvertedMethodName = "GoForward";
            }
            // A null here means the method has no equivalent on the mapped control.
            return stConvertedMethodName;
         }
         else
         {
            // This has nothing to do here...
            throw new ArgumentException("Missing case in DetermineCommonNativeControlMethod?");
         }
      }
   }

   /// <summary>
   /// Simple class to handle initialization with parameters.
   /// </summary>
   sealed class InitializationMethod
   {
      private string _stMethod;
      private object[] _parameter;
      
      /// <summary>
      /// The parameter array is stored by reference and is not copied.
      /// </summary>
      internal InitializationMethod(string stMethod, object[] parameter)
      {
         _stMethod = stMethod;
         _parameter = parameter;
      }

      internal string Method { get { return _stMethod; } }
      internal object[] Parameter { get { return _parameter; } }
   }
}
