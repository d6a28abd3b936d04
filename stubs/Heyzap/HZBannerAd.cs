// Stand-in for the Heyzap ads plugin's banner: there is no ad service here, hiding only says so.
using System;

public static class HZBannerAd
{
    public static void hide() => Console.WriteLine("Banner ad hidden");
}
