/// <summary>
/// Named constants shared across the game: control layouts, game modes, match states, weapon kinds,
/// daily mission kinds, shop slots, supply box contents and bot AI states.
/// </summary>
public enum CONTROL_STYLE
{
    ONE_JOYSTICK,
    TWO_JOYSTICK
}

public enum GAME_MODE
{
    NORMAL,
    ENDLESS,
    TRYFREE
}

public enum GAMEPLAY_STATE
{
    PLAYING,
    COUNTING,
    PAUSE,
    WIN,
    LOSE
}

public enum WEAPON_TYPE
{
    MELEE,
    RANGED
}

public enum DAILY_MISSION
{
    /// <summary>
    /// Mission data names are matched against these by Enum.Parse, and the lowercased name forms a
    /// text key.
    /// </summary>
    USE_BOOSTER
}

public enum SLOT_TYPE
{
    COIN,
    HEALTH,
    SHIELD,
    BUFF,
    WEAPON,
    ALLBOOSTER
}

// The order is the SupplyBox sprite index.
public enum SUPPLY_TYPE
{
    BOOSTER,
    WEAPON
}

namespace AIThongMinhVaiCaLoz
{
    public enum AI_MOVEMENT_STATE
    {
        IDLE,
        TO_TARGET,
        EVADE,
        PATROL
    }

    public enum AI_INTERACT_STATE
    {
        ATTACK
    }
}
