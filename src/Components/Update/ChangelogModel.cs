/*
 * Holds one changelog's title and its sections as plain strings.
 */
namespace Assets.Scripts.Components.Update
{
    public class ChangelogModel
    {
        public string Title { get; set; }
        public string Features { get; set; }
        public string Improvements { get; set; }
        public string Fixes { get; set; }
        public string Various { get; set; }
    }
}
