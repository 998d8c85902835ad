using System;
using System.Xml.Serialization;

namespace sessioninterfaces.ComputerCollectionTypes
{
    /// <summary>
    /// Token for the object that can be found on site
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(ADSiteSource)),
    XmlInclude(typeof(ADDomainSource)),
    XmlInclude(typeof(IPRangeSource)),
    XmlInclude(typeof(WindowsFileServerSource)),
    XmlInclude(typeof(FilePathSource)),
    XmlInclude(typeof(WindowsFileShareSource)),
    XmlInclude(typeof(SQLInstanceSource)),
    XmlInclude(typeof(ComputerNameSource)),
    XmlInclude(typeof(ADContainerSource)),
    XmlInclude(typeof(CelerraFileServerSource)),
    XmlInclude(typeof(OUSource)),
    XmlInclude(typeof(NetAppFileServerSource))]
    public abstract class SharedObjectSource : ICloneable
    {
        /// <summary>
        /// Name of object source for example SourceType=ADSite
        /// </summary>
        public abstract string SourceTypeName { get; }

        /// <summary>
        /// Derived types must also appear in the XmlInclude list for XmlSerializer to handle them.
        /// </summary>
        public abstract object Clone();

        public virtual string ToStringEx()
        {
            return ToString();
        }

        /// <summary>
        /// Validate Referenced Shared Object
        /// </summary>
        /// <returns>true - is the object Valid and reachable</returns>
        public bool Validate()
        {
            // Discards the message and keeps only the result.
            string str = null;
            return Validate(out str);
        }

        /// <summary>
        /// The base accepts every source; derived types override this to add their checks.
        /// </summary>
        public virtual bool Validate(out string message)
        {
            message = String.Empty;
            return true;
        }
    }
}
