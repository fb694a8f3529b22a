/*
 * Keeps a static record of the chosen quality preset and applies it through the game's quality
 * settings, matching SHQualityOption names to quality level names. ChangeQuality with an option
 * applies the matching level and saves its ID. ChangeQuality with a level ID updates the option if
 * a name matches, then applies the level without saving. GetQuality reads the current level's
 * name.
 */
using System;
using Assets.Scripts;

public static class SHQuality
{
    public enum SHQualityOption
    {
        Fast,
        Best,
        Custom
    }

    public static SHQualityOption QualityOption;

    public static void ChangeQuality(SHQualityOption qualityOption)
    {
        QualityOption = qualityOption;
        foreach (SHQualitySettings.QualityLevel level in SHGame.Instance.QualitySettings.AvailableQualityLevels)
        {
            // If no level has the option's name, QualityOption still changes but nothing is
            // applied or saved.
            if (QualityOption.ToString() == level.Name)
            {
                SHGame.Instance.QualitySettings.SetQualityLevel(level.ID);
                Settings.Instance.SavedQualitySettings = level.ID;
            }
        }
    }

    public static void ChangeQuality(SHQualitySettings.QualityLevelID qualityOption)
    {
        foreach (SHQualityOption item in Enum.GetValues(typeof(SHQuality.SHQualityOption)))
        {
            if (qualityOption.ToString() == item.ToString())
            {
                // If the ID's name matches no enum name, QualityOption keeps its previous value,
                // but the level is still applied.
                QualityOption = item;
            }
        }
        SHGame.Instance.QualitySettings.SetQualityLevel(qualityOption);
    }

    public static SHQualityOption GetQuality()
    {
        foreach (SHQualityOption item in Enum.GetValues(typeof(SHQuality.SHQualityOption)))
        {
            if (SHGame.Instance.QualityLevel.Name == item.ToString())
            {
                return item;
            }
        }
        // Returned whenever the current level's name matches no enum name.
        return SHQualityOption.Best;
    }
}
