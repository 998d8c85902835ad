using System.Linq;
using System.Windows.Forms;
using Xunit;

// Mono's WinForms runs one X connection: two test classes' windows on two threads at once hang or crash it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace sessioninterfaces.Tests
{
    public class HelpersTests
    {
        [Fact]
        public void TheWaitingFormReportsAndClosesOnCancel()
        {
            using (WaitingForm form = new WaitingForm())
            {
                form.ShowCancel = true;
                form.DescriptionText = "Moving the repository";
                int cancelled = 0;
                form.CancelClicked += (s, e) => cancelled++;
                form.Shown += (s, e) => ((Button)form.CancelButton).PerformClick();
                Assert.Equal(DialogResult.Cancel, form.ShowDialog());
                Assert.Equal(1, cancelled);
                Assert.Equal("Moving the repository", form.DescriptionText);
            }
        }

        [Fact]
        public void XorEncodedStringsDecodeBack()
        {
            string encoded = XorStringEncoder.Encode("p@ss wörd");
            Assert.NotEqual("p@ss wörd", encoded);
            Assert.Equal("p@ss wörd", XorStringEncoder.Decode(encoded));
            Assert.Equal(string.Empty, XorStringEncoder.Decode(XorStringEncoder.Encode(null)));
        }

        [Fact]
        public void TheUnlicensedProductRunsEveryProviderAsFree()
        {
            FullVersionChecker.FreeFullVersionsTable = null;
            Assert.True(FullVersionChecker.IsAllProvidersFree());
            FullVersionChecker.InitFreeFull(eSessionProvider.ELM);
            FullVersionChecker.InitFreeFull(eSessionProvider.Active_Directory);
            Assert.False(FullVersionChecker.IsProividerFullVersion(eSessionProvider.ELM));
            Assert.True(FullVersionChecker.IsAllProvidersFree());
            string[] names = FullVersionChecker.GetFreeOrExpiredProviderNames().Split(new[] { " or " }, System.StringSplitOptions.None);
            Assert.Equal(new[] { "Event Log Manager", Shared_Methods.GetProviderProductCode(eSessionProvider.Active_Directory) }, names.OrderBy(n => n != "Event Log Manager"));
        }

        [Fact]
        public void ManagedObjectNamesEncodeToFileNamesAndBack()
        {
            string name = @"corp.local\Servers: ""Main"" 100%";
            string encoded = Shared_Methods.ConvertNormalToEncodedManObjName(name);
            Assert.Equal(-1, encoded.IndexOfAny(@"\/:*?""<>|".ToCharArray()));
            Assert.Equal(name, Shared_Methods.ConvertEncodedManObjNameToNormal(encoded));
        }

        [Fact]
        public void EncryptedSecretsDecryptWithTheirAlgorithm()
        {
            string secret = EllaVanEncription.Encrypt("smtp password");
            Assert.Equal("smtp password", EllaVanEncription.Decrypt(secret));
            Assert.Equal("smtp password", EllaVanEncription.Decrypt(secret, EllaVanEncryptionAlgorithmTypes.AES_FIPS));
            string result;
            Assert.False(EllaVanEncription.TryDecrypt(secret, EllaVanEncryptionAlgorithmTypes.TripleDES, out result) && result == "smtp password");
            Assert.False(EllaVanEncription.TryDecrypt("not base64!", EllaVanEncryptionAlgorithmTypes.TripleDES, out result));
        }
    }
}
