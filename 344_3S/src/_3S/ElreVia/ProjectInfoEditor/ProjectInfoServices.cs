/*
 * Reads and writes project information as keyed values on an IProjectInfoObject, using the string
 * keys in WellknownProperties and two small generic helpers. Reading yields the type's default
 * when a key is missing or holds another type, and writing null removes the key, so "absent" and
 * "cleared" mean the same thing. Beside plain properties, the class creates version and
 * library-category objects, formats category names, and runs the category selection dialog. It
 * also finds the project-information object inside a project and keeps dongle and OEM licensing
 * mutually exclusive: activating one clears the other's keys.
 */
using PELTELOR.ElreVia.ProjectInfoEditor;

namespace _3S.ElreVia.ProjectInfoEditor
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.ProjectInfoObject;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.LibManObject;

    [TypeGuid("{DB43064F-B11D-4294-B32A-900B2C21A333}")]
    public class ProjectInfoServices : IProjectInfoServices3
    {
        /// <summary>
        /// Asks the environment for a new version object and fills it by parsing the given text;
        /// the caller gets back that same object.
        /// </summary>
        public IVersion CreateVersion(string version)
        {
            var ver = APEnvironment.CreateVersionImpl();
            Debug.Assert(ver != null);
            ver.FromString(version);

            return ver;
        }

        /// <summary>
        /// Same as the string overload, but the new version object is filled from a System.Version
        /// instead of parsed text.
        /// </summary>
        public IVersion CreateVersion(System.Version version)
        {
            var ver = APEnvironment.CreateVersionImpl();
            Debug.Assert(ver != null);
            ver.FromVersion(version);

            return ver;
        }

        /// <summary>
        /// The array's runtime type is LibraryCategory[] even though it is returned as the
        /// interface type. Its slots start as null, and by array covariance storing any other
        /// ILibraryCategory implementation throws ArrayTypeMismatchException.
        /// LibraryCategoriesDialog relies on this runtime type for its cast.
        /// </summary>
        public ILibraryCategory[] CreateLibraryCategoryArray(int size)
        {
            return new LibraryCategory[size];
        }

        /// <summary>
        /// The localized names are passed through unchanged; the IDictionary overload below
        /// converts its input to a Hashtable to reach this same constructor.
        /// </summary>
        public ILibraryCategory CreateLibraryCategory(Guid id, Guid parentCategoryId, string stDefaultName, Hashtable localizedNames, System.Version version)
        {
            return new LibraryCategory(id, parentCategoryId, stDefaultName, localizedNames, version);
        }

        /// <summary>
        /// Wraps the single id in a one-element array, so the result is one display name with no ";
        /// " separator.
        /// </summary>
        public string CategoryDisplayName(ILibraryCategory[] categoryDescriptions, Guid category)
        {
            return this.CategoryDisplayList(categoryDescriptions, new[] { category });
        }

        /// <summary>
        /// Empty string when either array is null. Otherwise every description must be a non-null
        /// LibraryCategory, because the foreach casts each element and reads its Id. Each selected
        /// id is resolved through LibraryCategoryUtil against that lookup, and the names are joined
        /// in selection order: two selected ids give "NameA; NameB", and an empty selection gives
        /// "".
        /// </summary>
        public string CategoryDisplayList(ILibraryCategory[] categoryDescriptions, Guid[] selectedCategories)
        {
            if (categoryDescriptions == null || selectedCategories == null)
            {
                return string.Empty;
            }

            Dictionary<Guid, LibraryCategory> categoriesById = new Dictionary<Guid, LibraryCategory>();
            foreach (LibraryCategory category in categoryDescriptions)
            {
                // The indexer, unlike Add, tolerates repeated ids; the last description with a
                // given id wins.
                categoriesById[category.Id] = category;
            }

            string[] displayNames = new string[selectedCategories.Length];
            for (int i = 0; i < displayNames.Length; i++)
            {
                displayNames[i] = LibraryCategoryUtil.GetDisplayName(selectedCategories[i], categoriesById);
            }

            return string.Join("; ", displayNames);
        }

        /// <summary>
        /// Returns false and leaves both ref arguments untouched when the dialog is not confirmed
        /// with OK. On OK, both are replaced by the dialog's full category list and its selection.
        /// </summary>
        public bool LibraryCategoriesDialog(IWin32Window dlgowner, ref ILibraryCategory[] categoryDescriptions, ref Guid[] selectedCategories)
        {
            LibraryCategoriesDialog dialog = new LibraryCategoriesDialog();
            // The cast succeeds only when the runtime array type is LibraryCategory[], as produced
            // by CreateLibraryCategoryArray; otherwise it throws InvalidCastException. A null
            // array passes the cast and is rejected just below.
            LibraryCategory[] ar = (LibraryCategory[])categoryDescriptions;
            if (ar == null)
            {
                throw new ArgumentException("Array of ProjectInfoEditor.LibraryCategory[] expected in ProjectInfoServices.LibraryCategoriesDialog ", "categoryDescriptions");
            }
            dialog.Initialize(ar, selectedCategories);
            if (dialog.ShowDialog(dlgowner) != DialogResult.OK)
            {
                return false;
            }

            categoryDescriptions = dialog.AllCategories;
            selectedCategories = dialog.SelectedCategories;
            return true;
        }

        /// <summary>
        /// Returns the stored value only when the key exists and its value is a T. Otherwise it
        /// returns default(T): null for strings, arrays and nullables, false for bool, 0 for int.
        /// For example, GetValue&lt;int&gt; on a missing FIRMCODE yields 0.
        /// </summary>
        static T GetValue<T>(IProjectInfoObject pio, string key)
        {
            if (pio == null)
            {
                throw new ArgumentNullException("pio");
            }
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (pio.ContainsValue(key) && (pio.GetValue(key) is T))
            {
                return (T)pio.GetValue(key);
            }
            return default(T);
        }

        /// <summary>
        /// Boxing a T? that has a value stores a boxed T, so a later GetValue&lt;T&gt; or
        /// GetValue&lt;T?&gt; matches it. A null value removes the key rather than storing null.
        /// </summary>
        static void SetValue<T>(IProjectInfoObject pio, string key, T? value) where T : struct
        {
            if (pio == null)
            {
                throw new ArgumentNullException("pio");
            }
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (value.HasValue)
            {
                pio.PutValue(key, value);
            }
            else
            {
                pio.RemoveValue(key);
            }
        }

        /// <summary>
        /// Reference-type counterpart: a null value removes the key, so a later GetValue reads
        /// default(T), which is null.
        /// </summary>
        static void SetValue<T>(IProjectInfoObject pio, string key, T value) where T : class
        {
            if (pio == null)
            {
                throw new ArgumentNullException("pio");
            }
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (value != null)
            {
                pio.PutValue(key, value);
            }
            else
            {
                pio.RemoveValue(key);
            }
        }

        /// <summary>
        /// Enumerates every object of the project, fetches its meta stub, and keeps those whose
        /// ObjectType implements IProjectInfoObject. The query is lazy, so Any and First each rerun
        /// it up to the first match. Which match is "first" follows the order returned by
        /// GetAllObjects; null when none qualifies.
        /// </summary>
        public Guid? GetProjectInfoObjectGuid(int projectHandle)
        {
            var piostubs = APEnvironment.ObjectMgr.GetAllObjects(projectHandle).Select(
                (objectGuid) => APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid)).Where(
                (mos) => typeof(IProjectInfoObject).IsAssignableFrom(mos.ObjectType)).Select(
                (mos) => mos.ObjectGuid);

            if (piostubs.Any())
            {
                return piostubs.First();
            }

            return null;
        }

        /// <summary>
        /// Null when no title is stored or the stored value is not a string; the other string
        /// getters below behave the same way.
        /// </summary>
        public String GetTitle(IProjectInfoObject pio)
        {
            return GetValue<string>(pio, WellknownProperties.TITLE);
        }

        public void SetTitle(IProjectInfoObject pio, String title)
        {
            SetValue<string>(pio, WellknownProperties.TITLE, title);
        }

        /// <summary>
        /// Null when no version is stored or the stored value does not implement IVersion.
        /// </summary>
        public IVersion GetVersion(IProjectInfoObject pio)
        {
            return GetValue<IVersion>(pio, WellknownProperties.VERSION);
        }

        public void SetVersion(IProjectInfoObject pio, IVersion version)
        {
            SetValue<IVersion>(pio, WellknownProperties.VERSION, version);
        }

        public String GetAuthor(IProjectInfoObject pio)
        {
            return GetValue<string>(pio, WellknownProperties.AUTHOR);
        }

        public void SetAuthor(IProjectInfoObject pio, String author)
        {
            SetValue<string>(pio, WellknownProperties.AUTHOR, author);
        }

        public String GetCompany(IProjectInfoObject pio)
        {
            return GetValue<string>(pio, WellknownProperties.COMPANY);
        }

        public void SetCompany(IProjectInfoObject pio, String company)
        {
            SetValue<string>(pio, WellknownProperties.COMPANY, company);
        }

        public String GetDescription(IProjectInfoObject pio)
        {
            return GetValue<string>(pio, WellknownProperties.DESCRIPTION);
        }

        public void SetDescription(IProjectInfoObject pio, String description)
        {
            SetValue<string>(pio, WellknownProperties.DESCRIPTION, description);
        }

        public String GetDefaultNamespace(IProjectInfoObject pio)
        {
            return GetValue<string>(pio, WellknownProperties.DEFAULTNAMESPACE);
        }

        public void SetDefaultNamespace(IProjectInfoObject pio, string defaultNamespace)
        {
            SetValue<string>(pio, WellknownProperties.DEFAULTNAMESPACE, defaultNamespace);
        }

        /// <summary>
        /// Both outputs are null when the keys are missing. SetLibraryCategories stores them as
        /// LibraryCategory[] and Guid[], which is what these typed reads expect.
        /// </summary>
        public void GetLibraryCategories(IProjectInfoObject pio, out IEnumerable<ILibraryCategory> categories, out IEnumerable<Guid> selectedCategoryIds)
        {
            categories = GetValue<LibraryCategory[]>(pio, WellknownProperties.LIBRARYCATEGORIES);
            selectedCategoryIds = GetValue<Guid[]>(pio, WellknownProperties.LIBRARYCATEGORYIDS);
        }

        /// <summary>
        /// The file's selected category ids are parsed as well but discarded; only the category
        /// descriptions are returned.
        /// </summary>
        public IEnumerable<ILibraryCategory> ParseLibraryCategories(string file)
        {
            Guid[] selectedCategoryIds;
            return LibraryCategoryUtil.ParseLibraryCategoriesFile(file, out selectedCategoryIds);
        }

        /// <summary>
        /// Copies the culture-to-name pairs into a Hashtable keyed by CultureInfo, so both
        /// CreateLibraryCategory overloads build the same kind of object. A null dictionary stays
        /// null.
        /// </summary>
        public ILibraryCategory CreateLibraryCategory(Guid id, Guid parentCategoryId, string defaultName, IDictionary<CultureInfo, string> localizedNames, Version version)
        {
            Hashtable hsLocalizedNames = null;
            if (localizedNames != null)
            {
                hsLocalizedNames = new Hashtable();
                foreach (var localizedName in localizedNames)
                {
                    hsLocalizedNames[localizedName.Key] = localizedName.Value;
                }
            }

            return new LibraryCategory(id, parentCategoryId, defaultName, hsLocalizedNames, version);
        }

        /// <summary>
        /// The two values are written as a pair: if either argument is null, both keys are removed.
        /// OfType drops null entries and any implementation other than LibraryCategory, so three
        /// categories, one of them a foreign implementation, are stored as an array of two.
        /// </summary>
        public void SetLibraryCategories(IProjectInfoObject pio, IEnumerable<ILibraryCategory> categories, IEnumerable<Guid> selectedCategoryIds)
        {
            if (categories != null && selectedCategoryIds != null)
            {
                SetValue<LibraryCategory[]>(pio, WellknownProperties.LIBRARYCATEGORIES, 
                    categories.OfType<LibraryCategory>().ToArray());
                SetValue<Guid[]>(pio, WellknownProperties.LIBRARYCATEGORYIDS, selectedCategoryIds.ToArray());
            }
            else
            {
                SetValue<LibraryCategory[]>(pio, WellknownProperties.LIBRARYCATEGORIES, null);
                SetValue<Guid[]>(pio, WellknownProperties.LIBRARYCATEGORYIDS, null);
            }
        }

        /// <summary>
        /// SetReleased stores a boxed bool, which passes the "is bool?" test, so this yields true,
        /// false, or null when nothing is stored.
        /// </summary>
        public bool? GetReleased(IProjectInfoObject pio)
        {
            return GetValue<bool?>(pio, WellknownProperties.RELEASED);
        }

        public void SetReleased(IProjectInfoObject pio, bool? released)
        {
            // A null argument removes the key, so the getter reports null again rather than false.
            SetValue<bool>(pio, WellknownProperties.RELEASED, released);
        }

        /// <summary>
        /// When the flag is missing or false, all outputs are null and the result is false. When it
        /// is set, the codes are read back as int and cast to uint; in the default unchecked
        /// context this restores values above int.MaxValue, for example stored -1294967296 becomes
        /// 3000000000. A missing code key yields 0, not null.
        /// </summary>
        public bool GetActivateDongleLicensing(IProjectInfoObject pio, out uint? firmCode, out uint? productCode, out string activationUrl, out string activationMail)
        {
            var activateDongle = GetValue<bool>(pio, WellknownProperties.ACTIVATEDONGLELICENSING);
            if (activateDongle)
            {
                firmCode = (uint)GetValue<int>(pio, WellknownProperties.FIRMCODE);
                productCode = (uint)GetValue<int>(pio, WellknownProperties.PRODUCTCODE);
                activationUrl = GetValue<string>(pio, WellknownProperties.ACTIVATIONURL);
                activationMail = GetValue<string>(pio, WellknownProperties.ACTIVATIONMAIL);
            }
            else
            {
                firmCode = null;
                productCode = null;
                activationUrl = null;
                activationMail = null;
            }
            return activateDongle;
        }

        /// <summary>
        /// Codes are stored as int by the same unchecked reinterpretation the getter reverses: firm
        /// code 3000000000 is stored as -1294967296.
        /// </summary>
        public void ActivateDongleLicensing(IProjectInfoObject pio, uint firmCode, uint productCode, string activationUrl, string activationMail)
        {
            SetValue<bool>(pio, WellknownProperties.ACTIVATEDONGLELICENSING, true);
            SetValue<int>(pio, WellknownProperties.FIRMCODE, (int)firmCode);
            SetValue<int>(pio, WellknownProperties.PRODUCTCODE, (int)productCode);
            SetValue<string>(pio, WellknownProperties.ACTIVATIONURL, activationUrl);
            SetValue<string>(pio, WellknownProperties.ACTIVATIONMAIL, activationMail);

            // Activating dongle licensing must deactivate OEM licensing.
            DeactivateOEMLicensing(pio);
        }

        /// <summary>
        /// Removes the flag and all four detail keys; GetActivateDongleLicensing then reads the
        /// flag as false. The OEM flag is not touched.
        /// </summary>
        public void DeactivateDongleLicensing(IProjectInfoObject pio)
        {
            SetValue<bool>(pio, WellknownProperties.ACTIVATEDONGLELICENSING, null);
            SetValue<int>(pio, WellknownProperties.FIRMCODE, null);
            SetValue<int>(pio, WellknownProperties.PRODUCTCODE, null);
            SetValue<string>(pio, WellknownProperties.ACTIVATIONURL, null);
            SetValue<string>(pio, WellknownProperties.ACTIVATIONMAIL, null);
        }

        /// <summary>
        /// True as soon as the environment offers at least one OEM library license provider.
        /// </summary>
        public bool IsOEMLicensingAvailable
        {
            get { return APEnvironment.OEMLibraryLicenseProviders.Any(); }
        }

        /// <summary>
        /// False when the flag was never set or was removed by DeactivateOEMLicensing.
        /// </summary>
        public bool GetActivateOEMLicensing(IProjectInfoObject pio)
        {
            return GetValue<bool>(pio, WellknownProperties.ACTIVATEOEMLICENSING);
        }

        /// <summary>
        /// The OEM flag is set first and the dongle keys are removed afterwards. Because each
        /// Activate method calls only the other mode's Deactivate method, the two never call each
        /// other in a loop.
        /// </summary>
        public void ActivateOEMLicensing(IProjectInfoObject pio)
        {
            SetValue<bool>(pio, WellknownProperties.ACTIVATEOEMLICENSING, true);

            // Activating OEM licensing must deactivate dongle licensing.
            DeactivateDongleLicensing(pio);
        }

        public void DeactivateOEMLicensing(IProjectInfoObject pio)
        {
            SetValue<bool>(pio, WellknownProperties.ACTIVATEOEMLICENSING, null);
        }

        /// <summary>
        /// When the flag is missing, the output is null even if a key file path is still stored.
        /// </summary>
        public bool GetActivateSigning(IProjectInfoObject pio, out string privateKeyFile)
        {
            var activateSigning = GetValue<bool>(pio, WellknownProperties.ACTIVATESIGNING);
            if (activateSigning)
            {
                privateKeyFile = GetValue<string>(pio, WellknownProperties.PRIVATEKEYFILE);
            }
            else
            {
                privateKeyFile = null;
            }
            return activateSigning;
        }

        /// <summary>
        /// A null path removes the path key but still sets the flag, so the getter then returns
        /// true with a null path.
        /// </summary>
        public void ActivateSigning(IProjectInfoObject pio, string privateKeyFile)
        {
            SetValue<bool>(pio, WellknownProperties.ACTIVATESIGNING, true);
            SetValue<string>(pio, WellknownProperties.PRIVATEKEYFILE, privateKeyFile);
        }

        /// <summary>
        /// Removes both keys, so the getter returns false and a null path.
        /// </summary>
        public void DeactivateSigning(IProjectInfoObject pio)
        {
            SetValue<bool>(pio, WellknownProperties.ACTIVATESIGNING, null);
            SetValue<string>(pio, WellknownProperties.PRIVATEKEYFILE, null);
        }

        /// <summary>
        /// Alternative firm codes are stored as one comma-joined string: { 10, 20 } becomes
        /// "10,20", and an empty sequence becomes "", which is stored because it is not null.
        /// string.Join throws ArgumentNullException for a null sequence.
        /// </summary>
        public void ActivateDongleLicensing(IProjectInfoObject pio, uint firmCode, IEnumerable<uint> alternativeFirmCodes, uint productCode, string activationUrl, string activationMail)
        {
            SetValue<bool>(pio, WellknownProperties.ACTIVATEDONGLELICENSING, true);
            SetValue<int>(pio, WellknownProperties.FIRMCODE, (int)firmCode);
            SetValue<int>(pio, WellknownProperties.PRODUCTCODE, (int)productCode);
            SetValue<string>(pio, WellknownProperties.ACTIVATIONURL, activationUrl);
            SetValue<string>(pio, WellknownProperties.ACTIVATIONMAIL, activationMail);
            SetValue(pio, WellknownProperties.ALTERNATIVEFIRMCODES, string.Join(",", alternativeFirmCodes));
            
            // Activating dongle licensing must deactivate OEM licensing.
            DeactivateOEMLicensing(pio);
        }

        /// <summary>
        /// alternativeFirmCodes is empty by default and stays empty when licensing is off or the
        /// stored string is missing or empty. Each comma-separated part is parsed on its own and
        /// unparsable parts are skipped, so "10,x,20" yields 10 and 20. The other outputs follow
        /// the five-parameter overload.
        /// </summary>
        public bool GetActivateDongleLicensing(IProjectInfoObject pio, out uint? firmCode, out IEnumerable<uint> alternativeFirmCodes, out uint? productCode, out string activationUrl, out string activationMail)
        {
            var activateDongle = GetValue<bool>(pio, WellknownProperties.ACTIVATEDONGLELICENSING);
            alternativeFirmCodes = Enumerable.Empty<uint>();
            if (activateDongle)
            {
                firmCode = (uint)GetValue<int>(pio, WellknownProperties.FIRMCODE);
                productCode = (uint)GetValue<int>(pio, WellknownProperties.PRODUCTCODE);
                activationUrl = GetValue<string>(pio, WellknownProperties.ACTIVATIONURL);
                activationMail = GetValue<string>(pio, WellknownProperties.ACTIVATIONMAIL);

                string all = GetValue<string>(pio, WellknownProperties.ALTERNATIVEFIRMCODES);
                if (!string.IsNullOrEmpty(all))
                {
                    var list = new List<uint>();
                    foreach (var part in all.Split(','))
                    {
                        uint firm;
                        if (uint.TryParse(part, out firm))
                        {
                            list.Add(firm);
                        }
                    }

                    alternativeFirmCodes = list;
                }
            }
            else
            {
                firmCode = null;
                productCode = null;
                activationUrl = null;
                activationMail = null;
            }
            return activateDongle;
        }
    }


    /// <summary>
    /// Key names under which the values live in the project-information object; renaming a string
    /// changes the key, so values stored under the old name are no longer found by these getters.
    /// </summary>
    static class WellknownProperties
    {
        public static readonly string TITLE = "Title";
        public static readonly string VERSION = "Version";
        public static readonly string AUTHOR = "Author";
        public static readonly string COMPANY = "Company";
        public static readonly string DESCRIPTION = "Description";
        public static readonly string DEFAULTNAMESPACE = "DefaultNamespace";
        public static readonly string PLACEHOLDER = "Placeholder";
        public static readonly string LIBRARYCATEGORIES = "LibraryCategories";
        public static readonly string LIBRARYCATEGORYIDS = "LibraryCategoryIds";
        public static readonly string RELEASED = "Released";
        public static readonly string ACTIVATEDONGLELICENSING = "ActivateDongleLicensing";
        public static readonly string ACTIVATEOEMLICENSING = "ActivateOEMLicensing";
        public static readonly string FIRMCODE = "FirmCode";
        public static readonly string PRODUCTCODE = "ProductCode";
        public static readonly string ACTIVATIONURL = "ActivationUrl";
        public static readonly string ACTIVATIONMAIL = "ActivationMail";
        public static readonly string ACTIVATESIGNING = "ActivateSigning";
        public static readonly string PRIVATEKEYFILE = "PrivateKeyFile";
        public static readonly string ALTERNATIVEFIRMCODES = "AlternativeFirmCodes";
    }

}
