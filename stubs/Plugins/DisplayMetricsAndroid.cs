// Stands in for the DisplayMetricsAndroid plugin (the Android display's dots per inch): there is no
// Android here, so both are 0 (unknown).
public static class DisplayMetricsAndroid
{
	public static float XDPI
	{
		get { return 0f; }
	}

	public static float YDPI
	{
		get { return 0f; }
	}
}
