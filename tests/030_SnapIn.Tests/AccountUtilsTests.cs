using System;
using Xunit;

namespace EllaVan.SnapInLib.Tests
{
    public class AccountUtilsTests
    {
        /// <summary>
        /// The account check logs the account on through advapi32, which only Windows has: on Mono the call throws.
        /// </summary>
        [Fact]
        public void AccountCheckLogsTheAccountOnThroughWindows()
        {
            Exception ex = Assert.ThrowsAny<Exception>(() => AccountUtils.IsWrongParameters(@"CORP\svc-ellavan", new string('p', 40), null));

            Assert.True(ex is DllNotFoundException || ex is EntryPointNotFoundException, ex.ToString());
            Assert.Contains("LogonUser", ex.ToString());
        }

        [Fact]
        public void TooLongNameOrPasswordIsRefusedBeforeTheLogon()
        {
            Assert.Throws<FormatException>(() => AccountUtils.IsWrongParameters(new string('u', 256), "secret", null));
            Assert.Throws<FormatException>(() => AccountUtils.IsWrongParameters("svc-ellavan", new string('p', 41), null));
        }
    }
}
