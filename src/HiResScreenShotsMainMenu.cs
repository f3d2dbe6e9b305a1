/*
 * Captures the main menu to PNG files in c:/Screenshots/ when K is pressed or TakeHiResShot is
 * called. LateUpdate consumes the takeHiResShot flag, hides the FPS text object, and picks a file
 * prefix and a free number for the current device. It then renders at that device's sizes through
 * prepareScreenAndTakeScreenshot, which only forwards to takeScreenShot. takeScreenShot renders
 * the camera into an off-screen RenderTexture and writes it as a PNG.
 */
using System;
using UnityEngine;

public class HiResScreenShotsMainMenu : MonoBehaviour
{    
	private bool takeHiResShot = false; 
    int resWidth = 1136;
    int resHeight = 640;
	 
	public static string ScreenShotName(int width, int height) {
        return string.Format("{0}/../screen_{1}x{2}_{3}.png",                             
			                 Application.dataPath,                              
			                 width, height, 
			                 System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }
	 
	public void TakeHiResShot() {
	    takeHiResShot = true;
	}
	 
	void LateUpdate() {      
        // OR-ing keeps a pending TakeHiResShot request through frames where the key is not
        // pressed.
        takeHiResShot |= Input.GetKeyDown("k");

		if (takeHiResShot) {
            GameObject fps = GameObject.Find("GUI Text FPS");
            if (fps != null) fps.SetActive(false);
		    
            if (!System.IO.Directory.Exists("c:/Screenshots/"))
                System.IO.Directory.CreateDirectory("c:/Screenshots/");

            // The prefix only drives the free-number search; each device branch below writes its
            // own full path.
            string fileName = "c:/Screenshots/SteampunkTower_iPhone_";
            if (Utilites.currentDevice == CurrentDevice.IPHONE5)
            {
                fileName = "c:/Screenshots/SteampunkTower_iPhone5_";
            }
            if (Utilites.currentDevice == CurrentDevice.IPAD)
            {
                fileName = "c:/Screenshots/SteampunkTower_iPad_";
            }

            if (Utilites.currentDevice == CurrentDevice.ANDROID_PHONE || Utilites.currentDevice == CurrentDevice.ANDROID_TAB)
            {
                fileName = "c:/Screenshots/SteampunkTower_Android_";
            }

            int i = 1;
            // Example: on an iPad with SteampunkTower_iPad_1.png present, i is 2, and both iPad
            // files use 2.
            while (System.IO.File.Exists(fileName + i + ".png"))
            {
                i++;
            }
            
            // A device matching none of these branches renders nothing, but the flag is still
            // cleared.
            if (Utilites.currentDevice == CurrentDevice.OSX_EDITOR)
            {                
                prepareScreenAndTakeScreenshot(960, 640, "c:/Screenshots/SteampunkTower_iPhone_" + i + ".png");
            }

            if (Utilites.currentDevice == CurrentDevice.IPHONE5)
            {                
                prepareScreenAndTakeScreenshot(1136, 640, "c:/Screenshots/SteampunkTower_iPhone5_" + i + ".png");
            }

            if (Utilites.currentDevice == CurrentDevice.IPAD)
            {                
                prepareScreenAndTakeScreenshot(1024, 768, "c:/Screenshots/SteampunkTower_iPad_" + i + ".png");
                prepareScreenAndTakeScreenshot(2048, 1536, "c:/Screenshots/SteampunkTower_iPad4_" + i + ".png");
            }
            if (Utilites.currentDevice == CurrentDevice.ANDROID_PHONE || Utilites.currentDevice == CurrentDevice.ANDROID_TAB)
            {
                // Android captures at the current window size rather than a fixed one.
                prepareScreenAndTakeScreenshot(Screen.width, Screen.height, "c:/Screenshots/SteampunkTower_Android_" + i + ".png");
            }
            takeHiResShot = false;
            if (fps != null) fps.SetActive(true);
		}
	}

    private void prepareScreenAndTakeScreenshot(int width, int height, string fileName)
    {        
        takeScreenShot(width, height, fileName);        
    }

    private void takeScreenShot(int width, int height, string fileName)
    {
        // Fields are overwritten per call; the RenderTexture makes the output size independent of
        // the window, and ReadPixels needs it active after Render.
        resWidth = width;
        resHeight = height;

        RenderTexture renderTexture = new RenderTexture(resWidth, resHeight, 24);
        GetComponent<Camera>().targetTexture = renderTexture;

        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);

        GetComponent<Camera>().Render();
        RenderTexture.active = renderTexture;
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        GetComponent<Camera>().targetTexture = null;

        RenderTexture.active = null;
        UnityEngine.Object.Destroy(renderTexture);

        byte[] bytes = screenShot.EncodeToPNG();
        UnityEngine.Object.Destroy(screenShot);
        System.IO.File.WriteAllBytes(fileName, bytes);        
    }
}
