using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The IPackageDesignContext is the context that provides all necessary 
	/// methods to compile a package archive.
	/// </summary>
	[ReleasedInterface()]
	[Obsolete("The Package Designer is no longer part of the Package Manager, so this type is meaningless now.")]
	public interface IPackageDesignContext
	{
		/// <summary>
		/// Creates the factories.
		/// </summary>
		/// <returns></returns>
		List<IElementFactory> CreateFactories();
		

		/// <summary>
		/// Creates the new package.
		/// </summary>
		/// <returns></returns>
		IPackage3 CreateNewPackage();
		
		/// <summary>
		/// Checks the directory
		/// </summary>
		/// <param name="instance">The instance.</param>
		/// <param name="stFilename">The st filename.</param>
		/// <param name="option">The options.</param>
		/// <returns></returns>
		string CheckDirectory(object instance, string stFilename, PackageDesignerFileOptions option);
		
		/// <summary>
		/// Move the files of a source directory
		/// </summary>
		/// <param name="stSource">The source.</param>
		/// <param name="stTarget">The target.</param>
		void MoveFile(string stSource, string stTarget);
		
		/// <summary>
		/// Checks the contraints.
		/// </summary>
		/// <param name="bShowValidMessage">if set to <c>true</c> [b show valid message].</param>
		/// <param name="tree">The tree.</param>
		/// <returns></returns>
		bool CheckContraints(bool bShowValidMessage, TreeView tree);

	}

}
