using UnityEngine;
using System.IO;
using Assets.Scripts;

/// <summary>
/// A console command that renders the camera several times while rotating a directional light,
/// averages the renders into one image and saves it as a PNG under a Screenshots folder. Each pass
/// renders into a temporary RenderTexture, reads it back into a Texture2D and blends it into the
/// running sum; each pass can also be saved on its own. The light's rotation is restored once all
/// passes are done.
/// </summary>
[SHConsoleCommand(Object = "Instance")]
public class TakeScreenshotCamera : MonoBehaviour {

	public static TakeScreenshotCamera Instance;

	void Awake() { Instance = this; }

	[SHConsoleCommand(Alias = "takeScreenshot")]
	public void take(int width, int height, int itterations, bool saveComponents)
    {
        Camera cam = gameObject.GetComponent<Camera>();
        Texture2D sumScreenshot = new Texture2D(width, height);
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                Color tempCol = sumScreenshot.GetPixel(x, y);
                sumScreenshot.SetPixel(x, y, Color.black);
            }
        }

        sumScreenshot.Apply();

        // Found by name; the scene must contain an object with exactly this name or the next line
        // throws.
        GameObject directionalLight = GameObject.Find("Directional light rt");
		Quaternion defaultRotation = directionalLight.transform.rotation;

        if (!System.IO.Directory.Exists("Screenshots"))
            System.IO.Directory.CreateDirectory("Screenshots");

        for (int i = 0; i < itterations; i++)
        {
            // Each pass turns the light a further 10 degrees about the world up axis, so 5
            // passes sweep 50 degrees.
            directionalLight.transform.RotateAround(directionalLight.transform.position, Vector3.up, 10);
            RenderTexture renderTexture = new RenderTexture(width, height, 24);
            // ReadPixels reads from RenderTexture.active, so it must point at the new texture
            // before reading.
            RenderTexture.active = renderTexture;
            cam.targetTexture = renderTexture;
            cam.Render();

            Texture2D screenshot = new Texture2D(width, height);
            screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            screenshot.Apply();

            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                {
                    Color sumCol = sumScreenshot.GetPixel(x, y);
                    Color shotCol = screenshot.GetPixel(x, y);
                    // A running mean: with weight 1/(i+1), pass 0 fully replaces the black start,
                    // pass 1 blends half and half, and pass 2 adds a third, so after n passes each
                    // pass counts 1/n.
                    float shotWeight = 1f / (i + 1f);
                    shotCol = shotCol * shotWeight + sumCol * (1 - shotWeight);
                    sumScreenshot.SetPixel(x, y, shotCol);
                }

            sumScreenshot.Apply();
            RenderTexture.active = null;
            cam.targetTexture = null;
            Object.DestroyImmediate(renderTexture);

            if (saveComponents)
            {
                byte[] bytesComponent = screenshot.EncodeToPNG();
                string filePath =  Path.GetFullPath(".") +"/Screenshots/";
                // Slashes and colons are replaced because common file systems reject them in file
                // names; the pass index keeps component files apart.
                string fileNameComponent = "ScreenShot-" + System.DateTime.Now.ToString().Replace("/", "-").Replace(":", "-") + "_" + i.ToString() + ".png";
                File.WriteAllBytes(filePath + fileNameComponent, bytesComponent);
            }
        }

        // Restores the light so repeated captures start from the same angle.
        directionalLight.transform.rotation = defaultRotation;

        byte[] bytes = sumScreenshot.EncodeToPNG();
        string filePath2 = Path.GetFullPath(".") + "/Screenshots/";
        string fileName = "ScreenShot " + System.DateTime.Now.ToString().Replace("/", "-").Replace(":", "-") + "_FINAL.png";
        File.WriteAllBytes(filePath2 + fileName, bytes);
        Debug.Log("Saved " + fileName);
        Debug.Log("Width: " + width + ", Height: " + height);
    }
}
