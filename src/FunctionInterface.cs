/*
 * Forwards game requests to Java methods on the current Android activity and reads back
 * ad-readiness answers. Every static method first checks the platform. On Android it takes
 * UnityPlayer.currentActivity and calls one named Java method, passing any values as strings.
 * Elsewhere the void methods do nothing and the readiness queries return false. Most show-ad calls
 * also stop early when GlobalVariable.adStatus is false. VideoCompleted is the one instance
 * method: Unity delivers the activity's reply to it, and it raises a game event.
 */
using UnityEngine;

public class FunctionInterface : MonoBehaviour {

    public FunctionInterface()
    {
    }
    /// <summary>
    /// Asks the activity to run its login method. The call returns nothing to C#, so any outcome
    /// has to reach the game some other way.
    /// </summary>
    public static void LoginFacebook()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Each call builds a new AndroidJavaClass and fetches the static currentActivity
            // again, so no Java reference is kept between calls. The same three steps repeat in
            // every Android branch in this class.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("isLogin");
        }
    }



    public static void ExitGame()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("Back");
        }
    }



    /// <summary>
    /// Both values are passed as strings in an object array, payCode first and price second. The
    /// Java method name and parameter order must match this exactly, or the call fails at run time.
    /// </summary>
    public static void Pay(string payCode, string price)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("pay",new object[]{ payCode, price });
        }
    }
    
    /// <summary>
    /// MenuManager.InitData calls this once, on the login day when the stored day count reaches
    /// exactly 2.
    /// </summary>
    public static void TrackTomorrowTurnOn()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("TomorrowTurnOn");
        }
    }

    /// <summary>
    /// MenuManager.InitData calls this once, on the login day when the stored day count reaches
    /// exactly 5.
    /// </summary>
    public static void TrackFiveDaysTurnOn()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("FiveDaysTurnOn");
        }
    }



    /// <summary>
    /// The score is turned into a string first, so the Java side receives a String rather than an
    /// int.
    /// </summary>
    public static void SubmitScore(int score)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("submitScoreByScore",new object[] { score.ToString() });
        }
    }

    /// <summary>
    /// The win count is sent as a string to a second leaderboard method, kept apart from the score
    /// board used by SubmitScore.
    /// </summary>
    public static void SubmitScoreByVs(int wins)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("submitScoreByVs", new object[] { wins.ToString() });
        }
    }



    /// <summary>
    /// Opens the score leaderboard. MenuManager.ShowRankScore calls it after the button sound.
    /// </summary>
    public static void ShowRank()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("showRankByScore");
        }
    }

    public static void ShowRankByVs()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("showRankByVs");
        }
    }




    /// <summary>
    /// When adStatus is false this returns before the platform check, so no banner is requested on
    /// any platform.
    /// </summary>
    public static void ShowBanner()
    {
        if (!GlobalVariable.adStatus) return;
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("showBanner");
        }

    }

    /// <summary>
    /// Hiding is not gated by adStatus, so a banner shown earlier can still be removed after ads
    /// are turned off. MenuManager.Start calls this when the lobby opens.
    /// </summary>
    public static void HideBanner()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("hideBanner");
        }
    }


    /// <summary>
    /// Each interstitial method below uses a different Java method per screen, and all of them are
    /// skipped while adStatus is false.
    /// </summary>
    public static void ShowInterstitialForHomepage()
    {
        if (!GlobalVariable.adStatus) return;
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("showInterstitialForHomepage");
        }
    }


    public static void ShowInterstitialForGamePage()
    {
        if (!GlobalVariable.adStatus) return;
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("showInterstitialForGamePage");
        }
    }


    public static void ShowInterstitialForPause()
    {
        if (!GlobalVariable.adStatus) return;
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("showInterstitialForPausePage");
        }
    }



    public static void ShowNativeAd()
    {
        if (!GlobalVariable.adStatus) return;
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("showNative");
        }
    }

    /// <summary>
    /// Like HideBanner, this ignores adStatus so a native ad can always be hidden.
    /// </summary>
    public static void HideNativeAd()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("hideNative");
        }
    }


    /// <summary>
    /// Unlike the other show methods, this one does not check adStatus.
    /// </summary>
    public static void ShowMoreAD()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("showMoreAd");
        }
    }

    /// <summary>
    /// Only the exact, case-sensitive string "true" counts as ready. Any other reply, including
    /// null, gives false.
    /// </summary>
    public static bool GetMoreAdStatus()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            string msg = jo.Call<string>("moreAdIsReady");
            if (msg == "true") return true;
            else return false;

        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Uses the same rule: only the exact reply "true" means the native ad is ready.
    /// </summary>
    public static bool GetNativeAdStatus()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            string msg = jo.Call<string>("nativeAdIsReady");
            if (msg == "true") return true;
            else return false;

        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// videoMsg is a tag that is passed through to Java. MenuManager.WatchVideo sends "Gift", and
    /// VideoCompleted checks for that same tag to grant the reward. This call is not gated by
    /// adStatus.
    /// </summary>
    public static void ShowVideoAD(string videoMsg)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("showVideo",videoMsg);
        }
    }

    /// <summary>
    /// The activity sends this to the object named FunctionInterface with the tag of a video watched to
    /// the end.
    /// </summary>
    public void VideoCompleted(string videoMsg)
    {
        // Only the "Gift" tag raises GiftVideoCompleted, which MenuManager.RefreshGiftReward
        // handles. Any other tag is ignored.
        if (videoMsg == "Gift") EventsManage.GetInstance().TriigerEvent(EventsKey.GiftVideoCompleted, null);
    }

    /// <summary>
    /// Returns true only when the Java method replies with the exact string "true". On non-Android
    /// platforms it always returns false.
    /// </summary>
    public static bool GetVideoAdStatus()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            string msg = jo.Call<string>("videoAdIsReady");
            if (msg == "true")
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        else
        {
            return false;
        }
    }

}
