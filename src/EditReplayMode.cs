/// <summary>
/// The replay editor's states, fresh (nothing marked) second: the editor's previousMode starts at
/// the first, so it shows the fresh state's texts when it opens.
/// </summary>
public enum EditReplayMode
{
	FullPlayback,
	TurboFresh,
	ClipPlayback,
	Recording,
	CapturingPrepare,
	Capturing,
	CapturingComplete,
	Uploading,
	UploadComplete,
	UploadError
}
