using System.IO;
using Encryption.Keys;
using WcfSolvalioLibrary;
using Xunit;

namespace Tests
{
    public class CodeTests
    {
        [Fact]
        public void ScanCodeReadsTheProNumberThatGetBarCodeDrew()
        {
            Process p = new Process();
            Stream image = p.GetBarCode("23123100");
            Result r = p.GetCode(image);
            Assert.Equal("OK", r.Title);
            Assert.Equal(new[] { "23123100" }, r.Detail);
        }

        [Fact]
        public void KeyRoundTrip()
        {
            Key k = new Key();
            Assert.Equal("abc,1", k.Decryption(512, k.Encryption(512, "abc,1")));
        }
    }
}
