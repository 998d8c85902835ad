/*
 * A read-only holder that ties a type Guid to a display name and a description, all set once in
 * the constructor.
 */
using System;

namespace EllaVan.ChangeReporterConfigurator
{
    public class ManagedObjectTypeGuid
    {
        #region constructors
        /// <summary>
        /// Stores the arguments as given, with no checks, so the name and the description may be
        /// null.
        /// </summary>
        public ManagedObjectTypeGuid
            (
                Guid guid
                , string name
                , string description
                )
        {
            _guid = guid;
            _name = name;
            _description = description;

        }
        #endregion constructors

        #region properties

        /// <summary>
        /// The manager passes the same value as this object's dictionary key, so the Guid matches
        /// the key it is stored under.
        /// </summary>
        public Guid Guid
        {
            get
            {
                return _guid;
            }
        }
        private Guid _guid;

        public string Name
        {
            get
            {
                return _name;
            }
        }
        private string _name;

        public string Description
        {
            get 
            {
                return _description;
            }
        }
        private string _description;

         #endregion properties

    }
}
