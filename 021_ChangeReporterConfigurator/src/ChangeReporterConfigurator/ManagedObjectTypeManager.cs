/*
 * Builds a single lookup from managed object type Guid to that type's name and description, and
 * exposes it through a static property. The one private instance is created by a static field
 * initializer, and its constructor fills the dictionary with four entries, each keyed by the Guid
 * it also stores. Callers get the dictionary itself, not a copy, so anything one caller adds or
 * removes is seen by every other caller.
 */
using EllaVan.ChangeReporterProviderInterfaces;
using System;
using System.Collections.Generic;

namespace EllaVan.ChangeReporterConfigurator
{
    public class ManagedObjectTypeManager
    {

        #region constructors
        /// <summary>
        /// The _collection field initializer runs before this body, so the dictionary already
        /// exists here; Add throws on a repeated key, so two equal Guid strings would make type
        /// initialization fail.
        /// </summary>
        private ManagedObjectTypeManager()
        {
            {
                {
                    // The strings come from ManagedObjectGUID in the provider interfaces
                    // namespace, not from the class of the same name in this namespace.
                    Guid guid = new Guid(EllaVan.ChangeReporterProviderInterfaces.ManagedObjectGUID.Domain);
                    _collection.Add(
                        guid
                        , new ManagedObjectTypeGuid(
                                guid
                                , "Domain"
                                , "Active Directory domain"
                            ));
                }
                {
                    Guid guid = new Guid(EllaVan.ChangeReporterProviderInterfaces.ManagedObjectGUID.OrganizationUnit);
                    _collection.Add(
                        guid
                        , new ManagedObjectTypeGuid(
                                guid
                                , "Organization Unit"
                                , "AD nested container of AD objects"
                            ));
                }
                {
                    Guid guid = new Guid(EllaVan.ChangeReporterProviderInterfaces.ManagedObjectGUID.ComputerCollection);
                    _collection.Add(
                        guid
                        , new ManagedObjectTypeGuid(
                                guid
                                , "Computer Collection"
                                , "Collection of AD computer objectss"
                            ));
                }
                {
                    Guid guid = new Guid(EllaVan.ChangeReporterProviderInterfaces.ManagedObjectGUID.VirtualServer);
                    _collection.Add(
                        guid
                        , new ManagedObjectTypeGuid(
                                guid
                                , "Virtual server"
                                , "Virtualization engine"
                            ));
                }
            }
        }

        private static ManagedObjectTypeManager _instance
            = new ManagedObjectTypeManager();
        #endregion constructors

        #region properties



        /// <summary>
        /// The first read of this property triggers the static initializer that builds the entries.
        /// </summary>
        public static Dictionary<Guid, ManagedObjectTypeGuid> Collection
        {
            get
            {
                return _instance._collection;
            }
        }

        private Dictionary<Guid, ManagedObjectTypeGuid> _collection 
            = new Dictionary<Guid,ManagedObjectTypeGuid>();
        #endregion properties
    }
}
