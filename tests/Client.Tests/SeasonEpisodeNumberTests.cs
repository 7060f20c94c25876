using System.Linq;
using Assets.Scripts.Components.RescrapView;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The rescrap view reads the season and episode of a TV show file from its name.
    /// </summary>
    public class SeasonEpisodeNumberTests
    {
        [Fact]
        public void ParseNumbers_ReadsSeasonAndEpisodeFromAFileName()
        {
            var found = SeasonEpisodeNumber.ParseNumbers("The.Show.S02E07.1080p.mkv");

            Assert.True(found[0].TryParse(out var season, out var episode));
            Assert.Equal((2, 7), (season, episode));
        }

        [Fact]
        public void ParseNumbers_ExpandsAnEpisodeRangeOnce()
        {
            var found = SeasonEpisodeNumber.ParseNumbers("Show 1x02-04 1x03");

            Assert.Equal(new[] { "2", "3", "4" }, found.Select(k => k.Episode).ToArray());
            Assert.All(found, k => Assert.Equal("1", k.Season));
        }
    }
}
