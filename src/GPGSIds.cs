/// <summary>
/// Holds the Google Play Games leaderboard identifier as a string constant.
/// </summary>
public static class GPGSIds
{
		public const string leaderboard_brain_on_the_line_ranking = "LEADERBOARD_ID";
}
