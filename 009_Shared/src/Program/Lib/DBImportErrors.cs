/*
 * Collects import exceptions for one managed object, merging repeats by message into one counted
 * entry, and stores the list as XML in a "<name>.err" file next to the given path. Loading and
 * saving both go through a named mutex with the same "<name>.err" name, so processes using that
 * file take turns. The two-argument constructor loads any existing file at once, and Dispose
 * writes the list back through Save, so a using block both reads and stores the errors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using EllaVanLib;

namespace ELMLib
{
    // Errors that occurred while importing data to the database
    //
    [Serializable()]
    public class DBImportErrors : IDisposable
    {
        /// <summary>
        /// Used for both the error file name and the mutex name; Load replaces it with the value
        /// stored in the file.
        /// </summary>
        public string ManagedObject = "NotSet";
        /// <summary>
        /// The path itself is passed to Directory.GetParent, so for "C:\x\data" the error file is
        /// "C:\x\&lt;name&gt;.err".
        /// </summary>
        public string ErrorsPath = "NotSet";
        /// <summary>
        /// Holds at most one entry per normalized message; a recurring entry is moved to the end,
        /// so the list is ordered by last occurrence.
        /// </summary>
        public List<DBImportError> Errors = new List<DBImportError>();

        public DBImportErrors()
        {
        }

        public DBImportErrors(string MOName, string Path)
        {
            ManagedObject = MOName;
            ErrorsPath = Path;
            Load();
        }

        /// <summary>
        /// Line endings are normalized, so messages that differ only in CRLF versus LF still match.
        /// An existing entry is taken out, counted and re-added at the end. Example: adding the
        /// same exception three times leaves one entry with OccuredCount 3 and the first stack
        /// trace.
        /// </summary>
        public void AddError(Exception ex)
        {
            // Locking the instance stops two concurrent callers from both missing the lookup and
            // adding two entries for one message.
            lock (this)
            {
                string message = ex.Message.Replace("\r\n", "\n");
                DBImportError error = Errors.Find(delegate(DBImportError x) { return x.Message == message; });
                if (error == null)
                {
                    error = new DBImportError();
                }
                else
                {
                    Errors.Remove(error);
                }

                // Only a fresh entry gets the message and stack trace; a repeat keeps the stack
                // trace recorded the first time.
                if (error.OccuredCount == 0)
                {
                    error.Message = message;
                    error.StackTrace = ex.StackTrace;
                }

                error.OccuredCount++;
                Errors.Add(error);
            }
        }

        public void Load()
        {
            Load(ErrorsPath);
        }

        public void Load(string path)
        {
            // The file name comes from ManagedObject, not from the file name in the path.
            string errorsFile = Path.Combine(Directory.GetParent(path).FullName, ManagedObject + ".err");
            if (File.Exists(errorsFile))
            {
                bool createdNew = false;
                // Initial ownership is requested, but if the mutex already existed that request
                // grants nothing, so WaitOne blocks until the current holder releases it.
                Mutex mutex = elm_lib.CreateMutex(true, ManagedObject + ".err", out createdNew);
                try
                {
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }

                    string str = File.ReadAllText(errorsFile);
                    DBImportErrors loaded = XmlUtility.XmlStr2Obj<DBImportErrors>(str);
                    // The loaded values replace this instance's fields, including the names, so a
                    // later Save uses the names stored in the file.
                    Errors = loaded.Errors;
                    ErrorsPath = loaded.ErrorsPath;
                    ManagedObject = loaded.ManagedObject;
                }
                catch (Exception)
                {
                    // A read or parse failure is only traced; the current list stays as it was.
                    Trace.TraceError("Error while loading file: {0}", path);
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        public void Save(string path)
        {
            // Serializing before the mutex is taken keeps the lock around the file write alone.
            string str = XmlUtility.Obj2XmlStr<DBImportErrors>(this);
            string errorsFile = Path.Combine(Directory.GetParent(path).FullName, ManagedObject + ".err");
            if (!Directory.Exists(Path.GetDirectoryName(errorsFile)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(errorsFile));
            }

            Mutex mutex = new Mutex();
            try
            {
                bool createdNew = false;
                mutex = elm_lib.CreateMutex(true, ManagedObject + ".err", out createdNew);
                if (!createdNew)
                {
                    mutex.WaitOne();
                }

                File.WriteAllText(errorsFile, str);
            }
            catch (Exception ex)
            {
                Trace.TraceError("the following error occured whlie saving errors file: {0}", ex);
            }
            finally
            {
                mutex.ReleaseMutex();
            }
        }

        public void Save()
        {
            Save(ErrorsPath);
        }

        /// <summary>
        /// Disposing persists the errors; nothing else is released.
        /// </summary>
        public void Dispose()
        {
            Save();
        }
    }

    [Serializable()]
    public class DBImportError
    {
        public int OccuredCount;
        public string Message = "";
        public string StackTrace = "";

        public DBImportError()
        {
        }
    }
}
