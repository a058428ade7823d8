/*
 * Static helpers that report device, app and account details to the rest of the client. Version,
 * OS, model and package name come straight from Unity's Application and SystemInfo. The token is
 * read from the player data held by the DataManager singleton. Device generation is found by
 * mapping a hardware identifier string to a DeviceGeneration value. Two private callAndroidFunc
 * overloads call a named method on a Java-side singleton, and any exception they hit is logged
 * rather than thrown.
 */
using UnityEngine;

namespace Client
{
	public class Platform
	{
		public static string GetIphoneVersion()
		{
			return "";
		}

		public static void OpenSystemSetting()
		{
		}

		public static string GetChannel()
		{
			return "App Store";
		}

		public static void TelPhoneNumber(string phoneNumber)
		{
		}

		public static string GetURLConnection()
		{
			return "";
		}

		public static bool IsWeixinAvailable()
		{
			try
			{
				return true;
			}
			catch (System.Exception e)
			{
				LogManager.LogException(e);
			}
			return false;
		}

		public static string GetDeviceBrand()
		{
			return "Apple";
		}

		public static string GetSoucre()
		{
			try
			{
				return "iOS";
			}
			catch (System.Exception e)
			{
				LogManager.LogException(e);
			}
			return string.Empty;
		}

		public static void OpenApp(string url, bool onece)
		{
			Debug.Log("static OpenApp = " + url);
		}

		public static void OpenVedioPermissino()
		{
		}

		public static void OpenAudioPermission()
		{
		}

		/// <summary>
		/// Application.version is the version string set in Unity's player settings.
		/// </summary>
		public static string GetVersion()
		{
			return Application.version;
		}

		public static string GetOSVersion()
		{
			return SystemInfo.operatingSystem;
		}

		public static string GetDeviceModel()
		{
			return SystemInfo.deviceModel;
		}

		/// <summary>
		/// Application.identifier is the app's bundle or package id, not a device id.
		/// </summary>
		public static string GetPackageName()
		{
			return Application.identifier;
		}

		/// <summary>
		/// Goes through DataManager's playerData property, so it reads the PlayerData of the
		/// registered PlayerSetting record. A null token and an empty token both come back as
		/// string.Empty.
		/// </summary>
		public static string GetToken()
		{
			if (!string.IsNullOrEmpty(TSingleton<DataManager>.Singleton.playerData.UserToken))
			{
				return TSingleton<DataManager>.Singleton.playerData.UserToken;
			}
			return string.Empty;
		}

		public static bool IsIpx()
		{
			return false;
		}

		public static bool IsIPad()
		{
			return false;
		}

		public static DeviceGeneration GetiOSDeviceGeneration()
		{
			// Identifiers have the form "iPhoneN,M", "iPadN,M" or "iPodN,M", and several map to
			// one generation: "iPhone9,1" and "iPhone9,3" both return iPhone7. Any string not
			// listed here, including an empty one, falls to default and returns
			// DeviceGeneration.Unknown.
			switch (GetIphoneVersion())
			{
			case "iPhone1,1":
				return DeviceGeneration.iPhone;
			case "iPhone1,2":
				return DeviceGeneration.iPhone3G;
			case "iPhone2,1":
				return DeviceGeneration.iPhone3GS;
			case "iPhone3,1":
			case "iPhone3,2":
			case "iPhone3,3":
				return DeviceGeneration.iPhone4;
			case "iPhone4,1":
				return DeviceGeneration.iPhone4S;
			case "iPhone5,1":
			case "iPhone5,2":
				return DeviceGeneration.iPhone5;
			case "iPhone5,3":
			case "iPhone5,4":
				return DeviceGeneration.iPhone5C;
			case "iPhone6,1":
			case "iPhone6,2":
				return DeviceGeneration.iPhone5S;
			case "iPhone7,2":
				return DeviceGeneration.iPhone6;
			case "iPhone7,1":
				return DeviceGeneration.iPhone6Plus;
			case "iPhone8,1":
				return DeviceGeneration.iPhone6S;
			case "iPhone8,2":
				return DeviceGeneration.iPhone6SPlus;
			case "iPhone8,4":
				return DeviceGeneration.iPhoneSE1Gen;
			case "iPhone9,1":
			case "iPhone9,3":
				return DeviceGeneration.iPhone7;
			case "iPhone9,2":
			case "iPhone9,4":
				return DeviceGeneration.iPhone7Plus;
			case "iPhone10,1":
			case "iPhone10,4":
				return DeviceGeneration.iPhone8;
			case "iPhone10,2":
			case "iPhone10,5":
				return DeviceGeneration.iPhone8Plus;
			case "iPhone10,3":
			case "iPhone10,6":
				return DeviceGeneration.iPhoneX;
			case "iPad1,1":
				return DeviceGeneration.iPad1Gen;
			case "iPad2,1":
			case "iPad2,2":
			case "iPad2,3":
			case "iPad2,4":
				return DeviceGeneration.iPad2Gen;
			case "iPad3,1":
			case "iPad3,2":
			case "iPad3,3":
				return DeviceGeneration.iPad3Gen;
			case "iPad3,4":
			case "iPad3,5":
			case "iPad3,6":
				return DeviceGeneration.iPad4Gen;
			case "iPad4,1":
			case "iPad4,2":
			case "iPad4,3":
				return DeviceGeneration.iPadAir1;
			case "iPad5,3":
			case "iPad5,4":
				return DeviceGeneration.iPadAir2;
			case "iPad6,7":
			case "iPad6,8":
				return DeviceGeneration.iPadPro1Gen;
			case "iPad6,3":
			case "iPad6,4":
				return DeviceGeneration.iPadPro10Inch1Gen;
			case "iPad7,1":
			case "iPad7,2":
				return DeviceGeneration.iPadPro2Gen;
			case "iPad7,3":
			case "iPad7,4":
				return DeviceGeneration.iPadPro10Inch2Gen;
			case "iPad2,5":
			case "iPad2,6":
			case "iPad2,7":
				return DeviceGeneration.iPadMini1Gen;
			case "iPad4,4":
			case "iPad4,5":
			case "iPad4,6":
				return DeviceGeneration.iPadMini2Gen;
			case "iPad4,7":
			case "iPad4,8":
			case "iPad4,9":
				return DeviceGeneration.iPadMini3Gen;
			case "iPad5,1":
			case "iPad5,2":
				return DeviceGeneration.iPadMini4Gen;
			case "iPod1,1":
				return DeviceGeneration.iPodTouch1Gen;
			case "iPod2,1":
				return DeviceGeneration.iPodTouch2Gen;
			case "iPod3,1":
				return DeviceGeneration.iPodTouch3Gen;
			case "iPod4,1":
				return DeviceGeneration.iPodTouch4Gen;
			case "iPod5,1":
				return DeviceGeneration.iPodTouch5Gen;
			case "iPod7,1":
				return DeviceGeneration.iPodTouch6Gen;
			default:
				return DeviceGeneration.Unknown;
			}
		}

		/// <summary>
		/// Each call looks up the Java class by name, gets its instance through the static
		/// getInstance, and invokes funName with args. The using blocks dispose both JNI wrappers
		/// after every call. Any exception is logged and default(T) is returned: null for reference
		/// types, false for bool, 0 for numbers. Callers therefore cannot tell a failed call from a
		/// real default result.
		/// </summary>
		private static T callAndroidFunc<T>(string funName, params object[] args)
		{
			try
			{
				using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.bratebex.codebox.Platform"))
				{
					using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance"))
					{
						return androidJavaObject.Call<T>(funName, args);
					}
				}
			}
			catch (System.Exception e)
			{
				LogManager.LogException(e);
			}
			return default(T);
		}

		/// <summary>
		/// Works the same way as the generic overload but returns nothing, so a failure is visible
		/// only in the log.
		/// </summary>
		private static void callAndroidFunc(string funName, params object[] args)
		{
			try
			{
				using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.bratebex.codebox.Platform"))
				{
					using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance"))
					{
						androidJavaObject.Call(funName, args);
					}
				}
			}
			catch (System.Exception e)
			{
				LogManager.LogException(e);
			}
		}

		public static bool IsPad()
		{
			return true;
		}
	}
}
