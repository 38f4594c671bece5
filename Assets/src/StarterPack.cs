// The starter pack offer runs for ServerData.STARTER_PACK_TIME from SAUser.starter_pack_time
public static class StarterPack
{
	public static bool IsActive
	{
		// A time of 0 or less means the offer never started, so it is inactive whatever the end
		// time says.
		get { return SAUser.starter_pack_time > 0 && SAUser.starter_pack_time_end() > Util.GetUTCUnixTimeSecsLikeInt(); }
	}
}
