/*
 * Implements the product-upgrade actions that move saved task settings from an old installation to
 * a new profile. Init records the new profile name and the old install path.
 * PerformCopyDumpsAndExtensions then loads the old settings into ti0, either by parsing an
 * argument string or by reading the old XML config file. StoreNewRepositoryPathAndMoveProfile must
 * run after that call, because it edits that same object. It sets the new repository path and
 * profile name, takes the processing mode from a one-time registry flag, and writes the result as
 * XML under the current install path.
 */
using System;
using Microsoft.Win32;
using System.Diagnostics;
using EllaVanLib;
using FSCRLib;
using sessioninterfaces;

namespace NCM_Setup_Actions
{
    public class NCM_Setup_Actions_Class: INCMProductUpgrageActions
    {
        string OldAppPath;
        string newMOName;
        string OldRepositoryPath;
        CTaskInfo ti0;
        CTaskInfo ti;
        #region INCMProductUpgrageActions Members

        public void Init(string MOName, string oldAppPath)
        {
            Globals.m_bFullVersion = true;
            this.OldAppPath = oldAppPath.TrimEnd(new char[]{'\\'});
            newMOName = MOName;
        }

        public string OldRepositaryPath
        {
            // Once settings are loaded, this reads the live value from ti0 and caches it. Before
            // that, it returns the cached field, which is null until a load succeeds.
            get { 
                if (ti0==null)
                    return OldRepositoryPath;
                return OldRepositoryPath = ti0.strLocalSavePath; 
            }
        }

        public bool NeedToAskUserAboutDumpCopying
        {
            get {
                // Always false, so the caller never prompts the user about copying dumps.
                return false;
            }
        }

        public void PerformCopyDumpsAndExtensions(string from_, string to_)
        {
            string[] lsArgs;
            string tmp;
            // After trimming, a value starting with "-l N" selects the config-file branch. Any
            // other value is treated as a command line.
            if (!from_.Trim().StartsWith("-l N"))
            {
                try
                {
                    // Splitting on single spaces means that doubled spaces produce empty argument
                    // strings for the parser.
                    lsArgs = from_.Trim().Split(' ');
                    ti0 = new CTaskInfo();
                    CmdLineParser.ParseParams(lsArgs, ti0);
                    OldRepositoryPath = ti0.strLocalSavePath;
                }
                catch (Exception  ex)
                {
                    Trace.TraceInformation("PerformCopyDumps : error at StartEllaVan6App execution : " + ex.ToString());
                    // The error is logged and then rethrown, so the caller sees the failure and
                    // ti0 may be left partly set.
                    throw ex;
                }
            }
            else
            {
                try
                {
                    // Builds the old config path by appending the config file name to OldAppPath
                    // as trimmed in Init.
                    tmp = OldAppPath + Globals.gsConfigFileName;
                    string str = XmlUtility.ReadFromFile(tmp);
                    ti0 = XmlUtility.XmlStr2Obj<CTaskInfo>(str);
                    OldRepositoryPath = ti0.strLocalSavePath;
                }
                catch (Exception ex)
                {
                    Trace.TraceInformation("PerformCopyDumpsAndExtensions: error at file spec parsing:" + ex.ToString());
                    throw ex;
                }
            }
        }

        public void StoreNewRepositoryPathAndMoveProfile(string newRepos)
        {
            // Install path, then a separator, then the new profile name, then the config file
            // name. For example, "C:\Prog\" with profile "P1" gives "C:\Prog\P1" followed by the
            // config file name.
            string strPath = Globals.GetRegInstallPath().TrimEnd(new char[]{'\\'}) +
                        System.IO.Path.DirectorySeparatorChar + newMOName + Globals.gsConfigFileName;

            // ti refers to the same object as ti0. After this method runs, OldRepositaryPath
            // therefore returns newRepos.
            ti = ti0; 
            ti.strLocalSavePath = newRepos;
            ti.profileName = newMOName;

            bool val = false;
            // A registry failure is logged and val stays false, which selects Snapshots mode.
            try
            {
                val = GetEventLogOnlyRegVal();
            }
            catch (Exception ex)
            {
                Trace.TraceInformation("NCM_Setup_Actions_Class: GetEventLogOnlyRegVal() error:" + ex.ToString());
            }
            if (val)//it was defaut value == true... so we write it in ti as CTaskInfo.ProcessingMode.EventLogOnly
                ti.ProcMode = CTaskInfo.ProcessingMode.EventLogOnly;
            else
                ti.ProcMode = CTaskInfo.ProcessingMode.Snapshots;

            string strToWrite = XmlUtility.Obj2XmlStr<CTaskInfo>(ti);
            XmlUtility.WriteToFile(strToWrite, strPath);
            Trace.TraceInformation("CTaskInfo object serialziation successfully completed to: " + strPath);

        }

        /// <summary>
        /// Opens the product key writable under HKLM, trying the first path and falling back to the
        /// second. It returns true only when the stored value's text is exactly "True". It deletes
        /// the value after reading it, so the flag takes effect once.
        /// </summary>
        private bool GetEventLogOnlyRegVal()
        {
            RegistryKey InstProdKey = null;

            bool val = false;
            try
            {
                RegistryKey key1 = Registry.LocalMachine.OpenSubKey(LocalizedMessages.Message10() + LocalizedMessages.Message06(), true);
                InstProdKey = key1;
                if (InstProdKey == null)
                {
                    RegistryKey key2 = Registry.LocalMachine.OpenSubKey(LocalizedMessages.Message09() + LocalizedMessages.Message06(), true);
                    InstProdKey = key2;
                }
                if (InstProdKey != null)
                {
                    // A missing value defaults to false, giving "False", so val is false.
                    val = InstProdKey.GetValue(LocalizedMessages.Message11(), false).ToString().CompareTo("True") == 0 ? true : false;
                    // When the value is absent, DeleteValue throws. The catch below logs this and
                    // still returns the val already computed.
                    InstProdKey.DeleteValue(LocalizedMessages.Message11());
                }
                Trace.TraceInformation("setup_action: EventLogOnlyVal: " + val);
            }
            catch (Exception ex)
            {
                Trace.TraceError("setup_action: Update: Registry_HasEventViewer/change: " + ex.ToString());
            }
            return val;
        }


        #endregion

    }
}
