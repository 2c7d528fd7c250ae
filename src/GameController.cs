/*
 * Runs one level in the Game scene. Start reads CurrentLevel from PlayerPrefs, places the two
 * balls, shows the matching level object and fades the screen in. ActiveBall switches the balls
 * and active sleeping platforms to dynamic physics. Win or GameOver then fade to the result menu
 * through Wingame. Next, Replay and HomeClick fade to black and load a scene. Next saves the
 * incremented level first, so the reloaded scene opens on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public GameObject ball1;
    public GameObject ball2;
    /// <summary>
    /// These arrays and levelList are indexed by currentLevel - 1, so each needs an entry for every
    /// level that can be selected.
    /// </summary>
    public Vector3[] posBall1;
    public Vector3[] posBall2;
    public GameObject[] levelList;
    public GameObject winMenu;
    public Image fading;
    public Button nextLevel;
    public ParticleSystem loveParticle;
    public Text levelText;
    public bool isWin;
    public int levelMax;
    public GameObject levelsPanel;
    public GameObject buttonHome;
    public GameObject buttonReplay;
    public GameObject buttonPlay;
    public GameObject disableDraw;
    public GameObject[] listPlatformSleep;
    public Text passText;

    /// <summary>
    /// One-based level number; 1 when nothing has been saved.
    /// </summary>
    private int currentLevel = 1;

    /// <summary>
    /// Overwritten in Start by each newly loaded Game scene instance.
    /// </summary>
    public static GameController instance { get; set; }
    private void Start()
    {
        instance = this;
        currentLevel = PlayerPrefs.GetInt("CurrentLevel", 1);
        StartCoroutine(FadeInStart());
        SetLevel();
        isWin = false;
        // Levels 65 to 100 inclusive move disableDraw 2 units right; on tall screens CheckScreen
        // then applies its own offset on top.
        if (currentLevel >= 65 && currentLevel <= 100)
        {
            disableDraw.transform.position += new Vector3(2f, 0f);
        }

        CheckScreen();

        AdsManager.Instance.HideBanner();
    }

    private void CheckScreen()
    {
        // Height divided by width: 1280x720 gives 0.5625 and keeps the layout, while 1024x768
        // gives 0.75 and shrinks and shifts the UI.
        float ratio = (float)Screen.height / Screen.width;
        if (ratio > 0.73f)
        {
            levelsPanel.transform.localScale -= new Vector3(0.2f, 0.2f, 0.2f);
            levelsPanel.transform.position -= new Vector3(0f, 1f, 0f);
            buttonHome.transform.localScale -= new Vector3(0.15f, 0.15f, 0.15f);
            buttonReplay.transform.localScale -= new Vector3(0.15f, 0.15f, 0.15f);
            buttonReplay.transform.position += new Vector3(0.1f, 0.1f, 0f);
            buttonHome.transform.position += new Vector3(0.4f, 0.1f, 0f);
            levelText.transform.localScale -= new Vector3(0.2f, 0.2f, 0.2f);
            disableDraw.transform.position -= new Vector3(0.2f, -2f, 0f);
            
        }
    }

    private void Update()
    {
    }

    public void SetLevel()
    {
        ball1.transform.localPosition = posBall1[currentLevel - 1];
        ball2.transform.localPosition = posBall2[currentLevel - 1];
        // Only the first 12 level objects are hidden, so levelList needs at least 12 entries.
        for (int i = 0; i < 12; i++)
        {
            levelList[i].SetActive(false);
        }

        levelList[currentLevel - 1].SetActive(true);

        levelText.text = "LEVEL " + currentLevel;
    }

    public void ActiveBall()
    {
        // The balls become Dynamic here so gravity starts moving them; sleeping platforms change
        // only if active in the hierarchy.
        ball1.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        ball2.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        for (int i = 0; i < listPlatformSleep.Length; i++)
        {
            if (listPlatformSleep[i].activeInHierarchy)
            {
                listPlatformSleep[i].GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            }
        }
    }

    public void Replay()
    {
        AdsManager.Instance.CheckAds();
        StartCoroutine(FadeOut(2));
    }



    public void Win(Vector3 pos)
    {
        loveParticle.transform.position = pos;
        loveParticle.Play();
        isWin = true;
        passText.text = "Level Completed";
        // ShowWinMenu is called by name 3 s later, so renaming it breaks the call without a
        // compile error.
        Invoke("ShowWinMenu", 3f);
    }

    void ShowWinMenu()
    {
        // Finishing level 5 sets "Level6" to 1, which LevelManager.FillList reads to unlock button
        // 6.
        PlayerPrefs.SetInt("Level" + (currentLevel + 1), 1);
        if (currentLevel == 90)
        {
        }
        StartCoroutine(Wingame());
    }

    public void GameOver()
    {
        // The coroutine runs until its first yield and then hands back, so the text and buttons
        // below are set before the menu appears.
        StartCoroutine(Wingame());
        passText.text = "Level Failed";
        nextLevel.gameObject.SetActive(false);
        buttonPlay.SetActive(true);
    }
    /// <summary>
    /// Shared by win and loss: alpha climbs in 20 steps of 0.05 to 1, the menu is shown at full
    /// black, then alpha drops back to about 0; Next is shown only for a win below levelMax.
    /// </summary>
    IEnumerator Wingame()
    {
        float alpha = 0;
        for (int i = 0; i < 20; i++)
        {
            alpha += 0.05f;
            fading.color = new Color(0f, 0f, 0f, alpha);
            yield return new WaitForSeconds(0.01f);
        }

        winMenu.SetActive(true);
        for (int i = 0; i < 20; i++)
        {
            alpha -= 0.05f;
            fading.color = new Color(0f, 0f, 0f, alpha);
            yield return new WaitForSeconds(0.01f);
        }

        if (isWin && currentLevel < levelMax)
        {
            nextLevel.gameObject.SetActive(true);
        }
    }

    public void Next()
    {
        AdsManager.Instance.CheckAds();
        // Saved before the fade so the reloaded scene's Start reads the new level.
        currentLevel++;
        PlayerPrefs.SetInt("CurrentLevel", currentLevel);
        StartCoroutine(FadeOut(2));
    }

    public void HomeClick()
    {
        AdsManager.Instance.CheckAds();
        StartCoroutine(FadeOut(1));
    }

    public void RankClick()
    {
        LeaderboardController.Instance.showLeaderBoardsUI();
    }

    public void ShareClick()
    {
        FindObjectOfType<NativeShare>().ShareScreenshotWithText("Try Now!");
    }

    /// <summary>
    /// Forty steps of 0.025 take alpha from 1 to about 0; the image is then disabled so it stops
    /// drawing over the level.
    /// </summary>
    IEnumerator FadeInStart()
    {
        float alpha = 1;
        for (int i = 0; i < 40; i++)
        {
            alpha -= 0.025f;
            fading.color = new Color(0f, 0f, 0f, alpha);
            yield return new WaitForSeconds(0.01f);
        }

        fading.gameObject.SetActive(false);
    }

    /// <summary>
    /// key 1 loads Home and key 2 reloads Game; any other value only darkens the screen.
    /// </summary>
    IEnumerator FadeOut(int key)
    {
        fading.gameObject.SetActive(true);
        float alpha = 0;
        for (int i = 0; i < 20; i++)
        {
            alpha += 0.05f;
            fading.color = new Color(0f, 0f, 0f, alpha);
            yield return new WaitForSeconds(0.01f);
        }

        if (key == 1)
        {
            SceneManager.LoadScene("Home");
        }
        else if (key == 2)
        {
            SceneManager.LoadScene("Game");
        }
    }

    /// <summary>
    /// Adds step to each axis five times, then subtracts it five times; names containing "Star" use
    /// 0.04, peaking 0.2 above the start scale.
    /// </summary>
    IEnumerator ScaleObject(GameObject obj)
    {
        Vector3 originScale = obj.transform.localScale;
        float step = 0.02f;
        if (obj.gameObject.name.Contains("Star"))
        {
            step += 0.02f;
        }

        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(0.01f);
            obj.transform.localScale = originScale + new Vector3(step, step, step);
            originScale = obj.transform.localScale;
        }

        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(0.01f);
            obj.transform.localScale = originScale + new Vector3(-step, -step, -step);
            originScale = obj.transform.localScale;
        }
    }
}
