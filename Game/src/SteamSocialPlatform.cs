/*
 * Implements Unity's ISocialPlatform over Steamworks as one lazily created instance, which
 * Activate installs as Social.Active so that Social calls land here. Authentication starts
 * nothing; it reports at once whether SteamManager has initialized. Achievements are set through
 * ReportProgress, and scores go to a leaderboard after an asynchronous lookup. The overlay methods
 * open Steam's achievements and stats pages. The loaders and leaderboard creation log an error and
 * answer with empty or false results.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

public class SteamSocialPlatform : ISocialPlatform {

    /// <summary>
    /// Created by the first read of Instance and kept for the rest of the process.
    /// </summary>
    private static SteamSocialPlatform sInstance = null;
    private SteamLocalUser mLocalUser;

    /// <summary>
    /// Private, so Instance is the only way to build one. The local user keeps a reference back to
    /// this platform for its own authentication and friend calls.
    /// </summary>
    private SteamSocialPlatform()
    {
        mLocalUser = new SteamLocalUser(this);
    }

    public static SteamSocialPlatform Instance
    {
        get 
        {
            if (sInstance == null)
            {
                sInstance = new SteamSocialPlatform();
            }
            return sInstance;        
        }
    }

    public static SteamSocialPlatform Activate()
    {
        // Unity's Social class forwards its calls to whatever Social.Active holds, so this
        // platform takes effect only after this line runs.
        Social.Active = Instance;
        Debug.Log("SteamSocialPlatform activated");
        return Instance;
    }

    #region ISocialPlatform

    /// <summary>
    /// The callback runs synchronously with the current state, and a null callback is skipped.
    /// </summary>
    public void Authenticate (ILocalUser user, Action<bool> callback)
    {
        if (callback != null)
        {
            callback(IsAuthenticated);
        }
    }

    public void Authenticate (ILocalUser user, Action<bool, string> callback)
    {
        if (callback != null)
        {
            callback(IsAuthenticated, null);
        }
    }

    public bool IsAuthenticated
    {
        get
        {
            return SteamManager.Initialized;
        }
    }

    public IAchievement CreateAchievement ()
    {
        return new SteamAchievement();
    }

    public ILeaderboard CreateLeaderboard ()
    {
        Debug.LogError("CreateLeaderboard not implemented");
        return null;
    }

    public bool GetLoading (ILeaderboard board)
    {
        Debug.LogError("GetLoading is not implemented.");
        return false;
    }

    /// <summary>
    /// Each loader from here on logs an error and, if a callback is given, answers it at once with
    /// an empty array or false.
    /// </summary>
    public void LoadAchievementDescriptions (Action<IAchievementDescription[]> callback)
    {
        Debug.LogError("LoadAchievementDescriptions is not implemented.");
        if (callback != null)
        {
            callback(new IAchievementDescription[0]);
        }
    }

    public void LoadAchievements (Action<IAchievement[]> callback)
    {
        Debug.LogError("LoadAchievements is not implemented.");
        if (callback != null)
        {
            callback(new IAchievement[0]);
        }
    }

    public void LoadFriends (ILocalUser user, Action<bool> callback)
    {
        Debug.LogError("LoadFriends is not implemented.");
        if (callback != null)
        {
            callback(false);
        }
    }

    public void LoadScores (ILeaderboard board, Action<bool> callback)
    {
        Debug.LogError("LoadScores is not implemented.");
        if (callback != null)
        {
            callback(false);
        }
    }

    public void LoadScores (string leaderboardID, Action<IScore[]> callback)
    {
        Debug.LogError("LoadScores is not implemented.");
        if (callback != null)
        {
            callback(new IScore[0]);
        }
    }

    public void LoadUsers (string[] userIDs, Action<IUserProfile[]> callback)
    {
        Debug.LogError("LoadUsers is not implemented.");
        if (callback != null)
        {
            callback(new IUserProfile[0]);
        }
    }

    public void ReportProgress (string achievementID, double progress, Action<bool> callback)
    {
        // Progress below the threshold still reports true: 50.0 leaves Steam untouched and the
        // callback gets true. 100.0 sets the achievement, stores stats and passes on
        // SetAchievement's result.
        bool result = true;
        // Steam achievements either exist or they don't, no percentages
        if (progress >= 99.9)
        {
            result = Steamworks.SteamUserStats.SetAchievement(achievementID);
            // StoreStats sends the locally set achievement on to Steam; without it the change
            // would stay in the local stats only.
            Steamworks.SteamUserStats.StoreStats();
        }
        if (callback != null)
        {
            callback(result);
        }
    }

    /// <summary>
    /// The score is captured in the lambda and uploaded only after the asynchronous leaderboard
    /// lookup completes; the callback then hears whether it was uploaded.
    /// </summary>
    public void ReportScore (long score, string board, Action<bool> callback)
    {
        Steamworks.CallResult<Steamworks.LeaderboardFindResult_t>.APIDispatchDelegate call = (Steamworks.LeaderboardFindResult_t findResult, bool ioFailure) => OnLeaderboardFindResult(findResult, ioFailure, score, callback);
        var findCall = Steamworks.CallResult<Steamworks.LeaderboardFindResult_t>.Create(call);
        // Set binds the call result to the handle that FindLeaderboard returns.
        // OnLeaderboardFindResult runs when Steamworks dispatches that result, not during this
        // call.
        findCall.Set(Steamworks.SteamUserStats.FindLeaderboard(board));
    }

    /// <summary>
    /// ioFailure is the second argument from the call result; the score is uploaded only when the
    /// lookup did not fail and found the board. KeepBest keeps the higher of the old and new
    /// scores, and the score is narrowed to int.
    /// </summary>
    private void OnLeaderboardFindResult(Steamworks.LeaderboardFindResult_t result, bool ioFailure, long score, Action<bool> callback)
    {
        bool found = !ioFailure && result.m_bLeaderboardFound != 0;
        if (found)
        {
            // A null detail array with a count of 0 uploads the score alone.
            Steamworks.SteamUserStats.UploadLeaderboardScore(result.m_hSteamLeaderboard, Steamworks.ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, (int)score, null, 0);
        }
        else
        {
            Debug.LogError("OnLeaderboardFindResult failed");
        }
        // The callback reports whether the board was found and the upload requested, not whether
        // the upload itself completed.
        if (callback != null)
        {
            callback(found);
        }
    }

    public void ShowAchievementsUI ()
    {
        Steamworks.SteamFriends.ActivateGameOverlay("Achievements");
    }

    public void ShowLeaderboardUI ()
    {
        // The leaderboard UI opens the overlay's stats page.
        Steamworks.SteamFriends.ActivateGameOverlay("Stats");
    }

    public ILocalUser localUser
    {
        get
        {
            return mLocalUser;
        }
    }

	#endregion
}
