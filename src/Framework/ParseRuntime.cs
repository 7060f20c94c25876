using System.Text.RegularExpressions;

namespace Assets.Scripts.Framework
{
    /// <summary>
    /// Reads a duration written by MediaInfo into whole seconds.
    /// </summary>
    public static class ParseRuntime
    {
        private static readonly Regex ClockForm = new Regex(@"^\s*(\d+):(\d{1,2}):(\d{1,2})");
        private static readonly Regex UnitPart = new Regex(@"(\d+)\s*(ms|mn|min|h|s)(?![a-z])", RegexOptions.IgnoreCase);

        /// <summary>
        /// Accepts the "1 h 52 min", "1h 52mn", "52 min 3 s" forms and the "01:52:03.040" form;
        /// milliseconds are dropped. Gives null for a blank text or one with no duration in it.
        /// </summary>
        public static int? ParseRun(string duration)
        {
            if (string.IsNullOrWhiteSpace(duration))
            {
                return null;
            }

            var clock = ClockForm.Match(duration);
            if (clock.Success)
            {
                return int.Parse(clock.Groups[1].Value) * 3600 + int.Parse(clock.Groups[2].Value) * 60 + int.Parse(clock.Groups[3].Value);
            }

            var parts = UnitPart.Matches(duration);
            if (parts.Count == 0)
            {
                return null;
            }

            var seconds = 0;
            foreach (Match part in parts)
            {
                var value = int.Parse(part.Groups[1].Value);
                switch (part.Groups[2].Value.ToLowerInvariant())
                {
                    case "h":
                        seconds += value * 3600;
                        break;
                    case "mn":
                    case "min":
                        seconds += value * 60;
                        break;
                    case "s":
                        seconds += value;
                        break;
                }
            }
            return seconds;
        }
    }
}
