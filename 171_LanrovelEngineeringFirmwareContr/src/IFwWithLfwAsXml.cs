using System.Collections.Generic;


// P0814 [0] => "TargetSystem"    
// 	P0814 [1] => "ModelName"  
// 	P0814 [2] => "VariantName"  
// 	P0814 [3] => "VersionCode"  
// 	P0814 [4] => "BuildNumber"  
// 	P0814 [5] => "BuildDate"  
// 	P0814 [6] => "ApplicationName"  
// 	P0814 [7] => "AuthorName"  
// 	P0814 [8] => "AuthorSurName"  
// 	P0814 [9] => "MinBoLoVersionCU"  
// 	P0814 [10] => "PackageName"  
// 	P0814 [11] => "PackageVersion"  
// 	P0814 [12] => "Comment"  
// 	P0814 [13] => "Content"  

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    /// <summary>
    /// Firmware whose content is described as XML elements keyed by an integer index.
    /// </summary>
    public interface IFwWithLfwAsXml
    {
        string BootLoaderTag { get; }
        /// <summary>
        /// Returns false when the element cannot be added.
        /// </summary>
        bool AddFirmwareElement(int index, string tag, string fileName);
        /// <summary>
        /// Indexes in ascending order, for iterating elements in sequence.
        /// </summary>
        IList<int> SortedIndexList { get; }
        string GetTag(int index);
        byte[] GetBinary(int index);
    }
}
