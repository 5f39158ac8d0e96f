using UnityEngine;

/// <summary>
/// Player settings (kept in PlayerPrefs) and the values handed from one scene to the next.
/// </summary>
public class GameConfig
{
    public static GameConfig instance = new GameConfig();

    // Heroes on sale and their discounts in percent, lined up by position.
    public static string DiscountIDs = "1:3:5";
    public static string DiscountValues = "30:50:20";

    // Scales the fighters' sounds: 0.25 behind the menu, 0 under a menu panel, 1 in play.
    public float SoundMultiplier = 1f;

    public GAME_MODE SelectingMode = GAME_MODE.NORMAL;
    public int SelectingWorld = 0;
    public int SelectingLevel = 0;
    public bool fromGameplay = false;

    // -1 when the free try is a world rather than a hero.
    public int TryFreeHero = -1;
    public int TryFreeMap = -1;

    public int Control
    {
        get { return PlayerPrefs.GetInt("Control", (int)CONTROL_STYLE.TWO_JOYSTICK); }
        set { PlayerPrefs.SetInt("Control", value); }
    }

    public bool Particles
    {
        get { return PlayerPrefs.GetInt("Particles", 1) == 1; }
        set { PlayerPrefs.SetInt("Particles", value ? 1 : 0); }
    }

    public float Sound
    {
        get { return PlayerPrefs.GetFloat("Sound", 1f); }
        set { PlayerPrefs.SetFloat("Sound", value); }
    }

    public float Music
    {
        get { return PlayerPrefs.GetFloat("Music", 0.5f); }
        set { PlayerPrefs.SetFloat("Music", value); }
    }

    public int CurrentHighestWorld
    {
        get { return PlayerPrefs.GetInt("CurrentHighestWorld", 0); }
        set { PlayerPrefs.SetInt("CurrentHighestWorld", value); }
    }

    public int CurrentHighestLevel
    {
        get { return PlayerPrefs.GetInt("CurrentHighestLevel", 0); }
        set { PlayerPrefs.SetInt("CurrentHighestLevel", value); }
    }
}
