/*
 * Loads a snapshot file into the database in batches. A subclass opens and closes the reader, the
 * SnapshotParser turns each line into records, and a ConfRepGeneralWorkflow saves them. Records
 * build up until they reach mxRecords, then are saved and cleared, and the rest is saved once the
 * file ends.
 */
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using EllaVanLib;

namespace sessioninterfaces.SRSConfigurationReporting
{
    public abstract class SnapshotProcessor
    {
        protected StreamReader stream;

        //parameters:
        private int mxRecords;
        private string domain;
        ConfRepGeneralWorkflow writerToDB;
        SnapshotParser snapParser;

        public SnapshotProcessor(int mxRecords, ConfRepGeneralWorkflow writerToDB, SnapshotParser snapParser)
        {
            this.mxRecords = mxRecords;
            this.writerToDB = writerToDB;
            this.snapParser = snapParser;
            this.domain = snapParser.Domain;
        }

        public void SnapshotToDatabase(string fileName)
        {
            this.SnapshotToDatabase(fileName, domain, writerToDB);
        }

        public void SnapshotToDatabase(string fileName, string domain, ConfRepGeneralWorkflow writerToDB)
        {
            List<IConfRepPropertyValue> recordList = new List<IConfRepPropertyValue>();
            try
            {
                this.stream = this.GetStream(fileName);

                // Peek returns -1 at the end of the stream, so an empty file is only traced: no
                // session date is set and no batch is saved.
                if (this.stream.Peek() > -1)
                {
                    // Sets the session date from the file name before the first line, so every
                    // record of this file gets the same date.
                    snapParser.SessionDate = AD_Utils.ParseDateTime(fileName, string.Empty);

                    string line = this.stream.ReadLine();

                    while (line != null)
                    {
                        recordList.AddRange(snapParser.GetParsedObjectList(line));

                        if (recordList.Count >= this.mxRecords)
                        {
                            writerToDB.SaveSnapshotToDatabase(recordList);
                            //clean it:
                            recordList.Clear();
                            AD_Utils.Perform_GC();
                        }
                        line = this.stream.ReadLine();
                    };

                    // The last batch is passed on even when it is empty, so SaveSnapshotToDatabase
                    // must accept an empty list.
                    if (recordList.Count >= 0)
                    {
                        writerToDB.SaveSnapshotToDatabase(recordList);

                        recordList.Clear();
                        AD_Utils.Perform_GC();
                    }
                }
                else
                {
                    Trace.TraceError("File is empty {0}", fileName);
                    // The finally block calls CloseStream again, so for an empty file it runs
                    // twice and must cope with that.
                    this.CloseStream();
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                this.CloseStream();
            }
        }

        protected abstract StreamReader GetStream(string fileName);
        protected abstract void CloseStream();

    }
}
