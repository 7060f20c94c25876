/*
 * Extracts season/episode pairs from a file name by running five patterns in turn, from the range
 * form down to the loosest digit form. Each pair is kept once, with the first pattern that finds
 * it supplying DataFound. Numbers stay strings; TryParse turns a pair into integers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Assets.Scripts.Components.RescrapView
{
    public class SeasonEpisodeNumber
    {
        public string Episode;
        public string Season;
        public string DataFound;
        
        /// <summary>
        /// Try parse
        /// </summary>
        /// <param name="seasonPos"></param>
        /// <param name="episodePos"></param>
        /// <returns></returns>
        public bool TryParse(out int seasonPos, out int episodePos)
        {
            seasonPos = 0;
            episodePos = 0;

            // False if either part is not an integer; because of the short-circuit, a bad season
            // leaves episodePos at 0.
            return int.TryParse(Season, out seasonPos) && int.TryParse(Episode, out episodePos);
        }

        /// <summary>
        /// Find Season and episdode number
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public static SeasonEpisodeNumber[] ParseNumbers(string title)
        {
            var result = new List<SeasonEpisodeNumber>();
            // Range form such as "1x02-04", which yields episodes 2, 3 and 4 of season 1; leading
            // zeros are dropped. It uses the same null guard as the later patterns.
            var m = Regex.Match(title ?? string.Empty, @"0*(\d+)[xX]0*(\d+)-0*(\d+)");
            while (m.Success)
            {
                var StartEp = int.Parse(m.Result("$2"));
                // A reversed range such as "1x05-02" adds no entries because the loop never runs;
                // a digit run too large for int makes int.Parse throw.
                var EndEp = !string.IsNullOrWhiteSpace(m.Result("$3")) ? int.Parse(m.Result("$3")) : StartEp;
                for (var i = StartEp; i <= EndEp; i++)
                {
                    var newOne = new SeasonEpisodeNumber
                    {
                        Season = m.Result("$1"),
                        Episode = i.ToString(),
                        DataFound = m.Value
                    };
                    // Pairs already present are skipped, so overlapping ranges add each episode
                    // once.
                    if (result.Any(k => k.Season == newOne.Season && k.Episode == newOne.Episode))
                        continue;
                    result.Add(newOne);
                }

                m = m.NextMatch();
            }
            // S-prefixed form with an E before the episode number.
            m = Regex.Match(title ?? string.Empty, @"[sS]0*([0-9]+)[\s-_]*[eE]0*([0-9]+)");
            while (m.Success)
            {
                var newOne = new SeasonEpisodeNumber
                {
                    Season = m.Result("$1"),
                    Episode = m.Result("$2"),
                    DataFound = m.Value
                };
                if (!result.Any(k => k.Season == newOne.Season && k.Episode == newOne.Episode))
                    result.Add(newOne);
                m = m.NextMatch();
            }

            // Single "1x02" form; inside a range it yields the range's first pair, which is then
            // skipped as a duplicate.
            m = Regex.Match(title ?? string.Empty, @"0*([0-9]+)[xX]0*([0-9]+)");
            while (m.Success)
            {
                var newOne = new SeasonEpisodeNumber
                {
                    Season = m.Result("$1"),
                    Episode = m.Result("$2"),
                    DataFound = m.Value
                };
                if (!result.Any(k => k.Season == newOne.Season && k.Episode == newOne.Episode))
                    result.Add(newOne);
                m = m.NextMatch();
            }

            // Matches "1e02" and also the digits of an S-prefixed marker, which give the same pair
            // and are skipped.
            m = Regex.Match(title ?? string.Empty, @"0*([0-9]+)[eE]0*([0-9]+)");
            while (m.Success)
            {
                var newOne = new SeasonEpisodeNumber
                {
                    Season = m.Result("$1"),
                    Episode = m.Result("$2"),
                    DataFound = m.Value
                };
                if (!result.Any(k => k.Season == newOne.Season && k.Episode == newOne.Episode))
                    result.Add(newOne);
                m = m.NextMatch();
            }

            // Loosest form: a one- or two-digit season then a two-digit episode between
            // separators; the episode keeps its leading zero, so "05" is not the same string as
            // "5".
            m = Regex.Match(title ?? string.Empty, @"[\s-_]+([0-1]?[0-9])[\s-_]*([0-9][0-9])[\s-_]+");
            while (m.Success)
            {
                var newOne = new SeasonEpisodeNumber
                {
                    Season = m.Result("$1"),
                    Episode = m.Result("$2"),
                    DataFound = m.Value
                };
                if (!result.Any(k => k.Season == newOne.Season && k.Episode == newOne.Episode))
                    result.Add(newOne);
                m = m.NextMatch();
            }

            // With no equality defined by the class, Distinct compares references; repeated pairs
            // are already kept out by the checks above.
            return result.Distinct().ToArray();
        }
    }
}
