// Stand-in for the Google Play Games plug-in (sign-in and ranking boards), not rebuilt: it prints
// the board it would show.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log("Leaderboard " + leaderboardId);
        }
    }
}
