using UnityEngine;

/// <summary>
/// Home scene settings object; sends the player to the game's store page to rate it.
/// </summary>
public class DataSetting : MonoBehaviour
{
    public static DataSetting instance { get; set; }

    void Start()
    {
        instance = this;
    }

    public void RateGame()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=PACKAGE_NAME");
    }
}
