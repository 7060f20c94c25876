/*
 * Data holder for one episode entry: season number, episode number, name and a selection flag.
 */
namespace Assets.Scripts.Business
{
    public class RescrapEpisodeEntity
    {
        public int SeasonNumber { get; set; }
        public int Number { get; set; }
        public string Name { get; set; }
        public bool Selected { get; set; }
    }
}
