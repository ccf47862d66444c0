// The element repository's own contracts that no part declares, written from their callers in 665: the exception
// bases that Exceptions.cs and OtherExceptions.cs derive from, and the identification of an installed HTML5 control
// (the member that the built callers read; its other callers are out for now). They compile in the visual object's
// project (164), whose element model names them; the exception of a refused profile name, which reads 665's Strings,
// is in InvalidProfileNameException.cs, compiled in 665's project.
using System;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
   /// <summary>
   /// Base of the repository's exceptions: the reason or the text parameter that the derived exception's message is
   /// formatted with.
   /// </summary>
   [Serializable]
   public class VisualElementRepositoryException : Exception
   {
      /// <summary>The exception that caused this one, or null.</summary>
      protected Exception _reason;

      /// <summary>The text that the message names, or null.</summary>
      protected string _stParameter;
   }

   /// <summary>
   /// Base of the exceptions that tell of a visualization element or input that the profile does not hold.
   /// </summary>
   [Serializable]
   public abstract class VisualElementNotInstalledExceptionBase : Exception
   {
      /// <summary>The message, naming the missing element.</summary>
      protected abstract string ExceptionMessage { get; }

      /// <summary>The type of the element that is not installed.</summary>
      public abstract string ElementType { get; }

      public override string Message
      {
         get { return ExceptionMessage; }
      }
   }

   /// <summary>
   /// An installed HTML5 control: the folder its files are installed in.
   /// </summary>
   [ReleasedInterface]
   public interface IHtml5VisualElementIdentification
   {
      /// <summary>The folder the control's files are installed in.</summary>
      string ElementRootPath { get; }

      /// <summary>The company the control is installed under.</summary>
      string Company { get; }

      /// <summary>The control's version.</summary>
      string Version { get; }

      /// <summary>The control's further files (paths below its root folder), downloaded with it to the web visualization.</summary>
      System.Collections.Generic.IEnumerable<string> AdditionalFiles { get; }
   }

   /// <summary>
   /// A repository source: a folder that visualization elements, profiles and extensions are installed from.
   /// </summary>
   [ReleasedInterface]
   public interface IRepositorySource
   {
      /// <summary>What is installed in the source.</summary>
      IRepositoryContent Content { get; }

      /// <summary>The folder the source's elements, profiles and extensions are installed in.</summary>
      string RootFolder { get; set; }

      string Name { get; set; }

      /// <summary>Whether the source is the system's own, which the user cannot edit or remove.</summary>
      bool Internal { get; }
   }

   /// <summary>
   /// The elements and inputs installed in a repository for one profile.
   /// </summary>
   [ReleasedInterface]
   public interface IRepositoryContent
   {
      /// <summary>The elements installed in the content.</summary>
      IVisualElementIdentification[] Elements { get; }

      /// <summary>The inputs installed in the content.</summary>
      IVisualElementInputInformation[] Inputs { get; }
   }

   [ReleasedInterface]
   public interface IRepositoryContent2 : IRepositoryContent
   {
      /// <summary>The assembly converted from the content's elements, if the profile uses converted code.</summary>
      string ContentAssembly { get; }

      /// <summary>How the content's elements are drawn (665's content holds it; the visual editor's offline painting asks for it).</summary>
      RepositoryDrawingMode DrawingMode { get; }
   }

   /// <summary>
   /// A visualization profile with the repository content installed for it.
   /// </summary>
   [ReleasedInterface]
   public interface IRepositoryProfile
   {
      IVisualizationProfile Profile { get; }

      IRepositoryContent2 Content { get; }
   }

   /// <summary>
   /// An instance of an installed visualization element, as its identification hands it out.
   /// </summary>
   [ReleasedInterface]
   public interface IVisualElement
   {
   }

   /// <summary>
   /// The first check that an HTML5 control's description fails (Html5ControlDataModelChecker.Validate); the message
   /// says which.
   /// </summary>
   [Serializable]
   public class Html5ControlDataModelCheckerException : Exception
   {
      public Html5ControlDataModelCheckerException(string stMessage)
         : base(stMessage)
      {
      }
   }

   /// <summary>
   /// An HTML5 control's description that cannot be read (Html5ControlParser): the message says why, the inner
   /// exception is the reader's, where there is one.
   /// </summary>
   [Serializable]
   public class InvalidHtml5ControlDefinitionException : Exception
   {
      public InvalidHtml5ControlDefinitionException(string stMessage)
         : base(stMessage)
      {
      }

      public InvalidHtml5ControlDefinitionException(string stMessage, Exception inner)
         : base(stMessage, inner)
      {
      }
   }

   /// <summary>
   /// What the verification of an HTML5 control's signature found: the signer's certificate, the time stamp and the
   /// signed hash.
   /// </summary>
   [ReleasedInterface]
   public interface ISignatureInfo
   {
      X509Certificate2 Certificate { get; }

      X509Certificate2 TSACertificate { get; }

      bool IsTimeStamped { get; }

      DateTime SigningTime { get; }

      string SignatureHash { get; }
   }
}
