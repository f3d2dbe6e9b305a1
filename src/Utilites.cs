/*
 * Holds global settings as static fields and helpers shared across the game. initialize detects
 * the platform and, from the device's natural orientation, tablet or phone. It then picks
 * cameraSize from the screen ratio, sets sleep timeout and frame rate, and shuffles musicSequence;
 * a static flag makes later calls return at once. The other methods are stateless helpers for
 * transforms, sprite fades, scaling and pixel snapping, random numbers, angles and hex colour
 * strings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Utilites
{
	/// <summary>
	/// Camera sizes chosen by initialize: 384 for tablets and ratios below 1.5, 342 and 320 for
	/// wider screens.
	/// </summary>
	public const float cameraSizeIPad = 384;
	public const float cameraSizeIPhone = 342;
	public const float cameraSizeIPhone5 = 320;
	public static float cameraSize = 384f;
	public static bool isUserUnderAge = false;
	public static bool isDebug = false;
	
	/// <summary>
	/// Defaults until initialize overwrites them.
	/// </summary>
	public static CurrentDevice currentDevice = CurrentDevice.ANDROID_TAB;
	public static CurrentAndroidBuild CURRENT_ANDROID_BUILD = CurrentAndroidBuild.AJAGPLAY;
	
	public static int TOTAL_LEVELS_ALL = 20;
	public static int TOTAL_LEVELS_CHALLENGE = 11;
	public static int TOTAL_RANKS = 14;
	
	public static bool showUpgradeMenu = false;
	public static bool showGameComplete = false;
	public static bool showSelectLevel = false;
	
	/// <summary>
	/// Play order of three tracks; initialize shuffles it once.
	/// </summary>
	public static int[] musicSequence = new int[3] {1, 2, 3};
	public static int musicIndex = 0;
	
	public static float PI2 = Mathf.PI * 2f;
	/// <summary>
	/// Holds 180/π, degrees per radian; directionFromAngle divides by it to turn degrees into
	/// radians, while the next field holds π/180.
	/// </summary>
	public static float DEG_TO_RAD = 180f / Mathf.PI;
	public static float RAD_TO_DEG = Mathf.PI / 180f;

	public static Vector3 ZERO_POINT = new Vector3(0, 0, 0);
	
	public static CurrentPlatform currentPlatform = CurrentPlatform.STANDALONE_AND_EDITOR;
	/// <summary>
	/// Logs the event and saves only the first time; does nothing when no save is loaded or the
	/// flag is already set.
	/// </summary>
	public static void onUserBoughtSomething()
	{
		if (Saves.curSaves != null && !Saves.curSaves.userHasBoughtSomething)
		{
			FlurryManagerMy.logEvent("uniquePayingUser");
			Saves.curSaves.userHasBoughtSomething = true;
			Saves.save();		
		}
	}
	
	public static bool isPhone
	{
		get
		{
			return currentDevice == CurrentDevice.IPHONE || currentDevice == CurrentDevice.IPHONE5 || currentDevice == CurrentDevice.ANDROID_PHONE;
		}
	}
	
	public static bool isTouchDevice
	{
		get
		{
			return currentPlatform == CurrentPlatform.IOS || currentPlatform == CurrentPlatform.ANDROID;
		}
	}
		
	public static bool isLowDevice()
	{
		bool low = false;
		return low;
	}

	public static bool isOSX()
	{
		return Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor;
	}

	public static bool isEditor()
	{
		// Only the OSX and Windows editors count.
		return Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor;
	}
		
	public static void initializeAndroid()
	{		
	}
	
	private static bool initialized = false;
	
	public static void initialize()
	{
		if (initialized)
		{
			return;
		}
		
		// Platforms not listed here keep the previous currentPlatform.
		if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			currentPlatform = CurrentPlatform.WEB;
		}
		else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			currentPlatform = CurrentPlatform.STANDALONE_AND_EDITOR;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			currentPlatform = CurrentPlatform.IOS;
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			currentPlatform = CurrentPlatform.ANDROID;
		}
		
		try
		{
			// Device kind comes from the default orientation: landscape means ANDROID_TAB,
			// anything else ANDROID_PHONE. Without a main camera, or on an exception,
			// currentDevice keeps its value.
			if (Camera.main != null)
			{
				NaturalOrientation naturalOrientation = new NaturalOrientation();
				if (naturalOrientation != null)
				{
					int orientation = naturalOrientation.GetDeviceDefaultOrientation();
					if (orientation == NaturalOrientation.LANDSCAPE ||
						orientation == NaturalOrientation.LANDSCAPE_LEFT)
					{
						currentDevice = CurrentDevice.ANDROID_TAB;
					}
					else
					{
						currentDevice = CurrentDevice.ANDROID_PHONE;
					}
				}
			}
		}
		catch(System.Exception e)
		{
			Debug.Log("Fail natural orientation: " + e.ToString());
		}
		
		// Examples: 1024x768 gives 1.33 and size 384; 960x640 gives 1.5, floored to 150, so 342;
		// 1920x1080 gives 1.78, so 177 and 320. A tablet always gets 384.
		float screenRatio = (float)Screen.width / (float)Screen.height;
		if (screenRatio < 1.5f || currentDevice == CurrentDevice.ANDROID_TAB)
		{
			cameraSize = cameraSizeIPad;
		}
		else if (Mathf.FloorToInt(screenRatio * 100) < 167)
		{
			cameraSize = Utilites.cameraSizeIPhone;
		}
		else
		{
			cameraSize = Utilites.cameraSizeIPhone5;
		}
		
		ScreenSleepTimeout.setSleepTimeout(60f, true);
				
		Application.targetFrameRate = 60;

		if (!initialized)
		{
			initialized = true;
			// Twenty swaps of slot 1 with a random slot 0 to 2, since the int Random.Range
			// excludes its upper bound, so the array stays a permutation of 1, 2, 3.
			for (int i = 0; i < 20; i++)
			{
				int idx1 = randomInt(0, 3);
				int tmp = musicSequence[1];
				musicSequence[1] = musicSequence[idx1];
				musicSequence[idx1] = tmp;
			}
		}
	}
	
	/// <summary>
	/// Scales local positions, sprite scales and offsets, and box colliders by scale. Children with
	/// an exSprite are handled by recursion, and children with only an exSpriteFont get their
	/// position and font scale changed. Other children and their descendants are skipped.
	/// </summary>
	public static void setScale(Transform transform, Vector2 scale)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			exSprite sprite = child.GetComponent<exSprite>();
			if (sprite != null)
			{
				setScale(sprite.transform, scale);
			}
			else
			{
				exSpriteFont spriteFont = child.GetComponent<exSpriteFont>();
				if (spriteFont != null)
				{
					Vector3 posFont = spriteFont.transform.localPosition;
					posFont.x *= scale.x;
					posFont.y *= scale.y;
					spriteFont.transform.localPosition = posFont;
					
					Vector2 scaleFont = spriteFont.scale;
					scaleFont.x *= scale.x;
					scaleFont.y *= scale.y;
					spriteFont.scale = scaleFont;					
				}
			}
		}
		
		exSprite spriteMain = transform.GetComponent<exSprite>();		
		if (spriteMain != null)
		{
			Vector3 pos = spriteMain.transform.localPosition;			
			pos.x *= scale.x;
			pos.y *= scale.y;
			spriteMain.transform.localPosition = pos;
			
			Vector2 sc = spriteMain.scale;
			sc.x *= scale.x;
			sc.y *= scale.y;
			spriteMain.scale = sc;
			
			// Offset is only rewritten when non-zero.
			if (spriteMain.offset.x != 0 || spriteMain.offset.y != 0)
			{
				Vector2 offset = spriteMain.offset;
				offset.x *= scale.x;
				offset.y *= scale.y;
				spriteMain.offset = offset;
			}
			
			BoxCollider collider = spriteMain.transform.GetComponent<BoxCollider>();
			if (collider != null)
			{
				Vector3 size = collider.size;
				size.x *= scale.x;
				size.y *= scale.y;
				collider.size = size;
				
				pos = collider.center;
				pos.x *= scale.x;
				pos.y *= scale.y;
				collider.center = pos;
			}
		}
	}

	public static void setAlphaColor(exSpriteFont font, float a)
	{
		// Keeps the RGB of both gradient ends and replaces only alpha.
		font.topColor = new Color(font.topColor.r, font.topColor.g, font.topColor.b, a);
		font.botColor = new Color(font.botColor.r, font.botColor.g, font.botColor.b, a);
	}
	
	public static void setColor(exSpriteFont font, Color color)
	{
		font.topColor = color;
		font.botColor = color;
	}
	
	/**
	 * Show sprite
	 * 
	 * @param   sp
	 * @param   timeSec
	 * @param   onComplete
	 * 
	 * @return  IEnumerator
	 */
	public static IEnumerator showSprite(exSprite sp, float timeSec, System.Action onComplete = null)
	{
		sp.GetComponent<Renderer>().enabled = true;
		float dt = sp.color.a;
		// Alpha rises in steps every 0.05 s, so the fade from the current alpha lasts about
		// timeSec: from 0 over 0.5 s the step is 0.1, giving ten steps. If alpha is already 1 the
		// loop is skipped and onComplete runs at once.
		float count = (1f - dt) / timeSec * 0.05f;
		while (dt < 1f)
		{
			sp.color = new Color(sp.color.r, sp.color.g, sp.color.b, dt);
			dt += count;
			yield return new WaitForSeconds(0.05f);
		}
		sp.color = new Color(sp.color.r, sp.color.g, sp.color.b, 1f);
		
		if (onComplete != null)
		{
			onComplete();
		}
		
	}
	
	/**
	 * Hide sprite
	 * 
	 * @param	sp
	 * @param	timeSec
	 * @param	onComplete
	 * 
	 * @return	IEnumerator
	 */
	public static IEnumerator hideSprite(exSprite sp, float timeSec, System.Action onComplete = null)
	{
		float dt = sp.color.a;
		// Step size brings alpha to zero over about timeSec; the renderer is then disabled,
		// leaving the last positive alpha written.
		float count = dt / timeSec * 0.05f;
		while (dt > 0)
		{
			sp.color = new Color(sp.color.r, sp.color.g, sp.color.b, dt);
			dt -= count;
			yield return new WaitForSeconds(0.05f);
		}
		sp.GetComponent<Renderer>().enabled = false;
		
		if (onComplete != null)
		{
			onComplete();
		}
	}
	
	/// <summary>
	/// Sets world rotation, not local.
	/// </summary>
	public static void setRotationZ(Transform t, float z)
	{
		t.eulerAngles = new Vector3(t.eulerAngles.x, t.eulerAngles.y, z);
	}
	
	public static void setLocalPosZ(Transform t, float z)
	{
		t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, z);
	}
	
	/// <summary>
	/// Declared with this, so it can also be called as transform.setLocalPosY(y).
	/// </summary>
	public static void setLocalPosY(this Transform t, float y)
	{
		t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z);
	}
	
	public static void setLocalPosX(Transform t, float x)
	{
		t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z);
	}
	
	public static void setLocalPosXY(Transform t, float x, float y)
	{
		t.localPosition = new Vector3(x, y, t.localPosition.z);
	}
	
	public static void addLocalPosXY(Transform t, float x, float y)
	{
		Vector3 curLocalPos = t.localPosition;
		curLocalPos.x += x;
		curLocalPos.y += y;
		t.localPosition = curLocalPos;
	}
	
	public static void setPosX(Transform t, float x)
	{
		t.position = new Vector3(x, t.position.y, t.position.z);
	}
	
	public static void setPosZ(Transform t, float z)
	{
		t.position = new Vector3(t.position.x, t.position.y, z);
	}
	
	/// <summary>
	/// Mirrors the local position across the parent's vertical axis.
	/// </summary>
	public static void flipLocalX(Transform t)
	{
		Vector3 localPos = t.localPosition;
		localPos.x *= -1;
		t.localPosition = localPos;
	}
	
	/// <summary>
	/// Applies to the transform and every descendant, skipping any without a Renderer.
	/// </summary>
	public static void setRenderer(Transform t, bool v)
	{
		if (t.GetComponent<Renderer>() != null)
		{
			t.GetComponent<Renderer>().enabled = v;
		}
		
		for (int i = 0; i < t.childCount; i++)
		{
			setRenderer(t.GetChild(i), v);
		}
	}
	
	public static bool randBool()
	{
		return Random.Range(0f, 1f) > 0.5f;
	}
	
	/// <summary>
	/// Bounds are truncated to int and the upper one is excluded: randomInt(0, 3) gives 0, 1 or 2.
	/// Equal bounds return fr without calling Random.
	/// </summary>
	public static int randomInt(float fr, float to)
	{
		if (fr == to)
		{
			return(int)fr;
		}
		return Random.Range((int)fr, (int)to);
	}

	/// <summary>
	/// The float Range includes both bounds.
	/// </summary>
	public static float randomNumber(float fr, float to)
	{
		if (fr == to)
		{
			return fr;
		}
		return Random.Range(fr, to);
	}
	
	/// <summary>
	/// Both bounds are inclusive.
	/// </summary>
	public static bool inRange(float val, float minValue, float maxValue)
	{
		if (val >= minValue && val <= maxValue)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	public static float clamp(float val, float minValue, float maxValue)
	{
		if (val < minValue)
		{
			val = minValue;
		}
		if (val > maxValue)
		{
			val = maxValue;
		}
		
		return val;
	}
	
	/// <summary>
	/// Comparisons use the float bounds, and a bound is truncated toward zero only when it is
	/// assigned, so clamp(5, 0, 2.7f) returns 2.
	/// </summary>
	public static int clamp(int val, float minValue, float maxValue)
	{
		if (val < minValue)
		{
			val = (int)minValue;
		}
		if (val > maxValue)
		{
			val = (int)maxValue;
		}
		
		return val;
	}
		
	/// <summary>
	/// Snaps a transform to whole units. A sprite centred on an axis with an odd size gets half a
	/// unit more so its edges still land on whole units: width 31 at x 10 moves to 10.5, with edges
	/// at -5 and 26.
	/// </summary>
	public static void roundPosition(Transform t)
	{
		float newX = Mathf.Round(t.localPosition.x);
		float newY = Mathf.Round(t.localPosition.y);
		
		exSprite sprite = t.GetComponent<exSprite>();
		if (sprite != null)
		{
			sprite.offset = new Vector2(Mathf.Round(sprite.offset.x), Mathf.Round(sprite.offset.y));
			
			if (sprite.anchor == exPlane.Anchor.MidCenter || sprite.anchor == exPlane.Anchor.BotCenter || sprite.anchor == exPlane.Anchor.TopCenter)
			{
				if (sprite.width % 2 == 1)
				{
					newX += 0.5f;
				}
			}
			
			if (sprite.anchor == exPlane.Anchor.MidCenter || sprite.anchor == exPlane.Anchor.MidLeft || sprite.anchor == exPlane.Anchor.MidRight)
			{
				if (sprite.height % 2 == 1)
				{
					newY += 0.5f;
				}
			}
		}
				
		
		Utilites.setLocalPosXY(t, newX, newY);
	}
	
	/// <summary>
	/// Prints the last row first, so row 0 ends up at the bottom; each value is followed by a comma
	/// and space, and each row by CRLF.
	/// </summary>
	public static string arrToString(int[,] arr)
	{
		string res = string.Empty;
		for (int i = arr.GetLength(0) - 1; i >= 0; i--)
		{
			for (int j = 0; j < arr.GetLength(1); j++)
			{
				res += arr[i,j].ToString() + ", ";
			}
			res += "\r\n";
		}
		return res;
	}	

	public static void hideObject(Transform ob)
	{
		ob.GetComponent<Renderer>().enabled = false;
	}

	public static float DistBetweenPoints(float x1, float y1, float x2, float y2)
	{
		float dx = x1 - x2;
		float dy = y1 - y2;
		float angle = Mathf.Sqrt(dx * dx + dy * dy);
		return angle;
	}
	
	/// <summary>
	/// Returns degrees in -180 to 180 for the direction from point2 to point1: point1 (0,1) and
	/// point2 (0,0) give 90.
	/// </summary>
	public static float AngleBetweenPoints(Vector3 point1, Vector3 point2)
	{
		float dx = point1.x - point2.x;
		float dy = point1.y - point2.y;
		float angle = Mathf.Atan2(dy, dx) / Mathf.PI * 180;
		return angle;
	}
	public static float AngleBetweenPoints2(Vector3 point1, float x2, float y2)
	{
		float dx = point1.x - x2;
		float dy = point1.y - y2;
		float angle = Mathf.Atan2(dy, dx) / Mathf.PI * 180;
		return angle;
	}
	
	public static float AngleBetweenPoints3(float x1, float y1, float x2, float y2)
	{
		float dx = x1 - x2;
		float dy = y1 - y2;
		float angle = Mathf.Atan2(dy, dx) / Mathf.PI * 180;
		return angle;
	}
	
	/// <summary>
	/// Takes degrees: 90 gives about (0, 1, 0).
	/// </summary>
	public static Vector3 directionFromAngle(float angle)
	{
		angle = angle / DEG_TO_RAD;
		return new Vector3(Mathf.Cos(angle), Mathf.Sin(angle));
	}
	
	/// <summary>
	/// Maps 0 to 15 to an uppercase hex digit; other values throw from the string indexer.
	/// </summary>
	private static char GetHex(int ind)
    {
		string key = "0123456789ABCDEF";
        return key[ind];
    }
    
	/// <summary>
	/// Only digits and uppercase A to F are read; any other char, lowercase included, gives 0.
	/// </summary>
	private static int HexToInt(char hexChar)
    {
        int num = 0;
        switch(hexChar)
        {
            case '0':
                num = 0;
                break;
            case '1':
                num = 1;
                break;
            case '2':
                num = 2;
                break;
            case '3':
                num = 3;
                break;
            case '4':
                num = 4;
                break;
            case '5':
                num = 5;
                break;
            case '6':
                num = 6;
                break;
            case '7':
                num = 7;
                break;
            case '8':
                num = 8;
                break;
            case '9':
                num = 9;
                break;
            case 'A':
                num = 10;
                break;
            case 'B':
                num = 11;
                break;
            case 'C':
                num = 12;
                break;
            case 'D':
                num = 13;
                break;
            case 'E':
                num = 14;
                break;
            case 'F':
                num = 15;
                break;
            default:
                break;
        }
        return num;
    }
    
    /// <summary>
    /// Returns six uppercase hex digits without a prefix: (1, 0.5, 0) gives FF8000, since 0.5 * 255
    /// rounds to 128.
    /// </summary>
    public static string RGBToHex(Color color)
    {
        float r = Mathf.Round(color.r * 255f);
        float g = Mathf.Round(color.g * 255f);
        float b = Mathf.Round(color.b * 255f);

        // Expects channels in 0 to 1; each is rounded to a whole 0..255 before it is split.
        char hr1 = GetHex(Mathf.FloorToInt(r / 16f));
        char hr2 = GetHex(Mathf.RoundToInt(r % 16));
        char hg1 = GetHex(Mathf.FloorToInt(g / 16f));
        char hg2 = GetHex(Mathf.RoundToInt(g % 16));
        char hb1 = GetHex(Mathf.FloorToInt(b / 16f));
        char hb2 = GetHex(Mathf.RoundToInt(b % 16));

        return string.Empty + hr1 + hr2 + hg1 + hg2 + hb1 + hb2;
    }

    /// <summary>
    /// Reads the first six chars as high-low pairs for red, green and blue, with alpha fixed at 1;
    /// FF8000 gives (1, about 0.502, 0). A string shorter than six chars throws.
    /// </summary>
    public static Color HexToRGB(string color)
    {
        float r = (HexToInt(color[1]) + HexToInt(color[0]) * 16f) / 255f;
        float g = (HexToInt(color[3]) + HexToInt(color[2]) * 16f) / 255f;
        float b = (HexToInt(color[5]) + HexToInt(color[4]) * 16f) / 255f;

        return new Color { r = r, g = g, b = b, a = 1 };
    }
	
	/// <summary>
	/// Moves the transform's x and y scale into the exSprite scale and resets the transform to unit
	/// scale; z scale is dropped.
	/// </summary>
	public static void resetScaleToEx2D(exSprite sp)
	{
		Vector3 sc = sp.transform.localScale;
		Vector2 sc2 = new Vector2(sc.x, sc.y);
		sp.scale = sc2;
		sp.transform.localScale = new Vector3(1, 1, 1);
	}
}
