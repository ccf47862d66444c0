/*
 * Builds the comparison tree for one text list. GetTree reads the object through the object
 * manager and resolves it to an ITextListObject with the base class's GetTextListObject. It then
 * returns a sentinel root holding one category node. That category node has two children: an items
 * node with one TextListItemNode per row, which is given the row and its index, and a languages
 * node with one LanguageDiffNode per language. The base class calls GetTree once for the left side
 * and once for the right side.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
	internal class TextListDiffContentProvider : TextListBaseDiffContentProvider
	{
		/// <summary>
		/// Passes a null object provider, so GetTextListObject only returns a text list when the
		/// read object itself implements ITextListObject.
		/// </summary>
		internal TextListDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid,
											 int nRightProjectHandle, Guid rightObjectGuid)
			: base(nLeftProjectHandle, leftObjectGuid,
			nRightProjectHandle, rightObjectGuid, null)
		{
		}

		internal TextListDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid,
			int nRightProjectHandle, Guid rightObjectGuid, ITextListObjectProvider textListObjectProvider)
			: base(nLeftProjectHandle, leftObjectGuid,
			nRightProjectHandle, rightObjectGuid, textListObjectProvider)
		{
		}

		protected override IDiffGenericNode GetTree(int projectHandle, Guid objectGuid)
		{
			IObject obj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object;

			ITextListObject textListObject = GetTextListObject(obj);
			Debug.Assert(textListObject != null, "textListObject != null");

			SentinelDiffNode sentinelNode = new SentinelDiffNode(this);
			// The heading text is the meta object's name, and SentinelCategoryDiffNode also stores
			// this text as its initial value.
			SentinelCategoryDiffNode categoryNode
				= new SentinelCategoryDiffNode(this, ((IObject)textListObject).MetaObject.Name, Icons.TextListSmall);
			categoryNode.AddChild(TextListItemNodes(textListObject));
			categoryNode.AddChild(LanguageNodes(textListObject));
			sentinelNode.AddChild(categoryNode);

			return sentinelNode;
		}



		private TextListDiffNodeBase TextListItemNodes(ITextListObject textListObject)
		{
			TextListItemsDiffNode textListItemsNode = new TextListItemsDiffNode(this);

			// Items

			for (int i = 0; i < textListObject.Count; ++i)
			{
				ITextListRow item = textListObject.GetTextListRowAt(i);
				// Rows are visited in index order, so the items node's children follow the row
				// order of the text list as it was read.
				textListItemsNode.AddChild(new TextListItemNode(this, _modifications, textListObject, item, i));
			}

			return textListItemsNode;
		}
		private TextListDiffNodeBase LanguageNodes(ITextListObject textListObject)
		{
			LanguagesDiffNode languagesNode = new LanguagesDiffNode(this);

			foreach (string language in textListObject.Languages)
			{
				languagesNode.AddChild(new LanguageDiffNode(this,
					_modifications, language, false));
			}

			return languagesNode;
		}
	}
}
