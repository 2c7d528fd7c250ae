using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Persistent link to the Google Play Games ranking board, shared across scenes.
/// </summary>
public class LeaderboardController : MonoBehaviour
{
    private static LeaderboardController instance = null;

    public static LeaderboardController Instance
    {
        get { return instance; }
    }

    void Start()
    {
        // Kept as AudioController is: the first instance survives scene loads, later copies
        // destroy themselves.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    public void showLeaderBoardsUI()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGSIds.leaderboard_brain_on_the_line_ranking);
    }
}
