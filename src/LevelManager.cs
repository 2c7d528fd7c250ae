/*
 * Builds the level selection grid. Start marks level 1 unlocked, adds 105 Level entries and
 * collects button cells, in hierarchy order, from each panelLevel child named with "LevelBoard".
 * FillList then labels each cell with a zero-padded number, alternates blue and pink sprites, and
 * locks or unlocks it from the "Level"+n pref. Clicking an unlocked button saves its number as
 * CurrentLevel and loads Game.
 */
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class LevelManager : MonoBehaviour
{
    [System.Serializable]
    public class Level
    {
        public string levelText;
        public int unlock;
        public bool isInteracthable;
    }

    public List<Level> levelList;

    public GameObject[] buttonLevelList;
    public Sprite blueImage;
    public Sprite pinkImage;
    public GameObject panelLevel;

    // Start is called before the first frame update
    void Start()
    {
        PlayerPrefs.SetInt("Level1", 1);
        // Entries are appended to the list, so any entries set in the Inspector come first and
        // raise the count above 105.
        for (int i = 1; i <= 105; i++)
        {
            Level item = new Level();
            item.levelText = i.ToString();
            levelList.Add(item);
        }

        // Sized to the list: more cells than entries makes the next line throw, fewer leaves null
        // slots that FillList then dereferences.
        buttonLevelList = new GameObject[levelList.Count];
        int cnt = 0;
        foreach (Transform child in panelLevel.transform)
        {
            if (child.gameObject.name.Contains("LevelBoard"))
            {
                foreach (Transform cell in child)
                {
                    buttonLevelList[cnt] = cell.gameObject;
                    cnt++;
                }
            }
        }

        FillList();
    }

    void FillList()
    {
        for (int i = 1; i <= levelList.Count; i++)
        {
            LevelButton levelButton = buttonLevelList[i - 1].GetComponent<LevelButton>();
            // Pads to three digits: 7 becomes "007", 42 becomes "042", 105 stays "105".
            if (i < 10)
            {
                levelButton.levelText.text = "00";
            }
            else if (i < 100)
            {
                levelButton.levelText.text = "0";
            }
            else
            {
                levelButton.levelText.text = string.Empty;
            }

            levelButton.levelText.text += levelList[i - 1].levelText;

            if (i % 2 == 0) //even number
            {
                levelButton.levelColor.sprite = pinkImage;
            }
            else //odd number
            {
                levelButton.levelColor.sprite = blueImage;
            }

            // A missing key reads as 0, so only levels set to 1 by a win or by Start unlock.
            if (PlayerPrefs.GetInt("Level" + i) == 1)
            {
                levelButton.levelLock.gameObject.SetActive(false);
                levelList[i - 1].isInteracthable = true;
            }
            else
            {
                levelButton.levelLock.gameObject.SetActive(true);
                levelList[i - 1].isInteracthable = false;
            }

            levelButton.GetComponent<Button>().interactable = levelList[i - 1].isInteracthable;

            // The lambda reads the button's text at click time, and int.Parse("007") gives 7 for
            // LevelClick.
            buttonLevelList[i - 1].GetComponent<Button>().onClick.AddListener(() => LevelClick(levelButton.levelText.text));
        }
    }

    void LevelClick(string text)
    {
        AudioController.Instance.ButtonClick();
        int result = int.Parse(text);

        // The Game scene's Start reads this value to pick the level.
        PlayerPrefs.SetInt("CurrentLevel", result);
        SceneManager.LoadScene("Game");
    }
}
