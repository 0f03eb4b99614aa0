// Stand-in for the YoutubeExtractor video asset: no network; RequestVideo records the request and returns
// the address it was given, for the host's movie player.
namespace YoutubeExtractor
{
    public class YoutubeVideo
    {
        public static readonly YoutubeVideo Instance = new YoutubeVideo();

        public int requestCount;
        public string lastUrl;
        public int lastQuality;

        public string RequestVideo(string url, int quality)
        {
            requestCount++;
            lastUrl = url;
            lastQuality = quality;
            return url;
        }
    }
}
