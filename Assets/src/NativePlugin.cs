/*
 * Gathers device and platform details (identifiers, locale, OS version, model, storage paths,
 * accounts, free space) and runs a few native actions, all through static methods that branch on
 * Application.platform. Android calls reach Java APIs through AndroidJavaClass and
 * AndroidJavaObject, starting from the current Unity activity. iOS calls go through the _ios*
 * methods: pointer results are read as ANSI strings, and string arguments are copied into
 * unmanaged memory that is freed after the call. Several results are cached in static fields once
 * a lookup returns a non-empty value. IsLowMemModel reads that cache, so GetModel must run first.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Net.NetworkInformation;
using UnityEngine;

public class NativePlugin : MonoBehaviour
{
	/// <summary>
	/// Reset to false at the start of every TakeScreenshot call; nothing in this class sets it to
	/// true.
	/// </summary>
	public static bool IsShotResizedForTwitter;

	/// <summary>
	/// GetIDFA returns this value as-is on Android; this class never assigns it beyond its empty
	/// initial value.
	/// </summary>
	public static string AndroidIDFA = string.Empty;

	private static string cachedTempDir;

	private static string cachedDocDir;

	private static string cacheLanguage;

	/// <summary>
	/// The Locale class handle and the default locale are created together and shared by the
	/// language and country lookups, so the default locale is captured only once per run.
	/// </summary>
	private static AndroidJavaObject juLocale;

	private static AndroidJavaObject defLocale;

	private static AndroidJavaObject osBuildVer;

	private static string cacheBundleID;

	/// <summary>
	/// Cache for GetModel; IsLowMemModel and ModelGeneration parse this field directly rather than
	/// calling GetModel.
	/// </summary>
	private static string model = string.Empty;
	
	private static AndroidJavaObject mWiFiManager;

	private static AndroidJavaObject accountManager;

	private static AndroidJavaClass accountManagerClass;

	public static IntPtr _iosGetTempDirectory()
	{
		return IntPtr.Zero;
	}

	public static void _iosSaveScreenshotToPhotoAlbum()
	{
	}

	public static void _iosResizeScreenshot()
	{
	}

	public static int _iosTakeScreenshot(IntPtr frame)
	{
		return 0;
	}

	public static IntPtr _iosGetLanguage()
	{
		return IntPtr.Zero;
	}

	public static IntPtr _iosGetLocale()
	{
		return IntPtr.Zero;
	}

	public static IntPtr _iosGetVersion()
	{
		return IntPtr.Zero;
	}

	public static IntPtr _iosGetModel()
	{
		return IntPtr.Zero;
	}

	public static IntPtr _iosGetBundleID()
	{
		return IntPtr.Zero;
	}

	public static IntPtr _iosGetAdvertisingID()
	{
		return IntPtr.Zero;
	}

	public static IntPtr _iosGetIDFA()
	{
		return IntPtr.Zero;
	}

	public static IntPtr _iosGetCountry()
	{
		return IntPtr.Zero;
	}

	public static void _iosSendToReviewApp(IntPtr appid)
	{
	}

	public static void _iosSendToUpdateApp(IntPtr appid)
	{
	}

	public static IntPtr _iosGetLog()
	{
		return IntPtr.Zero;
	}

	/// <summary>
	/// SetBadgeNumber's counterpart IsMusicPlaying treats a result of exactly 1 as playing and any
	/// other value as not playing.
	/// </summary>
	public static int _iosIsMusicPlaying()
	{
		return 0;
	}

	public static void _iosSetBadgeNumber(int n)
	{
	}

	public static void _iosExcludeFromBackup(IntPtr path)
	{
	}
	
	public static IntPtr _iosGetReceipt()
	{
		return IntPtr.Zero;
	}

	public static bool IsIOS()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public static bool IsAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public static bool IsAmazon()
	{
		RuntimePlatform platform = Application.platform;
		return false;
	}

	public static bool IsGoogle()
	{
		return Application.platform == RuntimePlatform.Android && true;
	}

	public static bool IsWeb()
	{
		return Application.platform == RuntimePlatform.WebGLPlayer;
	}

	/// <summary>
	/// Editor and player builds of the same OS share an ID (3 for Windows, 4 for macOS); any
	/// platform not listed maps to 9.
	/// </summary>
	public static int GetPlatformID()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
			return 0;
		case RuntimePlatform.Android:
			return 1;
		case RuntimePlatform.WindowsEditor:
			return 3;
		case RuntimePlatform.WindowsPlayer:
			return 3;
		case RuntimePlatform.OSXEditor:
			return 4;
		case RuntimePlatform.OSXPlayer:
			return 4;
		case RuntimePlatform.WebGLPlayer:
			return 5;
		default:
			return 9;
		}
	}

	public static string GetPlatformName()
	{
		return "Android";
	}

	public static void SaveScreenshotToPhotoAlbum()
	{
		if (IsIOS())
		{
			NativePlugin._iosSaveScreenshotToPhotoAlbum();
		}
		else
		{
		}
		
	}

	/// <summary>
	/// ReadPixels copies from the currently active render target, so the frame must already be
	/// rendered when this is called. Only Android returns image bytes (a downscaled JPEG); every
	/// other platform gets an empty array.
	/// </summary>
	public static byte[] TakeScreenshot()
	{
		IsShotResizedForTwitter = false;
		int width = Screen.width;
		int height = Screen.height;
		float fWidth = width;
		Debug.Log("Screen: " + width + "x" + height);
		Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(0f, 0f, (float)width, (float)height), 0, 0);
		texture.Apply();
		byte[] data = texture.EncodeToPNG();
		// The PNG bytes are kept after the texture is freed, because the Android branch decodes
		// them into a Java Bitmap.
		UnityEngine.Object.DestroyImmediate(texture);
		GC.Collect();
		if (IsIOS())
		{
		}
		else if (IsAndroid())
		{
			AndroidJavaClass bitmapClass = new AndroidJavaClass("android.graphics.Bitmap");
			AndroidJavaClass configClass = new AndroidJavaClass("android.graphics.Bitmap$Config");
			AndroidJavaObject argbConfig = configClass.CallStatic<AndroidJavaObject>("valueOf", new object[]
			{
				"ARGB_8888"
			});
			// Width is capped at 1024 and height keeps the aspect ratio. For example, 1920x1080
			// gives scale 1.875 and a 1024x576 result, while 800x600 stays 800x600 at scale 1.
			int targetWidth = (width >= 1024) ? 1024 : width;
			float scale = fWidth / targetWidth;
			int targetHeight = Convert.ToInt32((float)height / scale);
			AndroidJavaClass bitmapFactory = new AndroidJavaClass("android.graphics.BitmapFactory");
			AndroidJavaObject sourceBitmap = bitmapFactory.CallStatic<AndroidJavaObject>("decodeByteArray", new object[]
			{
				data,
				0,
				data.Length
			});
			Debug.Log("shot decode: " + (sourceBitmap != null));
			data = null;
			// The value 2 is Paint.FILTER_BITMAP_FLAG, which applies filtering when the source
			// bitmap is drawn into a smaller rectangle.
			AndroidJavaObject paint = new AndroidJavaObject("android.graphics.Paint", new object[]
			{
				2
			});
			AndroidJavaObject srcRect = new AndroidJavaObject("android.graphics.Rect", new object[]
			{
				0,
				0,
				width,
				height
			});
			AndroidJavaObject dstRect = new AndroidJavaObject("android.graphics.Rect", new object[]
			{
				0,
				0,
				targetWidth,
				targetHeight
			});
			AndroidJavaClass compressFormatClass = new AndroidJavaClass("android.graphics.Bitmap$CompressFormat");
			AndroidJavaObject jpegFormat = compressFormatClass.CallStatic<AndroidJavaObject>("valueOf", new object[]
			{
				"JPEG"
			});
			AndroidJavaObject scaledBitmap = bitmapClass.CallStatic<AndroidJavaObject>("createBitmap", new object[]
			{
				targetWidth,
				targetHeight,
				argbConfig
			});
			AndroidJavaObject canvas = new AndroidJavaObject("android.graphics.Canvas", new object[]
			{
				scaledBitmap
			});
			AndroidJavaObject outputStream = new AndroidJavaObject("java.io.ByteArrayOutputStream", new object[0]);
			// Drawing the full source rectangle into the smaller destination rectangle on a canvas
			// that wraps scaledBitmap performs the resize.
			canvas.Call("drawBitmap", new object[]
			{
				sourceBitmap,
				srcRect,
				dstRect,
				paint
			});
			Debug.Log("resized to " + targetWidth + "," + targetHeight);
			// Encodes the scaled bitmap as JPEG at quality 80 into the in-memory stream, whose
			// bytes become the return value.
			scaledBitmap.Call<bool>("compress", new object[]
			 {
				jpegFormat,
				80,
				outputStream
			 });
			scaledBitmap = null;
			data = outputStream.Call<byte[]>("toByteArray", new object[0]);
			Debug.Log("final size (tw) " + data.Length);
			outputStream = null;
			GC.Collect();
			return data;
		}
		return new byte[0];
	}
	
	private static string AndroidGetCacheDir()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return string.Empty;
		}
		string result = string.Empty;
		using (AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
		{
			AndroidJavaObject cacheDir = activity.Call<AndroidJavaObject>("getCacheDir", new object[0]);
			result = cacheDir.Call<string>("getAbsolutePath", new object[0]);
		}
		return result;
	}

	/// <summary>
	/// Resolves the directory once, then returns the cached value. A trailing slash is always
	/// appended, so callers can concatenate file names directly.
	/// </summary>
	public static string GetTempDirectory()
	{
		if (!string.IsNullOrEmpty(cachedTempDir))
		{
			return cachedTempDir;
		}
		if (IsAndroid())
		{
			cachedTempDir = AndroidGetCacheDir();
		}
		else if (IsIOS())
		{
			cachedTempDir = Marshal.PtrToStringAnsi(NativePlugin._iosGetTempDirectory());
		}
		else
		{
			cachedTempDir = Application.temporaryCachePath;
		}
		if (!cachedTempDir.EndsWith("/"))
		{
			cachedTempDir += "/";
		}
		Debug.Log("Temp dir: " + cachedTempDir);
		return cachedTempDir;
	}

	/// <summary>
	/// getDir("data", 0) returns the app-private directory named "data", creating it if needed;
	/// mode 0 is private access.
	/// </summary>
	private static string AndroidGetDocumentsDir()
	{
		string result = string.Empty;
		using (AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
		{
			AndroidJavaObject dataDir = activity.Call<AndroidJavaObject>("getDir", new object[]
			{
				"data",
				0
			});
			result = dataDir.Call<string>("getAbsolutePath", new object[0]);
		}
		return result;
	}

	/// <summary>
	/// Same caching and trailing-slash rule as GetTempDirectory; every platform other than Android
	/// uses Application.persistentDataPath.
	/// </summary>
	public static string GetDocumentsDirectory()
	{
		if (!string.IsNullOrEmpty(cachedDocDir))
		{
			return cachedDocDir;
		}
		if (IsAndroid())
		{
			cachedDocDir = AndroidGetDocumentsDir();
		}
		else
		{
			cachedDocDir = Application.persistentDataPath;
		}
		if (!cachedDocDir.EndsWith("/"))
		{
			cachedDocDir += "/";
		}
		Debug.Log("Doc dir: " + cachedDocDir);
		return cachedDocDir;
	}

	private static string AndroidGetLanguage()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return string.Empty;
		}
		if (juLocale == null)
		{
			juLocale = new AndroidJavaClass("java.util.Locale");
			defLocale = juLocale.CallStatic<AndroidJavaObject>("getDefault", new object[0]);
		}
		return defLocale.Call<string>("getLanguage", new object[0]);
	}

	private static string AndroidGetCountry()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return string.Empty;
		}
		if (juLocale == null)
		{
			juLocale = new AndroidJavaClass("java.util.Locale");
			defLocale = juLocale.CallStatic<AndroidJavaObject>("getDefault", new object[0]);
		}
		return defLocale.Call<string>("getCountry", new object[0]);
	}

	/// <summary>
	/// Platforms other than iOS and Android always get "ru" and nothing is cached. On iOS only the
	/// first two characters are kept, so "en-US" becomes "en". An empty result is not treated as
	/// cached, so the lookup repeats on the next call.
	/// </summary>
	public static string GetLanguage()
	{
		if (!IsIOS() && !IsAndroid())
		{
			return "ru";
		}
		if (string.IsNullOrEmpty(cacheLanguage))
		{
			if (IsAndroid())
			{
				cacheLanguage = AndroidGetLanguage();
			}
			else if (IsIOS())
			{
				cacheLanguage = Marshal.PtrToStringAnsi(NativePlugin._iosGetLanguage()).Substring(0, 2);
			}
			Debug.Log("Cache lang:" + cacheLanguage);
		}
		return cacheLanguage;
	}

	public static bool IsRussianLanguage()
	{
		return GetLanguage() == "ru";
	}

	private static string AndroidGetVersion()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return "0";
		}
		if (osBuildVer == null)
		{
			osBuildVer = new AndroidJavaClass("android.os.Build$VERSION");
		}
		// RELEASE is the user-visible Android OS version string, not the API level number.
		return osBuildVer.GetStatic<string>("RELEASE");
	}

	public static string GetVersion()
	{
		if (IsAndroid())
		{
			return AndroidGetVersion();
		}
		if (!IsIOS())
		{
			return string.Empty;
		}
		return Marshal.PtrToStringAnsi(NativePlugin._iosGetVersion());
	}

	public static string GetModel()
	{
		if (!string.IsNullOrEmpty(model))
		{
			return model;
		}
		if (!IsIOS())
		{
			model = SystemInfo.deviceModel;
		}
		else
		{
			model = Marshal.PtrToStringAnsi(NativePlugin._iosGetModel());
		}
		// IsLowMemModel runs only after the model cache is filled, which this method guarantees.
		if (IsLowMemModel())
		{
			Debug.Log("Low mem model: " + model);
		}
		return model;
	}

	/// <summary>
	/// Returns false off iOS. For example, "iPhone4,1" parses to generation 4, which is below 5,
	/// and "iPad2,5" parses to 2, which is below 3; both count as low memory.
	/// </summary>
	public static bool IsLowMemModel()
	{
		if (!IsIOS())
		{
			return false;
		}
		if (model.StartsWith("iPhone") && ModelGeneration("iPhone") < 5)
		{
			return true;
		}
		if (model.StartsWith("iPad") && ModelGeneration("iPad") < 3)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Takes the digits between the prefix and the first comma, or the rest of the string if there
	/// is no comma. If they don't parse, int.MaxValue is returned so the model is never classed as
	/// low memory.
	/// </summary>
	private static int ModelGeneration(string prefix)
	{
		int end = model.IndexOf(',');
		string num = (end > prefix.Length) ? model.Substring(prefix.Length, end - prefix.Length) : model.Substring(prefix.Length);
		int gen;
		return int.TryParse(num, out gen) ? gen : int.MaxValue;
	}

	private static string AndroidGetPackageName()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return string.Empty;
		}
		string result = string.Empty;
		using (AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
		{
			result = activity.Call<string>("getPackageName", new object[0]);
		}
		return result;
	}

	/// <summary>
	/// The bundle ID is cached after the first non-empty lookup. Android uses the activity's
	/// package name.
	/// </summary>
	public static string GetBundleID()
	{
		if (!IsIOS() && !IsAndroid())
		{
			return string.Empty;
		}
		if (!string.IsNullOrEmpty(cacheBundleID))
		{
			return cacheBundleID;
		}
		if (IsAndroid())
		{
			cacheBundleID = AndroidGetPackageName();
		}
		else
		{
			if (IsIOS())
			{
				cacheBundleID = Marshal.PtrToStringAnsi(NativePlugin._iosGetBundleID());
			}
		}
		return cacheBundleID;
	}

	public static string GetIDFA()
	{
		if (IsIOS())
		{
			return Marshal.PtrToStringAnsi(NativePlugin._iosGetIDFA());
		}
		if (IsAndroid())
		{
			return AndroidIDFA;
		}
		return string.Empty;
	}

	/// <summary>
	/// Android reads Settings.Secure.ANDROID_ID through the activity's content resolver and returns
	/// a fixed fallback string if any Java call throws. iOS uses the advertising ID, WebGL returns
	/// "Web", and desktop returns user@machine.
	/// </summary>
	public static string GetDeviceID()
	{
		if (IsAndroid())
		{
			try
			{
				AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject contentResolver = activity.Call<AndroidJavaObject>("getContentResolver", new object[0]);
				AndroidJavaClass secureSettings = new AndroidJavaClass("android.provider.Settings$Secure");
				return secureSettings.CallStatic<string>("getString", new object[]
			    {
				    contentResolver,
				    secureSettings.GetStatic<string>("ANDROID_ID")
			    });
			}
			catch (Exception)
			{
				return "ffeeddccbbaa";
			}
		}
		if (IsIOS())
		{
			return Marshal.PtrToStringAnsi(NativePlugin._iosGetAdvertisingID());
		}
		if (IsWeb())
		{
			return "Web";
		}
		return Environment.UserName + "@" + Environment.MachineName;
	}

	public static string GetCountry()
	{
		if (IsAndroid())
		{
			return AndroidGetCountry();
		}
		if (!IsIOS())
		{
			return "PG";
		}
		return Marshal.PtrToStringAnsi(NativePlugin._iosGetCountry());
	}

	/// <summary>
	/// On Android the country comes from the telephony service's network country ISO. Failures and
	/// null both become an empty string, and successful values are upper-cased.
	/// </summary>
	public static string GetNetworkCountry()
	{
		if (IsAndroid())
		{
			string text = string.Empty;
			try
			{
				AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject telephonyManager = activity.Call<AndroidJavaObject>("getSystemService", new object[]
				{
					"phone"
				});
				text = telephonyManager.Call<string>("getNetworkCountryIso", new object[0]);
			}
			catch (Exception)
			{
			}
			text = ((text == null) ? string.Empty : text.ToUpper());
			return text;
		}
		if (!IsIOS())
		{
			return "PG";
		}
		return Marshal.PtrToStringAnsi(NativePlugin._iosGetCountry());
	}

	public static string GetReceipt()
	{
		if (!IsIOS())
		{
			return string.Empty;
		}
		string text = Marshal.PtrToStringAnsi(NativePlugin._iosGetReceipt());
		return text;
	}

	/// <summary>
	/// The ANSI copy of id is freed right after the native call returns, so the native side must
	/// not keep the pointer.
	/// </summary>
	public static void SendToReviewApp(string id)
	{
		if (!IsIOS())
		{
			return;
		}
		IntPtr ptr = Marshal.StringToHGlobalAnsi(id);
		NativePlugin._iosSendToReviewApp(ptr);
		Marshal.FreeHGlobal(ptr);
	}

	public static void SendToUpdateApp(string id)
	{
		if (!IsIOS())
		{
			return;
		}
		IntPtr ptr = Marshal.StringToHGlobalAnsi(id);
		NativePlugin._iosSendToUpdateApp(ptr);
		Marshal.FreeHGlobal(ptr);
	}

	public static string GetLog()
	{
		if (!IsIOS())
		{
			return string.Empty;
		}
		return Marshal.PtrToStringAnsi(NativePlugin._iosGetLog());
	}

	public static bool IsMusicPlaying()
	{
		if (!IsIOS())
		{
			return false;
		}
		return NativePlugin._iosIsMusicPlaying() == 1;
	}

	public static void SetBadgeNumber(int n)
	{
		if (!IsIOS())
		{
			return;
		}
		NativePlugin._iosSetBadgeNumber(n);
	}

	public static void ExcludeFromBackup(string path)
	{
		if (!IsIOS())
		{
			return;
		}
		IntPtr ptr = Marshal.StringToHGlobalAnsi(path);
		NativePlugin._iosExcludeFromBackup(ptr);
		Marshal.FreeHGlobal(ptr);
	}

	//MAC adress
	private static string AndroidGetMacAddress()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return string.Empty;
		}
		string text = string.Empty;
		// The Wi-Fi service handle is fetched once and reused across calls.
		if (mWiFiManager == null)
		{
			using (AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
			{
				mWiFiManager = activity.Call<AndroidJavaObject>("getSystemService", new object[]
			    {
				    "wifi"
			    });
			}
		}
		if (mWiFiManager != null)
		{
			AndroidJavaObject connectionInfo = mWiFiManager.Call<AndroidJavaObject>("getConnectionInfo", new object[0]);
			if (connectionInfo != null)
			{
				text = connectionInfo.Call<string>("getMacAddress", new object[0]);
			}
		}
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		
		// Assumes the colon-separated form. For example, "00:11:22:33:44:55" becomes
		// "001122334455" by taking two characters at offsets 0, 3, 6, 9, 12 and 15.
		return new StringBuilder(32)  //clean mac format  (android: 00:11:22:33:44:55)
			.Append(text.Substring(0, 2))
			.Append(text.Substring(3, 2))
			.Append(text.Substring(6, 2))
			.Append(text.Substring(9, 2))
			.Append(text.Substring(12, 2))
			.Append(text.Substring(15, 2)).ToString().ToUpper();
	}

	//PC MAC address
    public static string getMacAddress()
    {
        // Android returns the fixed marker "NOP" and WebGL returns empty. On desktop the result is
        // the first interface, in enumeration order, that has a non-empty physical address: 12 hex
        // digits with no separators.
        if(IsAndroid())
        {
		    return "NOP";
        }
        else
		if(IsWeb())
        {
            return string.Empty;
        }
        else	//win,mac
        {
		    string macAddress = string.Empty;
		    foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
		    {
			    PhysicalAddress address = nic.GetPhysicalAddress();

			    if (address.ToString() != string.Empty)
			    {
				    macAddress = address.ToString();
				    break;
			    }
		    }
		    return macAddress.ToUpper();
        }
	}

	/// <summary>
	/// The stored "GAIndex" preference picks the account and is capped at the last entry. For
	/// example, with 2 accounts and GAIndex 5, the second account is returned.
	/// </summary>
	public static string GetGoogleEmail()
	{
		string[] googleEmails = GetGoogleEmails();
		if (googleEmails.Length > 0)
		{
			return googleEmails[Math.Min(googleEmails.Length - 1, PlayerPrefs.GetInt("GAIndex", 0))];
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the names of accounts of type "com.google", in AccountManager order. The
	/// AccountManager is created once and cached. An AndroidJavaException is logged, and the array
	/// built so far is returned.
	/// </summary>
	public static string[] GetGoogleEmails()
	{
		string[] emails = new string[0];
		if (!IsAndroid())
		{
			return emails;
		}
		try
		{
			if (accountManager == null)
			{
				AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
				accountManagerClass = new AndroidJavaClass("android.accounts.AccountManager");
				accountManager = accountManagerClass.CallStatic<AndroidJavaObject>("get", new object[]
			    {
				    activity
			    });
			}
			if (accountManager != null)
			{
				AndroidJavaObject[] accounts = accountManager.Call<AndroidJavaObject[]>("getAccountsByType", new object[]
			    {
				    "com.google"
			    });
				if (accounts.Length == 0)
				{
					Debug.Log("No Google/Amazon accounts found");
				}
				emails = new string[accounts.Length];
				for (int index = 0; index < accounts.Length; index++)
				{
					string accountType = accounts[index].Get<string>("type");
					string accountName = accounts[index].Get<string>("name");
					Debug.Log("Account " + (index + 1) + ": " + accountName + " (" + accountType + ")");
					emails[index] = accountName;
				}
			}
			else
			{
				Debug.Log("Can't get AccountManager");
			}
		}
		catch (AndroidJavaException ex)
		{
			Debug.Log(ex.ToString());
		}
		return emails;
	}

	/// <summary>
	/// Returns free megabytes on the volume holding persistentDataPath. Other platforms get 999999.
	/// </summary>
	public static int GetFreeSpace()
	{
		if (!IsAndroid())
		{
			return 999999;
		}
		AndroidJavaObject statFs = new AndroidJavaObject("android.os.StatFs", new object[]
		{
			Application.persistentDataPath
		});
		// Multiplying as long keeps the product from overflowing int before the division. For
		// example, 4096-byte blocks × 262144 available blocks ÷ 1048576 = 1024 MB.
		long freeMegabytes = (long)statFs.Call<int>("getBlockSize", new object[0]) * (long)statFs.Call<int>("getAvailableBlocks", new object[0]) / 1048576L;
		return (int)freeMegabytes;
	}

	/// <summary>
	/// Delegates to a static Java helper class that takes the activity; that helper has to be
	/// present in the Android build.
	/// </summary>
	public static void showAppSettings()
	{
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass utilsClass = new AndroidJavaClass("com.sniperarena.utils.Utils");
		utilsClass.CallStatic("showAppSettings", new object[]
		{
			activity
		});
	}

	/// <summary>
	/// The Java helper call is wrapped in a runnable posted with runOnUiThread, because the dialog
	/// must be built on the Android UI thread. objectName and callback are passed through unchanged
	/// for the Java side.
	/// </summary>
	public static void showAlert(string title, string text, string button1, string button2, string objectName, string callback)
	{
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("runOnUiThread", new object[]
		{
			new AndroidJavaRunnable(delegate()
			{
				AndroidJavaClass utilsClass = new AndroidJavaClass("com.sniperarena.utils.Utils");
				utilsClass.CallStatic("showAlert", new object[]
				{
					activity,
					title,
					text,
					button1,
					button2,
					objectName,
					callback
				});
			})
		});
	}
	/// <summary>
	/// Holds an int, a double, a native pointer, a handle and a type field in one struct; all
	/// fields are private to the struct.
	/// </summary>
	public struct SAnyValue
	{
		int iVal;
		double dVal;
		IntPtr sVal;
		int handle;
		int type;
	}

	/// <summary>
	/// Describes a named file together with a rectangle given by two corner points (x1, y1) and
	/// (x2, y2).
	/// </summary>
	private struct AndroidFrame
	{
		public string file;

		public int x1;

		public int y1;

		public int x2;

		public int y2;
	}
}
