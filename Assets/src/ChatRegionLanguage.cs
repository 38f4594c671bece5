using Sfs2X.Entities.Data;

// Which chat region a device language (and country, empty for any) goes to (login "chat_region_languages")
public class ChatRegionLanguage
{
	public string language;
	public string country;
	public int region;

	/// <summary>
	/// Built from one table row. The three values are kept as received.
	/// </summary>
	public ChatRegionLanguage(ISFSObject o)
	{
		language = o.GetUtfString("language");
		country = o.GetUtfString("country");
		region = o.GetInt("region");
	}
}
