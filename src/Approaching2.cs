/// <summary>
/// Calls the ApproachingBase timeline setup, adds one localized prompter line between
/// InitSpeakLab(1f) and EndSpeakLab, then adds a next-level phase.
/// </summary>
public class Approaching2 : ApproachingBase
{
    private void Start()
    {
        InitTimeline();
        InitSpeakLab(1f);
        AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching2.01.HISISNEESARYFORYOURTRANSORATION"));
        EndSpeakLab();
        AddNextLevelPhase();
    }
}
