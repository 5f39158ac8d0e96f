using UnityEngine;

/// <summary>
/// Relabels the menu's fixed labels from the language pack; labels[i] shows the text of keys[i].
/// </summary>
public class MenuMultiLanguage : MonoBehaviour
{
    public UILabel[] labels;
    public string[] keys;

    void Start()
    {
        ChangeLanguage();
    }

    public void ChangeLanguage()
    {
        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].text = GameData.instance.usingLanguage[keys[i]].Value;
        }
        // The menu's own labels (current level, endless best) follow.
        FindObjectOfType<MenuUI>().ShowLanguage();
    }
}
