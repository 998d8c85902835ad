/*
 * Sends a test mail through EllaVanLib.VerifyMail.MailVerify, choosing one of six argument lists
 * from three flags. Run first branches on IsLegalRules, and only that branch passes the stored
 * user name and password. Each branch then checks IsAutentication and IsSsl. Without
 * authentication no flags follow. With authentication but no SSL, one trailing true follows. With
 * both, two trailing trues follow. Every call passes the CSV path twice, the SMTP server name, the
 * event ID key as text and one secondary resource text.
 */
using EllaVanLib;
using EllaVanLib.Controls;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ProviderInteropController;

sealed class MailVerificationJob
{
	private string m_CsvPath;
	private int m_EventIDKey;
	private string m_SmtpServerName;
	private bool m_IsAutentication;
	private string m_UserName;
	private string m_Password;
	private bool m_IsSsl;
	private bool m_IsLegalRules;

	public void Run()
	{
		if (IsLegalRules)
		{
			DoLegalRulesTest();
		}
		else
		{
			DoTest();
		}
	}

	private void DoTest()
	{
		// IsSsl is read only when IsAutentication is true, so with authentication off the SSL
		// setting does not change the call.
		if (!IsAutentication)
		{
			string csvPath = this.CsvPath;
			string smtpServerName = this.SmtpServerName;
			int eventIDKey = this.EventIDKey;

			// The key is sent as decimal text; for example, a key of 42 becomes "42".
			EllaVanLib.VerifyMail.MailVerify(csvPath, smtpServerName, eventIDKey.ToString(),
				CsvPath, SecondaryResources.GetSecondaryText008());
		}
		else if (!IsSsl)
		{
			string csvPath = this.CsvPath;
			string smtpServerName = this.SmtpServerName;
			int eventIDKey = this.EventIDKey;

			EllaVanLib.VerifyMail.MailVerify(csvPath, smtpServerName, eventIDKey.ToString(),
				CsvPath, SecondaryResources.GetSecondaryText008(), true);
		}
		else
		{
			string csvPath = this.CsvPath;
			string smtpServerName = this.SmtpServerName;
			int eventIDKey = this.EventIDKey;

			EllaVanLib.VerifyMail.MailVerify(csvPath, smtpServerName, eventIDKey.ToString(),
				CsvPath, SecondaryResources.GetSecondaryText008(), true, true);
		}
	}

	private void DoLegalRulesTest()
	{
		// Same three-way split as DoTest, except that every call also passes LegalRulesUserName
		// and LegalRulesPassword ahead of the trailing flags.
		if (!IsAutentication)
		{
			string csvPath = this.CsvPath;
			string smtpServerName = this.SmtpServerName;
			int eventIDKey = this.EventIDKey;

			EllaVanLib.VerifyMail.MailVerify(csvPath, smtpServerName, eventIDKey.ToString(),
				CsvPath, SecondaryResources.GetSecondaryText008(), LegalRulesUserName, LegalRulesPassword);
		}
		else if (!IsSsl)
		{
			string csvPath = this.CsvPath;
			string smtpServerName = this.SmtpServerName;
			int eventIDKey = this.EventIDKey;

			EllaVanLib.VerifyMail.MailVerify(csvPath, smtpServerName, eventIDKey.ToString(),
				CsvPath, SecondaryResources.GetSecondaryText008(), LegalRulesUserName, LegalRulesPassword, true);
		}
		else
		{
			string csvPath = this.CsvPath;
			string smtpServerName = this.SmtpServerName;
			int eventIDKey = this.EventIDKey;

			EllaVanLib.VerifyMail.MailVerify(csvPath, smtpServerName, eventIDKey.ToString(),
				CsvPath, SecondaryResources.GetSecondaryText008(), LegalRulesUserName, LegalRulesPassword, true, true);
		}
	}


	private string SmtpServerName
	{
		get { return m_SmtpServerName; }
		set { m_SmtpServerName = value; }
	}


	private int EventIDKey
	{
		get { return m_EventIDKey; }
		set { m_EventIDKey = value; }
	}
	private string CsvPath
	{
		get { return m_CsvPath; }
		set { m_CsvPath = value; }
	}
	private bool IsAutentication
	{
		get { return m_IsAutentication; }
		set { m_IsAutentication = value; }
	}
	private bool IsSsl
	{
		get { return m_IsSsl; }
		set { m_IsSsl = value; }
	}
	/// <summary>
	/// These two properties read and write m_UserName and m_Password, which only DoLegalRulesTest
	/// passes on.
	/// </summary>
	private string LegalRulesUserName
	{
		get { return m_UserName; }
		set { m_UserName = value; }
	}
	private string LegalRulesPassword
	{
		get { return m_Password; }
		set { m_Password = value; }
	}
	private bool IsLegalRules
	{
		get { return m_IsLegalRules; }
		set { m_IsLegalRules = value; }
	}
}
