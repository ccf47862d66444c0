using System;
using System.Collections.Generic;

namespace NordeVo.DocumentArchive.Model
{
 /// <summary>
 /// Defines all necessary properties for an archive of type LanrovelDocumentArchive. Allows
 /// reading and modifying all archive properties.
 /// </summary>
 public interface IArchiveProperties 
 {
     /// <summary>
     /// Gets and sets the version of the NordeVo format.
     /// </summary>
     Version Version { get; set; }

     /// <summary>
     /// Gets and sets the name of this archive instance.
     /// </summary>
     string Name { get; set; }

     /// <summary>
     /// Gets and sets the content type of the files contained in the archive.
     /// </summary>
     string ContentType { get; set; }

     /// <summary>
     /// Gets and sets the date and time when the archive was created.
     /// </summary>
     DateTime Created { get; set; }

     /// <summary>
     /// Gets and sets the user that created the archive.
     /// </summary>
     string CreatedBy { get; set; }

     /// <summary>
     /// Gets and sets the date and time the archive was last changed.
     /// </summary>
     DateTime Modified { get; set; }

     /// <summary>
     /// Gets and sets the user that modified the archive.
     /// </summary>
     string ModifiedBy { get; set; }

     /// <summary>
     /// Define a bag of properties.
     /// </summary>
     IDictionary<string, string> PropertyBag { get; }

     /// <summary>
     /// Defines a bag of properties used for signing.
     /// </summary>
     IDictionary<string, string> Signatures { get; }

     /// <summary>
     /// Gets or sets the key identifier used for signing verification.
     /// </summary>
     string SignatureKeyId { get; set; }
 }
}
