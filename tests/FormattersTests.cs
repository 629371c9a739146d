using dk.zenlalin.common;
using Xunit;

namespace tests
{
    public class FormattersTests
    {
        [Fact]
        public void PublicUrlKeepsOnlyTheBaseHost()
        {
            Assert.Equal("https://gw.example/public-document-log/abc", Formatters.FormatSentMessagePublicUrl("abc", "https://gw.example/some/path"));
            Assert.Null(Formatters.FormatSentMessagePublicUrl(" ", "https://gw.example/"));
            Assert.Equal("Ja", Formatters.FormatBool(true));
        }
    }
}
