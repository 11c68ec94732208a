/**
 * Code generated version file.
 */
public class Version {
	/// <summary>
	/// A private constructor blocks instances, so only the static read-only strings below are used.
	/// </summary>
	private Version() { }

	public static readonly string productName = "DragonBox";
	public static readonly string version = "2.0.2";
	public static readonly string buildNumber = "20130712181642";
	public static readonly string buildId = "2013-07-12_18-16-42"; 
}
