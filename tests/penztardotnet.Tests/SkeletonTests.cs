using Xunit;

namespace penztardotnet.Tests
{
    public class SkeletonTests
    {
        [Fact]
        public void Md5AddSecret_gives_the_hex_digest()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", dotnetcommon.strproc.Md5AddSecret("abc"));
        }
    }
}
