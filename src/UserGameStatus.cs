/*
 * Holds the player's language, avatar and status, and converts them to and from a JSON object with
 * the keys language, avatar and status. It uses MiniJSON along with the avatar and status types'
 * own dictionary conversions.
 */
using System.Collections.Generic;

public class UserGameStatus
{
    // E.g. "avatar": {"layerA":"Dragon","layerB":"Cowl"},
    public string language;
    public PlPlayerAvatar avatar;
    public PlPlayerStatus status;

    public UserGameStatus(string language, PlPlayerAvatar avatar, PlPlayerStatus status)
    {
        this.language = language;
        this.avatar = avatar;
        this.status = status;
    }

	/// <summary>
	/// Avatar and status must be non-null, because their ToJsonDict is called on them directly.
	/// </summary>
	public static string Serialize(UserGameStatus ugs)
	{
        IDictionary<string, object> _Dict = new Dictionary<string, object>();
        _Dict.Add("language", ugs.language);
        _Dict.Add("avatar", ugs.avatar.ToJsonDict());
        _Dict.Add("status", ugs.status.ToJsonDict());

        return MiniJSON.Json.Serialize(_Dict, false);
	}

    public static UserGameStatus Deserialize(string _Txt)
    {
        IDictionary<string, object> _Dict = (IDictionary<string, object>)MiniJSON.Json.Deserialize(_Txt);
        return BuildFromJson(_Dict);
    }

    /// <summary>
    /// All three keys must be present, or the dictionary indexer throws. The nested values must be
    /// JSON objects, which MiniJSON returns as Dictionary&lt;string, object&gt;, or the casts fail.
    /// </summary>
    static UserGameStatus BuildFromJson(IDictionary<string, object> _Dict)
    {
        string _Language = (string)_Dict["language"];
        PlPlayerAvatar _Avatar = PlPlayerAvatar.FromJsonDict((Dictionary<string, object>)_Dict["avatar"]);
        PlPlayerStatus _Status = PlPlayerStatus.FromJsonDict((Dictionary<string, object>)_Dict["status"]);

        UserGameStatus _UserGameStatus = new UserGameStatus(_Language, _Avatar, _Status);
        return _UserGameStatus;
    }

}
