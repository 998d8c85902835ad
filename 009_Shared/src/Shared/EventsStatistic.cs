/*
 * Counts events per computer in three categories (stored to the database, stored to the repository
 * and sent as alerts) and persists the cumulative counts to an XML file. The path constructor
 * loads the file under a named mutex and rebuilds private dictionaries from the public lists. The
 * AddInfo methods raise both the cumulative and this-run counts. Save flattens the cumulative
 * dictionaries back into the public lists and writes the whole object. The public lists are the
 * form written to and read from the file, while the dictionaries hold the live totals between load
 * and save.
 */
using System;
using System.Collections.Generic;
using EllaVanLib;
using sessioninterfaces;
using System.IO;
using ELMLib;
using System.Threading;

namespace ELMLib
{
    [Serializable]
    public class EventsStatistic
    {
        /// <summary>
        /// The mutex is named after the statistics file's name, so instances using files with the
        /// same name, in any directory, wait for each other while reading and writing.
        /// </summary>
        private Mutex Sync = null;
        public List<CompAndEvents> EventsStoredToDatabase = new List<CompAndEvents>();
        public List<CompAndEvents> EventsStoredToRepository = new List<CompAndEvents>();
        public List<CompAndEvents> SentAlerts = new List<CompAndEvents>();

        private Dictionary<string, int> eventsStoredToDatabase = new Dictionary<string, int>();
        private Dictionary<string, int> eventsStoredToRepository = new Dictionary<string, int>();
        private Dictionary<string, int> sentAlerts = new Dictionary<string, int>();

        /// <summary>
        /// These counts come from calls on this instance only; they are never loaded from or
        /// written to the file.
        /// </summary>
        private Dictionary<string, int> eventsStoredToDatabaseThisRun = new Dictionary<string, int>();
        private Dictionary<string, int> eventsStoredToRepositoryThisRun = new Dictionary<string, int>();
        private Dictionary<string, int> sentAlertsThisRun = new Dictionary<string, int>();

        private string path = "";

        /// <summary>
        /// Leaves path empty, takes no mutex and loads nothing.
        /// </summary>
        public EventsStatistic()
        {
        }

        public EventsStatistic(string path)
        {
            bool createdNew = false;
            // When the mutex already existed, the code waits on it before reading; the finally
            // block releases it whether or not loading succeeded.
            Sync = elm_lib.CreateMutex(true, Path.GetFileName(path), out createdNew);
            try
            {
                if (!createdNew)
                    Sync.WaitOne();

                this.path = path;
                if (File.Exists(path))
                {
                    try
                    {
                        EventsStatistic stat = XmlUtility.XmlStr2Obj<EventsStatistic>(File.ReadAllText(path));
                        EventsStoredToDatabase = stat.EventsStoredToDatabase;
                        EventsStoredToRepository = stat.EventsStoredToRepository;
                        SentAlerts = stat.SentAlerts;

                        // Rebuilds each dictionary from its list, keeping the first entry when a
                        // computer name repeats. Any failure is swallowed, and loading stops where
                        // it failed.
                        foreach (CompAndEvents info in EventsStoredToDatabase)
                            if(!eventsStoredToDatabase.ContainsKey(info.CompName))
                                eventsStoredToDatabase.Add(info.CompName, info.EventsCount);

                        foreach (CompAndEvents info in EventsStoredToRepository)
                            if (!eventsStoredToRepository.ContainsKey(info.CompName))
                                eventsStoredToRepository.Add(info.CompName, info.EventsCount);

                        foreach (CompAndEvents info in SentAlerts)
                            if (!sentAlerts.ContainsKey(info.CompName))
                                sentAlerts.Add(info.CompName, info.EventsCount);

                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                Sync.ReleaseMutex();
            }
        }

        /// <summary>
        /// Adds to both the this-run and cumulative counts for the computer, creating zero entries
        /// first. Two calls of 5 for srv1, on a file that held 7, give 10 this run and 17 in total.
        /// Names are matched exactly, case included.
        /// </summary>
        public void AddInfoAboutDatabase(string computerName, int eventsCount)
        {
            if (!eventsStoredToDatabaseThisRun.ContainsKey(computerName))
                eventsStoredToDatabaseThisRun.Add(computerName, 0);

            eventsStoredToDatabaseThisRun[computerName] += eventsCount;

            if (!eventsStoredToDatabase.ContainsKey(computerName))
                eventsStoredToDatabase.Add(computerName, 0);

            eventsStoredToDatabase[computerName] += eventsCount;
        }

        public void AddInfoAboutRepository(string computerName, int eventsCount)
        {
            if (!eventsStoredToRepositoryThisRun.ContainsKey(computerName))
                eventsStoredToRepositoryThisRun.Add(computerName, 0);

            eventsStoredToRepositoryThisRun[computerName] += eventsCount;

            if(!eventsStoredToRepository.ContainsKey(computerName))
                eventsStoredToRepository.Add(computerName, 0);

            eventsStoredToRepository[computerName] += eventsCount;
        }

        public void AddInfoAboutAlerts(string computerName, int eventsCount)
        {
            if (!sentAlertsThisRun.ContainsKey(computerName))
                sentAlertsThisRun.Add(computerName, 0);

            sentAlertsThisRun[computerName] += eventsCount;

            if (!sentAlerts.ContainsKey(computerName))
                sentAlerts.Add(computerName, 0);

            sentAlerts[computerName] += eventsCount;
        }

        /// <summary>
        /// Sums all per-computer values; an empty dictionary gives 0.
        /// </summary>
        private int GetTotalCount(Dictionary<string, int> where)
        {
            int count = 0;
            foreach (KeyValuePair<string, int> values in where)
                count += values.Value;

            return count;
        }

        public int GetTotalAlertsCount()
        {
            return GetTotalCount(sentAlerts);
        }

        public int GetTotalDBEventsCount()
        {
            return GetTotalCount(eventsStoredToDatabase);
        }

        public int GetTotalRepositoryEventsCount()
        {
            return GetTotalCount(eventsStoredToRepository);
        }
        
        public void Save()
        {
            Save(path);
        }

        /// <summary>
        /// Under the same mutex, deletes the old file, refills the three public lists from the
        /// cumulative dictionaries and writes the serialized object. Exceptions are swallowed, and
        /// the mutex is released in finally either way.
        /// </summary>
        private void Save(string path)
        {
            bool createdNew = false;
            Sync = elm_lib.CreateMutex(true, Path.GetFileName(path), out createdNew);
            try
            {
                if (!createdNew)
                    Sync.WaitOne();

                if (File.Exists(path))
                    File.Delete(path);

                EventsStoredToDatabase.Clear();
                foreach (KeyValuePair<string, int> values in eventsStoredToDatabase)
                    EventsStoredToDatabase.Add(new CompAndEvents(values.Key, values.Value));

                EventsStoredToRepository.Clear();
                foreach (KeyValuePair<string, int> values in eventsStoredToRepository)
                    EventsStoredToRepository.Add(new CompAndEvents(values.Key, values.Value));

                SentAlerts.Clear();
                foreach (KeyValuePair<string, int> values in sentAlerts)
                    SentAlerts.Add(new CompAndEvents(values.Key, values.Value));



                string result = XmlUtility.Obj2XmlStr<EventsStatistic>(this);

                File.WriteAllText(path, result);
            }
            catch
            {
            }
            finally
            {
                Sync.ReleaseMutex();
            }
        }

        /// <summary>
        /// Empties the cumulative counts and their lists but leaves the this-run counts alone;
        /// nothing reaches the file until Save is called.
        /// </summary>
        public void Clear()
        {
            EventsStoredToRepository.Clear();
            EventsStoredToDatabase.Clear();
            SentAlerts.Clear();
            
            eventsStoredToRepository.Clear();
            eventsStoredToDatabase.Clear();
            sentAlerts.Clear();
        }
    }

    /// <summary>
    /// One computer name with its count, the serialized form of one dictionary entry.
    /// </summary>
    [Serializable]
    public class CompAndEvents
    {
        public CompAndEvents()
        {
        }

        public CompAndEvents(string name, int count)
        {
            CompName = name;
            EventsCount = count;
        }

        public string CompName = "";
        public int EventsCount = 0;
    }
}
