namespace Lanrovel.Motion.Gui.Properties;

using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

/// <summary>
///   Ein stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
/// </summary>
// Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
// -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
// Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen dann ResGen
// mit der Option /str erneut aus, oder Sie erstellen das VS-Projekt neu.
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
internal class Resources
{
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;
    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Resources()
    {
    }
    /// <summary>
    /// Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
        get
        {
            if (ReferenceEquals(resourceMan, null))
            {
                var temp = new ResourceManager(EncryptedStringTable.GetString(22769), typeof(Resources).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }
    /// <summary>
    /// Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
    /// Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
        get
        {
            return resourceCulture;
        }
        set
        {
            resourceCulture = value;
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource01
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(22660), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap Add
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(22684), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource02
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(22652), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource03
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(22532), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource01
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(22536), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource02
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(22550), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource03
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(23012), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource04
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(23023), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource05
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(23026), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource06
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(22984), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource07
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(22877), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource04
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(22831), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource05
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(22803), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Byte[].
    /// </summary>
    internal static byte[] BinaryResource01
    {
        get
        {
            return (byte[])ResourceManager.GetObject(EncryptedStringTable.GetString(23748), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Byte[].
    /// </summary>
    internal static byte[] BinaryResource02
    {
        get
        {
            return (byte[])ResourceManager.GetObject(EncryptedStringTable.GetString(23760), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Byte[].
    /// </summary>
    internal static byte[] BinaryResource03
    {
        get
        {
            return (byte[])ResourceManager.GetObject(EncryptedStringTable.GetString(23714), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Byte[].
    /// </summary>
    internal static byte[] BinaryResource04
    {
        get
        {
            return (byte[])ResourceManager.GetObject(EncryptedStringTable.GetString(23740), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Byte[].
    /// </summary>
    internal static byte[] BinaryResource05
    {
        get
        {
            return (byte[])ResourceManager.GetObject(EncryptedStringTable.GetString(21195), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource08
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(21168), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource09
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(21143), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource06
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(21057), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource10
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(18925), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource11
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(18832), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource07
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(18815), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource08
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(19073), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource09
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(19047), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource12
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(19035), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource10
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(18995), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource11
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(18958), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource12
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(18955), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource13
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(18972), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource13
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(19402), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource14
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(19320), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource14
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(19238), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource15
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(19263), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource15
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(19225), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource16
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(19692), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource16
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(19730), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource17
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(20211), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource17
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(20162), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource18
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(20177), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource19
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(20148), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource18
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(20099), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource19
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(20118), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource20
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(20121), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource21
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(16807), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource20
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(16777), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource22
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(16792), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource23
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(16737), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource24
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(16758), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource21
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(16729), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource22
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(16673), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource23
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(16680), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource24
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(16697), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource25
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(16653), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource25
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(16650), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource26
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(16669), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource26
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(17895), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource27
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(17908), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource27
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(17917), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap ImageResource28
    {
        get
        {
            return (Bitmap)ResourceManager.GetObject(EncryptedStringTable.GetString(17858), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource28
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(17869), resourceCulture);
        }
    }
    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge.
    /// </summary>
    internal static string TextResource29
    {
        get
        {
            return ResourceManager.GetString(EncryptedStringTable.GetString(17884), resourceCulture);
        }
    }
    /// <summary>
    ///   The format of the segment's position label, with the unit as its argument (named by
    ///   the segment property; not among the hidden names above).
    /// </summary>
    internal static string PositionIdentifier
    {
        get
        {
            return ResourceManager.GetString("PositionIdentifier", resourceCulture);
        }
    }
    /// <summary>
    ///   The text a table cell shows for a value that does not apply (named by the table).
    /// </summary>
    internal static string NotApplicable
    {
        get
        {
            return ResourceManager.GetString("NotApplicable", resourceCulture);
        }
    }
}
