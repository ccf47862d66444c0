/*
 * Defines the repository exception types, whose messages come from localized resource strings
 * keyed by each exception's runtime class name. The base class formats that text with the inner
 * reason's message when one is set, else with the string parameter when one is set, else returns
 * the text unchanged. Most subclasses only choose which base constructor to call.
 * ExtensionElementInProfileException formats four values instead of one.
 */
using System;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Each constructor sets either a reason or a parameter, never both, so exactly one form of
	/// Message applies.
	/// </summary>
	public abstract class VisualElementRepositoryExceptionBase : VisualElementRepositoryException
	{
		public VisualElementRepositoryExceptionBase(Exception reason)
		{
			_reason = reason;
		}
		public VisualElementRepositoryExceptionBase(string stParameter)
		{
			_stParameter = stParameter;
		}
		/// <summary>
		/// This chains with a null parameter, so Message returns the resource text without
		/// formatting.
		/// </summary>
		public VisualElementRepositoryExceptionBase() : this((string)null) {}
		/// <summary>
		/// The key is the runtime type name, so renaming a subclass changes which resource string
		/// it reads. For example, VisualElementRepositoryInvalidNameException("x") fills {0} in
		/// that class's string with "x".
		/// </summary>
		public override string Message
		{
			get
			{
				string text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), this.GetType().Name);
				if (_reason != null)
					return string.Format(text, _reason.Message);
				else if (_stParameter != null)
					return string.Format(text, _stParameter);
				else
					return text;
			}
		}
	}
	/// <summary>
	/// Subclasses with only a parameterless constructor show their resource text as it stands.
	/// </summary>
	public class VisualElementRepositoryNameCollisionException : VisualElementRepositoryExceptionBase
	{
		public VisualElementRepositoryNameCollisionException(){}
	}
	public class VisualElementCannotDeleteSystemRepositoryException : VisualElementRepositoryExceptionBase
	{
		public VisualElementCannotDeleteSystemRepositoryException(){}
	}
	public class VisualElementNoEditInternalRepository : VisualElementRepositoryExceptionBase
	{
		public VisualElementNoEditInternalRepository(){}
	}
	public class VisualElementRepositoryElementNotFoundException : VisualElementRepositoryExceptionBase
	{
		public VisualElementRepositoryElementNotFoundException(){}
	}
	public class VisualElementRepositoryNoVisuElementException : VisualElementRepositoryExceptionBase
	{
		public VisualElementRepositoryNoVisuElementException() {}
	}
	/// <summary>
	/// The duplicated type name fills {0} in the message.
	/// </summary>
	public class VisualElementRepositoryNoTwoSameElementTypesException : VisualElementRepositoryExceptionBase
	{
		public VisualElementRepositoryNoTwoSameElementTypesException(string stType)
			: base(stType) { }
	}
	public class VisualElementRepositoryInvalidNameException : VisualElementRepositoryExceptionBase
	{
		public VisualElementRepositoryInvalidNameException(string stParameter)
			: base(stParameter){}
	}
	public class VisualElementRepositoryInvalidLocationException : VisualElementRepositoryExceptionBase
	{
		public VisualElementRepositoryInvalidLocationException(string stParameter)
			: base(stParameter){}
	}
	public class VisualElementRepositoryReadingException : VisualElementRepositoryExceptionBase
	{
		public VisualElementRepositoryReadingException(string stParameter)
			: base(stParameter){}
		/// <summary>
		/// This overload wraps a cause whose Message fills {0}, instead of a plain text parameter.
		/// </summary>
		public VisualElementRepositoryReadingException(Exception ex)
			: base(ex){}
	}
	public class VisualElementRepositoryNotFoundException : VisualElementRepositoryExceptionBase
	{
		public VisualElementRepositoryNotFoundException(string stParameter)
			: base(stParameter){}
	}
	public class LibraryNotInstalledException : VisualElementRepositoryExceptionBase
	{
		public LibraryNotInstalledException(string stLibName)
			: base(stLibName) { }
	}
	public class LibrariesNotInstalledException : VisualElementRepositoryExceptionBase
	{
		public LibrariesNotInstalledException(string stLibName)
			: base(stLibName) { }
	}
	/// <summary>
	/// An HTML5 control whose definition the checker rejects; the message is the checker's.
	/// </summary>
	public class Html5ElementRepositoryException : VisualElementRepositoryExceptionBase
	{
		public Html5ElementRepositoryException(string stParameter)
			: base(stParameter) { }
	}
	/// <summary>
	/// An extension brings an element that the profile already holds.
	/// </summary>
	public class ExtensionElementInProfileException : VisualElementRepositoryExceptionBase
	{
		private readonly string[] _stParameters;

		/// <summary>
		/// The element name also goes to the base, but the overridden Message below formats all
		/// four values.
		/// </summary>
		public ExtensionElementInProfileException(string stProfile, string stElementName, string stExtension, IRepositorySource src)
			: base(stElementName)
		{
			// The values map to {0} profile, {1} element, {2} extension and {3} source name, which
			// is empty when no source is given.
			_stParameters = new string[] { stProfile, stElementName, stExtension, src != null ? src.Name : string.Empty };
		}

		public override string Message
		{
			// The string array binds as the params object array through array covariance, so each
			// element fills its own placeholder.
			get { return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), GetType().Name), _stParameters); }
		}
	}
}
