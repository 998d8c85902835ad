using EllaVan.SqlWizard.CommonWizard;
using EllaVanLib;
using Xunit;

namespace EllaVan.SqlWizard.Tests
{
    public class ReportUrlTests
    {
        [Theory]
        [InlineData("$", "http://srv/ReportServer$SQLEXPRESS", false)]
        [InlineData("\\", "http://srv/ReportServer$SQLEXPRESS", true)]
        [InlineData("\\", "http://srv/ReportServer\\SQLEXPRESS", false)]
        [InlineData("\\", "http://srv/ReportServer", true)]
        [InlineData("$", "//srv/Reports$SQLEXPRESS", false)]
        [InlineData("$", "", true)]
        public void TheSplitterCheckFindsAnInstanceSeparatorTheSqlVersionDoesNotUse(string splitter, string url, bool correct)
        {
            Assert.Equal(correct, SqlCommon.CheckSplitter(splitter, "srv\\SQLEXPRESS", url));
        }

        [Fact]
        public void ShareStyleReportUrlsFollowTheServerNameAndWebAddressesStayAsTheyAre()
        {
            string url = string.Empty;
            Assert.True(SqlCommon.ParseRsRm(true, "srv\\ReportServer", "//old/ReportServer", ref url));
            Assert.Equal("//srv/ReportServer", url);

            url = string.Empty;
            Assert.True(SqlCommon.ParseRsRm(true, "srv", "http://old/ReportServer", ref url));
            Assert.Equal(string.Empty, url);
        }

        [Fact]
        public void TheDefaultDatabaseIsNamedAfterTheProduct()
        {
            Assert.Equal("EllaVan Change Reporter", SqlCommon.GetProviderDefaultDatabaseName("Change Reporter"));
            Assert.Equal("Monitor AD", SqlCommon.GetProviderDefaultDatabaseName("Provider AD"));
            Assert.Equal("EllaVan_Change_Reporter", DB_Utils.GetProviderDefaultDatabaseName("Change Reporter"));
        }
    }
}
