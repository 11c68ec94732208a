/*
 * Static pass-throughs that return Unity's SystemInfo device model and device unique identifier
 * strings; the empty constructor sets nothing up.
 */
using UnityEngine;

// ------------------------------------------------------
public class SystemInfoUtil
{
	//-------------------------------------------------
	public SystemInfoUtil()
	{
	}

	//-------------------------------------------------
	public static string GetDeviceModel()
	{
        return SystemInfo.deviceModel;
	}

	//-------------------------------------------------
	public static string GetDeviceUniqueIdentifier()
	{
        return SystemInfo.deviceUniqueIdentifier;
	}
}
