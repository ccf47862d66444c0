using System;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Platform;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Refactoring;


namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>Factory provider for find/replace/refactoring on device objects</para>
	/// </summary>
	/// <remarks>
	/// supersedes the simple IDeviceObjectFindReplace interface
	/// </remarks>
	[ReleasedInterface]
	public interface IDeviceObjectFindReplaceFactory2 : IDeviceObjectFindReplaceFactory
	{
		/// <summary>
		/// <para>Gets the position text for display purposes</para>
		/// </summary>
		/// <param name="nPosition">The position</param>
		/// <param name="mo">The object in question</param>
		/// <returns>A human readable position name</returns>
		string GetPositionText(long nPosition, IMetaObject mo);


		/// <summary>
		/// <para>Gets the long sub string containing the find position</para>
		/// </summary>
		/// <param name="nPosition">The position to start</param>
		/// <param name="nLength">The length in characters</param>
		/// <param name="bWord">Indicating if the match is a word match</param>
		/// <param name="mo">The object in question</param>
		/// <returns>A string containing the match</returns>
		string GetContentString(ref long nPosition, ref int nLength, bool bWord, IMetaObject mo);

		/// <summary>
		/// <para>Gets a array of searchable blocks of text</para>
		/// </summary>
		/// <param name="mo">The object in question</param>
		/// <returns>A array of blocks</returns>
		SearchableTextBlock[] GetSearchableTextBlocks(IMetaObject mo);

		/// <summary>
		/// <para>Replaces the specified location in object</para>
		/// </summary>
		/// <param name="nPosition">The position to start</param>
		/// <param name="nLength">The length in characters</param>
		/// <param name="stReplacement">The string to insert</param>
		/// <param name="mo">The object in question</param>
		void Replace(long nPosition, int nLength, string stReplacement, IMetaObject mo);


		/// <summary>
		/// <para>Is object and operation supported</para>
		/// </summary>
		/// <param name="operation">Operation type</param>
		/// <param name="mo">The object in question</param>
		/// <returns>True if operation is supported, false otherwise</returns>
		bool Supports(Type operation, IMetaObject mo);

		/// <summary>
		/// <para>perform refactoring command on meta object</para>
		/// </summary>
		/// <param name="refactoringEvent">Refactoring event of meta object</param>
		/// <param name="crossReferences">CrossReferences to be performed</param>
		/// <param name="mo">Meta object in question</param>
		/// <returns>true if changes were done</returns>
		bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, IMetaObject mo);


	}
}
