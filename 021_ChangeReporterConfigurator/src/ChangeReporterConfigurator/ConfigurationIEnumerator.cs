/*
 * Walks the folder tree of a change-reporter configuration to visit managed objects or their
 * provider references, or to find the first managed object that matches a predicate. The public
 * entry points start at the configuration root and recurse through the private overloads.
 * Traversal is depth-first: a folder's subfolders are handled before the folder's own managed
 * objects. Provider references whose provider is not installed are skipped with a trace warning.
 */
using EllaVanLib;
using System;

namespace EllaVan.ChangeReporterConfigurator
{
    public static class ConfigurationEnumerator
    {
        public static void Enumerate(ChangeReporterConfiguration configuration, Action<ProviderReference> funcHandler)
        {
            Enumerate(configuration.ConfigurationRoot, funcHandler);
        }

        public static void Enumerate(ChangeReporterConfiguration configuration, Action<ManagedObject> funcHandler)
        {
            Enumerate(configuration.ConfigurationRoot, funcHandler);
        }

        public static ManagedObject Find(ChangeReporterConfiguration configuration, Predicate<ManagedObject> funcHandler)
        {
            return Find(configuration.ConfigurationRoot, funcHandler);
        }

        /// <summary>
        /// Recursing into subfolders first means objects in nested folders reach the handler before
        /// objects sitting directly in the current folder.
        /// </summary>
        static private void Enumerate(Folder rootFolder, Action<ManagedObject> funcHandler)
        {
            rootFolder.Folders.ForEach(
                delegate(Folder folder)
                {
                    Enumerate(folder, funcHandler);
                }
            );

            rootFolder.ManagedObjects.ForEach(
                delegate(ManagedObject managedObject)
                {
                    funcHandler(managedObject);
                }
            );
        }

        static private void Enumerate(Folder rootFolder, Action<ProviderReference> funcHandler)
        {
            rootFolder.Folders.ForEach(
                delegate(Folder folder)
                {
                    Enumerate(folder, funcHandler);
                }
            );

            rootFolder.ManagedObjects.ForEach(
                delegate(ManagedObject managedObject)
                {
                    Enumerate(managedObject, funcHandler);
                }
            );
        }

        static private void Enumerate(ManagedObject managedObject, Action<ProviderReference> funcHandler)
        {
            managedObject.ProviderReferences.ForEach(
                delegate(ProviderReference providerRef)
                {
                    Enumerate(providerRef, funcHandler);
                }
            );
        }

        /// <summary>
        /// Every provider-reference walk passes through this gate, so handlers never see references
        /// to uninstalled providers.
        /// </summary>
        static private void Enumerate(ProviderReference providerReference, Action<ProviderReference> funcHandler)
        {
            if (!ProviderChecker.IsInstalled(providerReference))
            {
                System.Diagnostics.Trace.TraceWarning("The provider '{0}' is uninstalled.", providerReference.ProviderName);
                return;
            }
                                     
            funcHandler(providerReference);
        }

        /// <summary>
        /// The current folder's own objects are checked before any subfolder, so a direct match
        /// wins over a deeper one. The search returns null when nothing matches anywhere below.
        /// </summary>
        static private ManagedObject Find(Folder rootFolder, Predicate<ManagedObject> funcHandler)
        {
            var result = rootFolder.ManagedObjects.Find(funcHandler);
            if (result != null)
                return result;

            // Folders.Find is used only to stop at the first subfolder that holds a match. The
            // object itself reaches the caller through the captured result variable, which TryFind
            // sets. If no subfolder matches, the last TryFind leaves result null.
            rootFolder.Folders.Find(
                delegate(Folder folder)
                {
                    return TryFind(folder, funcHandler, out result);
                }
            );
            return result;
        }

        static private bool TryFind(Folder folder, Predicate<ManagedObject> funcHandler, out ManagedObject managedObject)
        {
            managedObject = Find(folder, funcHandler);
            return managedObject != null;
        }
    }
}
