using System;
using ELMLib;
using EllaVanLib;
using Microsoft.Win32;

namespace EventManager
{
    /// <summary>
    /// The database settings of one ELM managed object: the connection made from the settings the database wizard
    /// saved (HKLM\Software\EllaVan\Event Log Manager\[managed object]\Database Settings) and the import settings there.
    /// </summary>
    class DBHelper
    {
        public string ConnectionString;
        public int BatchSize = 1000;
        public int BulkCopyTimeout = 600;
        public int DeadLockErrorCount = 3;
        public int StoreRecDays;
        public int StoreRecBlockSize = 10000;
        public bool DeleteOldRecs;

        public DBHelper(string moName, string productCode)
        {
            ConnectionString = DB_Utils.GetDBConnectString("Database Settings", productCode + "\\" + moName);
            using (RegistryKey key = elm_lib.GetMORegistryKey(moName))
            {
                BatchSize = Convert.ToInt32(key.GetValue("BatchSize", BatchSize));
                BulkCopyTimeout = Convert.ToInt32(key.GetValue("BulkCopyTimeout", BulkCopyTimeout));
                DeadLockErrorCount = Convert.ToInt32(key.GetValue("DeadLockErrorCount", DeadLockErrorCount));
                StoreRecDays = Convert.ToInt32(key.GetValue("StoreRecDays", StoreRecDays));
                StoreRecBlockSize = Convert.ToInt32(key.GetValue("StoreRecBlockSize", StoreRecBlockSize));
                DeleteOldRecs = Convert.ToInt32(key.GetValue("DeleteOldRecs", 0)) != 0;
            }
        }
    }
}
