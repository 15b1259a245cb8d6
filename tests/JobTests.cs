using WcfSolvalioLibrary;
using Xunit;

namespace Tests
{
    public class JobTests
    {
        private readonly Process p = new Process();

        public JobTests()
        {
            Db.Reset();
        }

        [Fact]
        public void GetDeviceInfo()
        {
            Result r = p.GetDeviceInfo("PIN1");
            Assert.Equal("OK", r.Title);
            Assert.Equal("{\"cid\":\"1\",\"cname\":\"Cust One\",\"cprolen\":\"8\",\"assetid\":\"100\",\"bbid\":\"BB100\"}", r.Detail[0]);
            Assert.Equal("Pin is not existing in system.", p.GetDeviceInfo("PIN9").Detail[0]);
        }
    }
}
