using Assets.Scripts.Framework;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// MediaInfo durations become a runtime in seconds; theme numbers read the same in every
    /// culture.
    /// </summary>
    public class ParseHelpersTests
    {
        [Theory]
        [InlineData("1 h 52 min", 6720)]
        [InlineData("1h 38mn", 5880)]
        [InlineData("3 min 24 s", 204)]
        [InlineData("45 s 120 ms", 45)]
        [InlineData("01:52:03.040", 6723)]
        public void ParseRun_ReadsMediaInfoDurations(string duration, int seconds)
        {
            Assert.Equal(seconds, ParseRuntime.ParseRun(duration));
        }

        [Theory]
        [InlineData("")]
        [InlineData("unknown")]
        public void ParseRun_GivesNullWithoutADuration(string duration)
        {
            Assert.Null(ParseRuntime.ParseRun(duration));
        }

        [Fact]
        public void Compute_AcceptsPointOrComma()
        {
            Assert.Equal(0.5f, ParseFloat.Compute("0.5"));
            Assert.Equal(0.5f, ParseFloat.Compute("0,5"));
        }
    }
}
