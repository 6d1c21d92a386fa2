using System;
using Xunit;

namespace penztardotnet.Tests
{
    public class AdatokTests
    {
        [Fact]
        public void Computed_members_and_the_posting_record_reset()
        {
            Assert.Equal(70m, new PBEgyenleg { T = 100m, K = 30m }.E);
            var a = new TWin32FeladAdat { tip = 1, S20 = "T", S60 = 5.0, Afadat = DateTime.Today };
            a.init();
            Assert.True(a.tip == 0 && a.S20 == "" && a.S60 == 0.0 && a.Afadat == DateTime.MinValue);
        }
    }
}
