/*
 * Holds the number text, colour image and lock image of one level-select button, which
 * LevelManager fills in.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
	public Text levelText;
	public Image levelColor;
	public Image levelLock;
}
