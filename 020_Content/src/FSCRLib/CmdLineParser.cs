/*
 * Converts task settings held in a CTaskInfo into one parameter string and reads such strings
 * back. GenerateCmdLine writes either the full option list through GetParamsLine or, when the task
 * has a profile name, an XML profile file plus a short reference to it through
 * GetParamsLineProfile. ParseParams accepts either form. A reference goes to ParseParamsProfile,
 * which loads the file and replaces the caller's task object. An option list is split into
 * '-name=value' tokens that SetParam applies one by one to the same object. The option name
 * constants are the shared vocabulary that keeps the writer and the reader in step.
 */
using System;

namespace FSCRLib
{
    public class CmdLineParser {

        public static string SEPARATOR = StringDecoder.DecodeString(1412861666);

        /// <summary>
        /// SetParam compares these names with ==, so matching is ordinal and case-sensitive, and a
        /// token is recognised only when its name is spelled exactly like one of these constants.
        /// </summary>
        protected static string OPTION_SEVERLIST = StringDecoder.DecodeString(1412858909);
        protected static string OPTION_USE_ADMINSHARES = StringDecoder.DecodeString(1412858896);  //Boolean
        protected static string OPTION_USE_AGENT = StringDecoder.DecodeString(1412858981);

        protected static string OPTION_ADMINS_ACCESS = StringDecoder.DecodeString(1412858996);  //ArrayList
        protected static string OPTION_SMTP_SRV = StringDecoder.DecodeString(1412858953);  //String
        protected static string OPTION_SMTP_SRV_PORT = StringDecoder.DecodeString(1412858975);  //int
        protected static string OPTION_SMTP_SRV_FROM_ADDRESS = StringDecoder.DecodeString(1412858963);//String
        protected static string OPTION_SMTP_SRV_PASS = StringDecoder.DecodeString(1412858790);//string

        protected static string OPTION_SMTP_NOTIFY_ADMIND = StringDecoder.DecodeString(1412858810);
        protected static string OPTION_ADMINS = StringDecoder.DecodeString(1412858767);  //ArrayList
        protected static string OPTION_POLICY_ADMINS = StringDecoder.DecodeString(1412858754); //ArrayList
        protected static string OPTION_SAVE_PATH = StringDecoder.DecodeString(1412858772);
        protected static string OPTION_STORE_ON = StringDecoder.DecodeString(1412858854);
        protected static string OPTION_AGENTS = StringDecoder.DecodeString(1412858872);
        protected static string OPTION_STORE_MONTHS = StringDecoder.DecodeString(1412858829); //int
        protected static string OPTION_SAVE_TODB = StringDecoder.DecodeString(1412858843);
        protected static string OPTION_SHADOWCOPY = StringDecoder.DecodeString(1412858666);

        /// <summary>
        /// Only a non-empty profileName selects the profile form; a null or empty name always
        /// produces the inline option list.
        /// </summary>
        public static string GenerateCmdLine(CTaskInfo ti)
        {
            string cmdLine = string.Empty;
            if (string.IsNullOrEmpty(ti.profileName))
            {
                cmdLine = GetParamsLine(ti);
            }
            else
            {
                cmdLine = GetParamsLineProfile(ti);
            }
            return cmdLine;
        }

        public static bool ParseParams(string strParams, ref CTaskInfo ti)
        {
            strParams = strParams.Trim();
            if (strParams.StartsWith(StringDecoder.DecodeString(1412859206)))
            {
                return ParseParamsProfile(strParams,ref ti);
            }
            else
            {
                string[] arrAllParams;

                // Every character of the decoded string acts as a separator. Consecutive
                // separators produce empty tokens, which the array overload rejects. A malformed
                // value such as a non-numeric port makes SetParam throw, and nothing on this path
                // catches the exception.
                arrAllParams = strParams.Split(StringDecoder.DecodeString(1412861167).ToCharArray());

                return ParseParams(arrAllParams, ti);
            }
        }

        /// <summary>
        /// Loads a saved profile and, if it deserializes, replaces the caller's CTaskInfo through
        /// the ref parameter. It returns false only when an exception occurs, for example when the
        /// input has no '=' and indexing the split result fails. A null deserialization result
        /// leaves ti untouched but still returns true.
        /// </summary>
        public static bool ParseParamsProfile(string profile,ref CTaskInfo ti)
        {
            try
            {
                // Keeps only the text between the first and second '=': 'X=abc' gives 'abc', and
                // anything after a further '=' is dropped.
                profile = profile.Split('=')[1];

                // Same path form that GetParamsLineProfile writes to: install path, then profile
                // name, then a fixed suffix.
                string path = Globals.GetRegInstallPath() + profile + StringDecoder.DecodeString(1412859225);

                // read the entire file
                string str = EllaVanLib.XmlUtility.ReadFromFile(path);

                CTaskInfo localti = EllaVanLib.XmlUtility.XmlStr2Obj<CTaskInfo>(str);
                if (localti != null)
                {
                    ti = localti;
                    // The name from the input line overrides whatever profileName the file held.
                    ti.profileName = profile;
                    // Profiles without a sender address fall back to the SMTP user name.
                    if(ti.strSmtpFromAddress == null)
                        ti.strSmtpFromAddress = ti.strSmtpUser;
                }
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Applies the tokens to ti in place, in order, and stops at the first bad one. Options set
        /// before the failure stay applied even though false is returned. Each token must start
        /// with '-' and contain '='; an empty token fails because it has no '='.
        /// </summary>
        public static bool ParseParams(string[] arrParams, CTaskInfo ti)
        {
            bool bSuccess = true;
            foreach (string s in arrParams)
            {
                if (s.Length > 0 && s[0] != '-')
                {
                    bSuccess = false;
                    break;
                }

                int nSeperatorInd = s.IndexOf('=');
                if (nSeperatorInd == -1 || nSeperatorInd == 0)
                {
                    bSuccess = false;
                    break;
                }

                // Example: '-port=25' has '=' at index 5, so the name is Substring(1, 4) = 'port'
                // and the value length is 8 - 5 - 1 = 2, giving '25'. '-port=' yields an empty
                // value, which is still passed to SetParam.
                string strParamName = s.Substring(1, nSeperatorInd - 1);

                string strParamValue = string.Empty;

                int nValueLength = s.Length - nSeperatorInd - 1;
                if (nValueLength > 0)
                {
                    strParamValue = s.Substring(nSeperatorInd + 1, s.Length - nSeperatorInd - 1);
                }

                bSuccess = SetParam(strParamName, strParamValue, ti);

                if (!bSuccess)
                    break;
            }

            return bSuccess;
        }

        /// <summary>
        /// Returns false only for an unknown option name. Bad values are not reported through the
        /// return value: Convert.ToBoolean, Convert.ToInt32 and int.Parse throw FormatException,
        /// and the list options accept any text, split on ';'.
        /// </summary>
        public static bool SetParam(string strParamName, string strParamValue, CTaskInfo ti)
        {
            bool bOK = true;
            if (OPTION_SEVERLIST == strParamName)
            {
                ti.ServerList = CTaskInfo.ListServersFromString(new System.Collections.Generic.List<string>(strParamValue.Split(';')));
            }
            else if (OPTION_USE_ADMINSHARES == strParamName)
            {
                ti.useAdminShares = System.Convert.ToBoolean(strParamValue);
            }
            else if (OPTION_USE_AGENT == strParamName)
            {
                ti.m_bUseAgent = System.Convert.ToBoolean(strParamValue);
            }
            else if(OPTION_SMTP_SRV == strParamName)
            {
                ti.strSmtpServer = strParamValue;
            }
            else if(OPTION_SMTP_SRV_PORT == strParamName)
            {
                ti.nSmtpPort = int.Parse(strParamValue);
            }
            else if (OPTION_SMTP_SRV_FROM_ADDRESS == strParamName)
            {
                ti.strSmtpFromAddress = strParamValue;
            }
            else if (OPTION_SMTP_SRV_PASS == strParamName)
            {
                ti.strSmtpPass = strParamValue;
            }
            else if (OPTION_ADMINS == strParamName)
            {
                ti.lstAdminAddrs = new System.Collections.ArrayList(strParamValue.Split(';'));
            }
            else if (OPTION_ADMINS_ACCESS == strParamName)
            {
                ti.lstAdminAddrsAccess = new System.Collections.ArrayList(strParamValue.Split(';'));
            }
            else if (OPTION_POLICY_ADMINS == strParamName)
            {
                ti.lstPolicyAdminAddrs = new System.Collections.ArrayList(strParamValue.Split(';'));
            }
            else if (OPTION_SAVE_PATH == strParamName)
            {
                // Reverses the UrlEncode applied in GetParamsLine, so the path comes back as it
                // was written.
                ti.strLocalSavePath = System.Web.HttpUtility.UrlDecode(strParamValue);
            }
            else if (OPTION_STORE_ON == strParamName)
            {
                // This and the next three storage options are accepted but ignored unless
                // Globals.m_bFullVersion is set; the method still returns true for them.
                if (Globals.m_bFullVersion)
                    ti.bSaveHistory = System.Convert.ToBoolean(strParamValue);
            }
            else if (OPTION_STORE_MONTHS == strParamName)
            {
                if (Globals.m_bFullVersion)
                    ti.iMonthsToSave = System.Convert.ToInt32(strParamValue);
            }
            else if (OPTION_SAVE_TODB == strParamName)
            {
                if (Globals.m_bFullVersion)
                    ti.bSaveToDB = System.Convert.ToBoolean(strParamValue);
            }
            else if (OPTION_SHADOWCOPY == strParamName)
            {
                if (Globals.m_bFullVersion)
                    ti.bUseShadowCopy = System.Convert.ToBoolean(strParamValue);
            }
            else
            {
                bOK = false;
            }
            return bOK;
        }

        /// <summary>
        /// Builds the inline form from a single format string. The arguments alternate option name
        /// and value, 15 pairs in all. Each ArrayList field must be non-null and hold only strings,
        /// because ToArray(typeof(string)) and the string[] cast require that. Booleans and numbers
        /// use their default ToString text, which SetParam reads back with Convert.ToBoolean and
        /// int.Parse.
        /// </summary>
        public static string GetParamsLine(CTaskInfo ti)
        {
            string str = StringDecoder.DecodeString(1412859052);
            string strRes = string.Format(str,
                                OPTION_SEVERLIST, string.Join(SEPARATOR, ti.ServerShareToString()),
                                OPTION_USE_ADMINSHARES, ti.useAdminShares,
                                OPTION_SMTP_SRV, ti.strSmtpServer,
                                OPTION_SMTP_SRV_PORT, ti.nSmtpPort,
                                OPTION_SMTP_SRV_FROM_ADDRESS, ti.strSmtpFromAddress,
                                OPTION_SMTP_SRV_PASS, ti.strSmtpPass,
                                OPTION_ADMINS, string.Join(SEPARATOR, (string [])ti.lstAdminAddrs.ToArray(typeof(string))),

                                OPTION_POLICY_ADMINS, string.Join(SEPARATOR, (string [])ti.lstPolicyAdminAddrs.ToArray(typeof(string))),
                                OPTION_SAVE_PATH, System.Web.HttpUtility.UrlEncode(ti.strLocalSavePath),
                                OPTION_STORE_ON, ti.bSaveHistory,
                                OPTION_STORE_MONTHS, ti.iMonthsToSave,
                                OPTION_SAVE_TODB, ti.bSaveToDB,
                                OPTION_USE_AGENT, ti.m_bUseAgent,
                                OPTION_ADMINS_ACCESS, string.Join(SEPARATOR, (string[])ti.lstAdminAddrsAccess.ToArray(typeof(string))),
                                OPTION_SHADOWCOPY, ti.bUseShadowCopy);
            return strRes;
        }

        /// <summary>
        /// Saves the whole task as an XML file named after the profile and returns a short
        /// reference, a fixed prefix plus the profile name, instead of the options. If serializing
        /// or writing throws, the inline option list is returned, so the caller always gets a
        /// string.
        /// </summary>
        public static string GetParamsLineProfile(CTaskInfo ti)
        {
            string resultPath = string.Empty;
            try
            {
                string path = Globals.GetRegInstallPath() + ti.profileName + StringDecoder.DecodeString(1412859225);

                // serialize profile data
                string objStr = EllaVanLib.XmlUtility.Obj2XmlStr<CTaskInfo>(ti);

                // save to file
                EllaVanLib.XmlUtility.WriteToFile(objStr, path);

                resultPath = StringDecoder.DecodeString(1412858893) + ti.profileName;
            }
            catch (Exception)
            {
                resultPath = GetParamsLine(ti);
            }
            return resultPath;
        }
    }
}
