using UnityEngine;

/// <summary>
/// The gameplay HUD: booster counts, game time, the 3-2-1 count, and the pause, win and lose
/// panels. Buttons on the panels call GameplayController.
/// </summary>
public class IngameUIController : MonoBehaviour
{
    public UILabel healBooster;
    public UILabel shieldBooster;
    public UILabel buffBooster;
    public UILabel weaponBooster;

    public UILabel lbTime;
    public UILabel lbCount;

    public GameObject pausePanel;
    public GameObject winPanel;
    public GameObject[] stars;
    public GameObject losePanel;
    public UILabel lbLoseInfo;

    public void SetBoosters(int heal, int shield, int buff, int weapon)
    {
        healBooster.text = "x" + heal;
        shieldBooster.text = "x" + shield;
        buffBooster.text = "x" + buff;
        weaponBooster.text = "x" + weapon;
    }

    public void ShowTime(int seconds)
    {
        lbTime.text = (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }

    /// <summary>
    /// 0 or less hides the count.
    /// </summary>
    public void ShowCount(int count)
    {
        lbCount.gameObject.SetActive(count > 0);
        lbCount.text = count.ToString();
    }

    public void ShowPause(bool show)
    {
        pausePanel.SetActive(show);
    }

    public void ShowWin(int star)
    {
        winPanel.SetActive(true);
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < star);
        }
    }

    public void ShowLose(string info)
    {
        losePanel.SetActive(true);
        lbLoseInfo.text = info;
    }
}
