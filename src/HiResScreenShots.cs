/*
 * Captures the current game view to PNG files at three fixed resolutions when K is pressed or
 * TakeHiResShot is called. LateUpdate consumes the takeHiResShot flag, hides named HUD objects,
 * picks a free file number and calls prepareScreenAndTakeScreenshot once per size. That method
 * moves Level's wave icons, side panels and corner glows to a layout for the target size. It also
 * disables their exViewportPosition and exScreenPosition components and Achivements, renders
 * through takeScreenShot, and then restores them. takeScreenShot points the camera at an
 * off-screen RenderTexture, reads the pixels back and writes the PNG.
 */
using System;
using UnityEngine;

public class HiResScreenShots : MonoBehaviour
{    
	/// <summary>
	/// Set by TakeHiResShot or the K key and cleared only after a capture finishes, so a request is
	/// served at the next LateUpdate.
	/// </summary>
	private bool takeHiResShot = false; 
    /// <summary>
    /// Both sizes are overwritten by every takeScreenShot call before they are used.
    /// </summary>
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
	    // OR-ing keeps an earlier TakeHiResShot request instead of letting a frame without the key
	    // clear it.
	    takeHiResShot |= Input.GetKeyDown("k");

		if (takeHiResShot) {                        
		    // All three captures run synchronously within this one LateUpdate, so the HUD is
		    // hidden for no visible frame.
		    var level = GetComponent<Level>();

            // These HUD items are hidden during capture and shown again afterwards; each is looked
            // up by name while still active and skipped if absent.
            GameObject txtSpeedGame = GameObject.Find("txtSpeedGame"), btSlow = GameObject.Find("btSlow"), btFast = GameObject.Find("btFast"), txtFPS = GameObject.Find("txtFPS");
            if(txtSpeedGame != null) txtSpeedGame.SetActive(false);
            if(btSlow != null) btSlow.SetActive(false);
            if(btFast != null) btFast.SetActive(false);
            if(txtFPS != null) txtFPS.SetActive(false);

            string folderName = "c:/Screenshots/";
            // On OSX the folder sits under Application.dataPath instead of the fixed drive path;
            // either way it is created if missing.
            if (Utilites.isOSX())
            {
                folderName = Application.dataPath + "/Screenshots/";
            }
            if (!System.IO.Directory.Exists(folderName))
                System.IO.Directory.CreateDirectory(folderName);          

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
                fileName = "c:/Screenshots/SteampunkTower_Android_800x480_";
            }            
            // Picks the first number with no existing 800x480 file; all three shots of one capture
            // share that number.
            int i = 1;
            // Example: with _1 and _2 present, i becomes 3, and the 1280x800 and 2560x1600 files
            // also use 3.
            while (System.IO.File.Exists(folderName + "SteampunkTower_Android_800x480_" + i + ".png"))
            {
                i++;
            }
            string leftBottomText = folderName + "SteampunkTower_Android_800x480_" + i + ".png";
            // The 800x480 shot uses edge x -570, orthographic size 342 and container y 20; the two
            // larger shots use -576, 360 and 0.
            prepareScreenAndTakeScreenshot(-570, level, 342, 20, 800, 480, leftBottomText);

            prepareScreenAndTakeScreenshot(-576, level, 360, 0, 1280, 800, folderName + "SteampunkTower_Android_1280x800_" + i + ".png");

            prepareScreenAndTakeScreenshot(-576, level, 360, 0, 2560, 1600, folderName + "SteampunkTower_Android_2560x1600_" + i + ".png");

		    // Cleared so the next frame does not capture again unless asked.
		    takeHiResShot = false;

            if (txtSpeedGame != null) txtSpeedGame.SetActive(true);
            if (btSlow != null) btSlow.SetActive(true);
            if (btFast != null) btFast.SetActive(true);
            if (txtFPS != null) txtFPS.SetActive(true);
		}
	}

    private void prepareScreenAndTakeScreenshot(int leftX, Level level, float cameraSize, float mainContY, int width, int height, string fileName)
    {
        // Camera size, container y and both wave icon x values are saved here and put back after
        // the render.
        var oldSize = level.GetComponent<Camera>().orthographicSize;
        var oldContPos = level.mainContainer.localPosition.y;

        var oldleft = level.waveIconLeft.transform.localPosition.x;
        var oldright = level.waveIconRight.transform.localPosition.x;
        var leftBoundOld = level.leftBound.x;
        
        // dist is the left icon's offset from leftBound.x and ddist is the right icon's offset
        // from its mirror -leftBound.x; both offsets are kept against the new edges leftX and
        // -leftX. Example: leftBound.x -500, left icon -480, right icon 480 and leftX -570 give
        // -550 and 550.
        var dist = leftBoundOld - oldleft;
        var ddist = -leftBoundOld - oldright;
        Utilites.setLocalPosX(level.waveIconLeft.transform, leftX - dist);
        Utilites.setLocalPosX(level.waveIconRight.transform, -leftX - ddist);

        
        level.GetComponent<Camera>().orthographicSize = cameraSize;

        // World point of the screen's top-left corner, read after orthographicSize changes; its
        // negated y becomes unitInfoPanel's y further down.
        var bottomRect = Camera.main.ScreenToWorldPoint(new Vector2(0, Screen.height));
        Utilites.setLocalPosY(level.mainContainer, mainContY);
        
        
        
        // These position components stay off during the render while the panels and glows are
        // placed by hand. Their x is ±leftX, and their y is cameraSize, the half-height of an
        // orthographic view, for the panels and -cameraSize for the glows.
        level.panelLeft.GetComponent<exViewportPosition>().enabled = false;
        level.panelRight.transform.parent.GetComponent<exViewportPosition>().enabled = false;        
        Utilites.setLocalPosXY(level.panelLeft, leftX, cameraSize);
        Utilites.setLocalPosXY(level.panelRight.transform.parent, -leftX, cameraSize);

        level.tower.cornerLeftGlow.GetComponent<exScreenPosition>().enabled = false;
        level.tower.cornerRightGlow.GetComponent<exScreenPosition>().enabled = false;
        
        Utilites.setLocalPosXY(level.tower.cornerLeftGlow.transform, leftX, -cameraSize);
        Utilites.setLocalPosXY(level.tower.cornerRightGlow.transform, -leftX, -cameraSize);

        // Achivements stays hidden only for this one render.
        Achivements.instance.gameObject.SetActive(false);
        
        Utilites.setLocalPosY(level.unitInfoPanel.transform,-bottomRect.y);        

        takeScreenShot(width, height, fileName);

        Achivements.instance.gameObject.SetActive(true);

        // Undoes the setup so the live view and the next capture size start from the original
        // layout.
        level.panelLeft.GetComponent<exViewportPosition>().enabled = true;
        level.panelRight.transform.parent.GetComponent<exViewportPosition>().enabled = true;        
        level.tower.cornerLeftGlow.GetComponent<exScreenPosition>().enabled = true;
        level.tower.cornerRightGlow.GetComponent<exScreenPosition>().enabled = true;
        level.GetComponent<Camera>().orthographicSize = oldSize;
        Utilites.setLocalPosY(level.mainContainer, oldContPos);

        Utilites.setLocalPosX(level.waveIconLeft.transform, oldleft);
        Utilites.setLocalPosX(level.waveIconRight.transform, oldright);
    }

    private void takeScreenShot(int width, int height, string fileName)        
    {
        // The output size does not depend on the window because the camera draws into a
        // RenderTexture of exactly width by height with a 24-bit depth buffer.
        resWidth = width;
        resHeight = height;

        RenderTexture renderTexture = new RenderTexture(resWidth, resHeight, 24);
        GetComponent<Camera>().targetTexture = renderTexture;

        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);

        GetComponent<Camera>().Render();
        // ReadPixels copies from the active RenderTexture, so it must be made active after Render
        // and before the read.
        RenderTexture.active = renderTexture;
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        // Detaching the target returns the camera to drawing on screen before the RenderTexture is
        // released.
        GetComponent<Camera>().targetTexture = null;

        RenderTexture.active = null;
        UnityEngine.Object.Destroy(renderTexture);

        // The bytes are encoded before the Texture2D is destroyed; RGB24 gives a PNG without an
        // alpha channel.
        byte[] bytes = screenShot.EncodeToPNG();
        UnityEngine.Object.Destroy(screenShot);
        System.IO.File.WriteAllBytes(fileName, bytes);        
    }
}
