// The replay editor's states, from fresh (nothing marked) to the capture and upload steps.
public enum EditReplayMode
{
	TurboFresh,
	FullPlayback,
	ClipPlayback,
	Recording,
	CapturingPrepare,
	Capturing,
	CapturingComplete,
	Uploading,
	UploadComplete,
	UploadError
}
