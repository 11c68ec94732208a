using UnityEngine;

public class Facebook
{
	private Facebook () {}
	
	// Wrapper around PrefMgr just for meaning
	public static bool CanFeatureFacebookShare() { return !PrefMgr.IsSchoolVersion(); }
	
	// Facebook URL dialog : https://developers.facebook.com/docs/reference/dialogs/feed
	// Facebook share dialog would be more trustworthy      https://developers.facebook.com/docs/share
//	https://developers.facebook.com/docs/plugins/share-button/
	public static void OpenFacebookShare(string app_id, string link, string picture, string name, string caption, string description, string redirect_uri) {
		string URL = 
			"https://www.facebook.com/dialog/feed?" + 
				"app_id=" + app_id +
				"&link=" + WWW.EscapeURL(link) +
				"&picture=" + WWW.EscapeURL(picture) +
				"&name=" + WWW.EscapeURL(name) +
				"&caption=" + WWW.EscapeURL(caption) +
				"&description=" + WWW.EscapeURL(description) +
				"&redirect_uri=" + WWW.EscapeURL(redirect_uri);
		ScIntro.OpenUrl(URL, "Facebook Share", true);
	}
}
