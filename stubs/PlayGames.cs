// Stand-in for the Google Play Games plug-in, which can't be had here.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        // Makes Play Games the service behind UnityEngine.Social; here Social's stand-in is that
        // service already.
        public static void Activate() { }
    }
}
