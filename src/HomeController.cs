/*
 * Drives the Home scene. On Start it caps the frame rate at 60, fades in and shrinks the UI on
 * taller screens. It then asks AudioController to restore the mute icons and wire the music
 * button. PlayClick and HomeClick move between the home panel and level selection by fading to
 * black, swapping panels at full darkness and fading back. The other buttons play the click and
 * pass on to sharing, rating, the store page or the leaderboard.
 */
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;

public class HomeController : MonoBehaviour
{
    public GameObject homePanel;
    public GameObject levelManager;
    public GameObject logo;
    public Image fading;
    private int stars;
    private int coin;
    private int hints;
    public GameObject buttons;
    public GameObject buttonHome;
    public GameObject listLevel;

    void Start()
    {
        Application.targetFrameRate = 60;
        StartCoroutine(FadeInStart());
        CheckScreen();
        // Needed on every Home load because the icons and music button are new objects in each
        // loaded scene.
        AudioController.Instance.LoadImage();
    }

    private void CheckScreen()
    {
        float ratio = (float)Screen.height / Screen.width;
        // Same 0.73 height-to-width threshold as the Game scene, with smaller reductions.
        if (ratio > 0.73f)
        {
            buttons.transform.localScale -= new Vector3(0.1f, 0.1f, 0.1f);
            buttonHome.transform.localScale -= new Vector3(0.1f, 0.1f, 0.1f);
            listLevel.transform.localScale -= new Vector3(0.3f, 0.3f, 0.3f);
            logo.transform.localScale -= new Vector3(0.04f, 0.04f, 0.04f);
        }
    }

    public void PlayClick()
    {
        AudioController.Instance.ButtonClick();
        logo.SetActive(false);
        // key 1 in FadeIn hides the home panel and shows level selection.
        StartCoroutine(FadeIn(1));
    }

    public void HomeClick()
    {
        AdsManager.Instance.CheckAds();
        logo.SetActive(true);
        AudioController.Instance.ButtonClick();
        StartCoroutine(FadeIn(2));
    }

    public void ShareClick()
    {
        AudioController.Instance.ButtonClick();
        FindObjectOfType<NativeShare>().ShareScreenshotWithText("Try Now!");
    }

    public void RateClick()
    {
        AudioController.Instance.ButtonClick();
        DataSetting.instance.RateGame();
    }

    public void MoregameClick()
    {
        AudioController.Instance.ButtonClick();
        Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
    }

    public void LBClick()
    {
        AudioController.Instance.ButtonClick();
        LeaderboardController.Instance.showLeaderBoardsUI();
    }

    /// <summary>
    /// Twenty steps of 0.05 lower alpha from 1 to about 0; unlike the Game scene version, the image
    /// stays active.
    /// </summary>
    IEnumerator FadeInStart()
    {
        float alpha = 1;
        for (int i = 0; i < 20; i++)
        {
            alpha -= 0.05f;
            fading.color = new Color(0f, 0f, 0f, alpha);
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Starts from the current alpha and lowers it by 0.1 ten times.
    /// </summary>
    IEnumerator FadeOut()
    {
        float alpha = fading.color.a;
        for (int i = 0; i < 10; i++)
        {
            alpha -= 0.1f;
            fading.color = new Color(0f, 0f, 0f, alpha);
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// The panels swap at full black, between the darkening and lightening loops, so the change is
    /// hidden.
    /// </summary>
    IEnumerator FadeIn(int key)
    {
        float alpha = 0;
        for (int i = 0; i < 20; i++)
        {
            alpha += 0.05f;
            fading.color = new Color(0f, 0f, 0f, alpha);
            yield return new WaitForSeconds(0.01f);
        }

        if (key == 1)
        {
            homePanel.SetActive(false);
            levelManager.SetActive(true);
        }
        else if (key == 2)
        {
            homePanel.SetActive(true);
            levelManager.SetActive(false);
        }

        for (int i = 0; i < 20; i++)
        {
            alpha -= 0.05f;
            fading.color = new Color(0f, 0f, 0f, alpha);
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void NextChar(int currentChar)
    {
        // Stores the given index under "CurrentPlayer".
        PlayerPrefs.SetInt("CurrentPlayer", currentChar);
    }
}
