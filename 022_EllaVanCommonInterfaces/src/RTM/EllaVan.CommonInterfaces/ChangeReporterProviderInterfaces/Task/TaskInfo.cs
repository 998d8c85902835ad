/*
 * Fills default task settings from the environment. The lowercased DNS domain serves as both the
 * domain controller name and the SMTP server. The admin email is the user name at that domain, and
 * the admin account is the domain and user joined by a backslash.
 */
using System;

namespace EllaVan.ChangeReporterProviderInterfaces
{
    public class TaskInfo
    {
        public TaskInfo()
        {
            // Field initializers run before this body, so their empty strings are replaced here.
            // If the variable is unset the name is null, def_SMTP copies that null, and the email
            // falls back to the fixed example address.
            def_DC_name = Environment.GetEnvironmentVariable("USERDNSDOMAIN");
            if (!String.IsNullOrEmpty(def_DC_name))
            {
                def_DC_name = def_DC_name.ToLower();
            }
            def_SMTP = def_DC_name;

            if (!String.IsNullOrEmpty(def_DC_name))
            {
                def_email_admin = Environment.UserName + "@" + def_DC_name;
            }
            else
            {
                def_email_admin = "admin@example.com";
            }

            def_admin_DC = Environment.UserDomainName + "\\" + Environment.UserName;
        }

        public string def_DC_name = "";

        public string def_admin_DC = "";

        public string def_email_admin = "";

        public int def_email_port = 25;

        public string def_SMTP = "";
    }
}
