/*
 * Shows a launch message, downloads the asset bundle at the URL with WWW, and loads the named
 * scene once the bundle arrives.
 */
using UnityEngine;

public class APPuserlevel : SHGUIview
{
	private string sceneName;

	private string bundleURL;

	private WWW downloader;

	public APPuserlevel(string bundleURL, string sceneName)
	{
		this.sceneName = sceneName;
		this.bundleURL = bundleURL;
		AddSubView(new SHGUItext("launching user level " + bundleURL).BreakTextForLineLength(SHGUI.current.resolutionX));
		downloader = new WWW(bundleURL);
	}

	public override void Update()
	{
		base.Update();
		if (downloader != null && downloader.assetBundle != null)
		{
			_ = downloader.assetBundle;
			Application.LoadLevel(sceneName);
			// Nulling the downloader stops later frames from loading the scene again.
			downloader = null;
		}
	}
}
