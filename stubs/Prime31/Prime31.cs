// Stand-ins for the Prime31 phone plug-ins (Game Center, ad banners, phone services): sign-in,
// ad and phone services are not rebuilt. Each call is logged; there are no localized strings.
using UnityEngine;

public static class GameCenterBinding
{
    public static void showAchievements() => Debug.Log("GameCenterBinding.showAchievements");
    public static void reportAchievement(string identifier, float percentComplete) =>
        Debug.Log("GameCenterBinding.reportAchievement " + identifier + " " + percentComplete);
    public static void reportScore(long score, string leaderboardId) =>
        Debug.Log("GameCenterBinding.reportScore " + score + " " + leaderboardId);
}

public static class AdBinding
{
    public static void createAdBanner(bool bannerOnBottom) => Debug.Log("AdBinding.createAdBanner " + bannerOnBottom);
    public static void destroyAdBanner() => Debug.Log("AdBinding.destroyAdBanner");
}

public static class EtceteraBinding
{
    public static string getCurrentLanguage()
    {
        Debug.Log("EtceteraBinding.getCurrentLanguage");
        return "en";
    }
    public static string getLocalizedString(string key, string language)
    {
        Debug.Log("EtceteraBinding.getLocalizedString " + key + " " + language);
        return "";
    }
    public static void askForReview(int launchesUntilPrompt, int hoursUntilPrompt, string title, string message, string url) =>
        Debug.Log("EtceteraBinding.askForReview " + launchesUntilPrompt + " " + hoursUntilPrompt);
}
