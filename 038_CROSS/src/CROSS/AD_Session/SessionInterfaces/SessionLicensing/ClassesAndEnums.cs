using System.Collections.Generic;

namespace sessioninterfaces
{
    /// <summary>
    /// Controller is untyped, so implementers and callers must agree on its concrete type.
    /// </summary>
    public interface IControlable
    {
        object Controller
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Lets callers supply how a list of licensed items is counted.
    /// </summary>
    public delegate int LicensedItemsCounter(List<LicensedItem> items);

    /// <summary>
    /// License kinds
    /// </summary>
    public enum LicenseType
    {
        /// <summary>
        /// UnLicensed is 0, so an unset value reads as UnLicensed/None. Several names share a value
        /// (Cancelled/Canceled, OldLicense/OldGeneration, LIC_TYPE_FULL/Commercial and more), so a
        /// switch cannot list both names of a pair.
        /// </summary>
        Free = 1,
        Commercial = 2,
        Enterprise = 3,
        UnLicensed = 0,
        OldGeneration = 99,
        Canceled = 100,
        Cancelled = Canceled,
        None = UnLicensed,
        NotExist = 4,
        Valid = 5,
        NotValid = 6,
        OldLicense = OldGeneration,
        Expired = 7,
        LIC_TYPE_FULL = Commercial,
        LIC_TYPE_FREE = Free,
        LIC_TYPE_EXPIRED = Expired,
        LIC_TYPE_EVAL_EXPIRED = 8
    }

    /// <summary>
    /// Directory opening modes
    /// </summary>
    public enum DirectoryMode
    {
        /// <summary>
        /// Open is 0, so an unset DirectoryMode opens without creating.
        /// </summary>
        Open = 0,
        OpenOrCreate = 1
    }

    /// <summary>
    /// Determines the type of naming schenario of how the file will be splitted into particular files.
    /// </summary>
    public enum NameFormat
    {
        /// <summary>
        /// Indicates that file(s) will be splitted using "[file name]PartN[extension]" naming shceme.
        /// </summary>
        TitleCase = 0,

        /// <summary>
        /// Indicates that files will be splitted using "[file name]PartN.[extension]" naming scheme.
        /// </summary>
        Regular = 1,

        /// <summary>
        /// Indicates that a name is shown plain, without menu accelerators, inside a text.
        /// </summary>
        Plain = 2,

        /// <summary>
        /// Indicates that a name is shown as it is.
        /// </summary>
        Full = 3
    }

    /// <summary>
    /// Encyrption algorithm types
    /// </summary>
    public enum EllaVanEncryptionAlgorithmTypes
    {
        /// <summary>
        /// byte 64 encoding/decoding encyrptor
        /// </summary>
        Base64 = 1,
        /// <summary>
        /// Encryptor based on .NET framework RijndaelManaged 
        /// </summary>
        Rijndael = 2,
        /// <summary>
        /// Encryptor based on .NET framework TripleDES
        /// </summary>
        TripleDES = 3,
        /// <summary>
        /// Encryptor based on .NET framework AES (FIPS compliant)
        /// </summary>
        AES_FIPS = 4,
    }

    /// <summary>
    /// Determines what to do with destination file if file already exists.
    /// <remarks>
    /// to use this enum you need create a method (for example) with the following signature:
    /// private EllaVanFileExistsOptions ConfirmOverwrite(System.IO.FileInfo fileInfo)
    /// </remarks>
    /// </summary>
    public enum EllaVanFileExistsOptions
    {
        /// <summary>
        /// Indicates that destination file if exists will be overwritten.
        /// </summary>
        Overwrite = 0,
        /// <summary>
        /// Indicates that destination file if exists will not be overwritten.
        /// </summary>
        DoNotOverwrite = 1,
        /// <summary>
        /// Indicates that the source file content will be placed in head of the destination file content.
        /// </summary>
        Merge = 2
    }

    /// <summary>
    /// Installation folders enumeration
    /// </summary>
    public enum EllaVanFolders
    {
        /// <summary>
        /// OmitLists is 0, so an unset value selects it.
        /// </summary>
        OmitLists = 0,
        Rules = 1,
        Data = 2,
        Provider = 3,
        Alerts_Repository = 4
    }
}
