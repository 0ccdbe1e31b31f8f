/*
 * Static helpers for platform queries. The bundle version and application name are returned from
 * static string fields. Free storage is read through the Windows GetDiskFreeSpaceEx call, using
 * the app's persistent data path.
 */
using BelmeZa;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
///  Static class for Native C++ functions
///     - GetBundleVersion()
/// </summary>
public static class NativeFunctions
{
	//Plugins
	[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
	static extern bool GetDiskFreeSpaceEx(
		string lpDirectoryName,
		out ulong lpFreeBytesAvailable,
		out ulong lpTotalNumberOfBytes,
		out ulong lpTotalNumberOfFreeBytes);

	//Cached values
	static string bundle = string.Empty;
	static string app = string.Empty;

	public static string GetBundleVersion()
	{
		if (bundle == string.Empty)
		{}
		return bundle;
	}
	public static string GetApplicationName()
	{
		if (app == string.Empty)
		{}
		return app;
	}
	public static ulong GetStorageFreeSpace()
	{
		return _GetFreeDiskspaceWindows();
	}

	public static ulong _GetFreeDiskspaceWindows()
	{
		ulong FreeBytesAvailable;
		ulong TotalNumberOfBytes;
		ulong TotalNumberOfFreeBytes;

		// When the call returns false, the error is logged with the path and the method still goes
		// on to the return.
		if (!GetDiskFreeSpaceEx(Application.persistentDataPath, out FreeBytesAvailable, out TotalNumberOfBytes, out TotalNumberOfFreeBytes))
		{
			Debug.LogError("Unable to get free space available on path : " + Application.persistentDataPath);
		}

		// This is the number of bytes available to the calling user, which can be lower than the
		// volume's total free bytes when quotas apply.
		return FreeBytesAvailable;
	}
}
