/*
 * Declares three enumerations: color channels with hue, saturation and value, menu screens, and
 * interface languages.
 */
using UnityEngine;

public enum ColorValues
{
    R,
    G,
    B,
    A,
    Hue,
    Saturation,
    Value
}

public enum ScreenType
{
    MainMenu,
    CreatorMenu,
    LabyrinthLevelPacksMenu,
    LabyrinthLevelsMenu,
    SettingsMenu,
    AboutMenu
}

public enum Language
{
    EN,
    RU,
    FR
}
