// A country flag (login "flagcountry"), filled by ServerData.Setup
public class Flag
{
	/// <summary>
	/// Plain holder; the fields hold whatever the server sent, with no checks.
	/// </summary>
	public int id;
	public string name;
	public string country_code;
	public int shop;
	public int region;
	public int chat_region;
}
