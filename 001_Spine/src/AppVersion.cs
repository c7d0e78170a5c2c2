/*
 * Exposes the built-in version, with minor left at zero. It reads and writes a version string kept
 * in PlayerPrefs, and packs a version into one int.
 */
using System;
using UnityEngine;

public class AppVersion
{
	private static readonly int _major = 2;
	private static readonly int _minor;
	private static readonly int _build = 35;
	private static readonly string _playerPrefKey = "AppVersion";

	public static Version Version
	{
		get
		{
			return new Version(_major, _minor, _build);
		}
	}
	
	public static Version LocalVersion
	{
		get
		{
			Version ver = null;
			if(PlayerPrefs.HasKey(_playerPrefKey))
			{
				string vs = PlayerPrefs.GetString(_playerPrefKey);
				ver = new Version(vs);			
			}
			// Null when nothing has been stored yet.
			return ver;
		}
	}

	public static int ToInt(Version version)
	{
		// Packs as major*100000 + minor*1000 + build, e.g. 2.0.35 becomes 200035; the order holds
		// only while minor is below 100 and build below 1000.
		return version.Major * 100000 + version.Minor * 1000 + version.Build;
	}

	public static void SetVersion(Version version)
	{
		// Stores only major.minor.build, the three fields LocalVersion parses back.
		PlayerPrefs.SetString(_playerPrefKey, version.ToString(3));
	}
}
