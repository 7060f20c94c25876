// Stands in for libvideo (namespace VideoLibrary), which no registry serves here. It would read
// YouTube's pages, which this machine cannot reach: GetVideo finds no video and gives null, the
// case its caller already handles.
namespace VideoLibrary
{
    public class YouTube
    {
        public static YouTube Default { get; } = new YouTube();

        public Video GetVideo(string videoUri)
        {
            return null;
        }
    }

    public class Video
    {
        public string Uri { get; set; }
    }
}
