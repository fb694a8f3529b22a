/// <summary>
/// Calls the ApproachingBase timeline setup, adds one localized prompter line between
/// InitSpeakLab(1f) and EndSpeakLab, then adds a next-level phase; InitTimeline and
/// AddNextLevelPhase are each called twice.
/// </summary>
public class Approaching1 : ApproachingBase
{
    private void Start()
    {
        InitTimeline();
        InitTimeline();
        InitSpeakLab(1f);
        AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching1.01.ETUSEDTOSWITCHINGBODIESW4"));
        EndSpeakLab();
        AddNextLevelPhase();
        AddNextLevelPhase();
    }
}
