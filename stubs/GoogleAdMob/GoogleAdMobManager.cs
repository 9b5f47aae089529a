// Stand-in for the Google AdMob ad service: there are no ads, so ShowVideo shows nothing.
public class GoogleAdMobManager
{
    public static GoogleAdMobManager Instance { get; } = new GoogleAdMobManager();

    public void ShowVideo() { }
}
