/*
 * Provides two singleton message categories: one for user and group imports and one for permission
 * imports. A private constructor leaves each class's static Instance as its only object. Each
 * category returns a localized Text and no icon.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;


namespace _3S.ElreVia.UserManagementUI
{
    [TypeGuid("{3FD46B4A-359B-4770-AD61-D8526217A89D}")]
    public class ImportUsersAndGroupsMessageCategory : IMessageCategory
    {
        public static readonly ImportUsersAndGroupsMessageCategory Instance=new ImportUsersAndGroupsMessageCategory();

	    /// <summary>
	    /// Private, so code outside the class must use Instance and cannot create another category
	    /// object.
	    /// </summary>
	    private ImportUsersAndGroupsMessageCategory() { }

        #region IMessageCategory Members

        public string Text
        {
            get { return Strings.ImportUsersAndGroupsMessageCategory; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        #endregion
    }

    [TypeGuid("{484FA70E-B3B2-4FB3-B872-21235E366B44}")]
    public class ImportPermissionsMessageCategory : IMessageCategory
    {
        public static readonly ImportPermissionsMessageCategory Instance = new ImportPermissionsMessageCategory();

	    private ImportPermissionsMessageCategory() { }

        #region IMessageCategory Members

        public string Text
        {
            get { return Strings.ImportPermissionsMessageCategory; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        #endregion
    }
}
