/// <summary>
/// Static stamina pool: the Value setter clamps any assignment to 0..maxValue, Check tests that a
/// non-negative cost fits the current value, and Use deducts it, stamping lastusingtime only when
/// the cost is above zero.
/// </summary>
public static class Stamina
{  
    public const int DEFAULT_BATTLE_COST = 3;
	public static int maxValue = 10;

	public static int lastusingtime = 0;
	public static int facebooktime = 0;

	private static float value_ = 0;	
	public static float Value
	{
		get
		{
			return value_;
		}
		
		set
		{
			if (value >= 0)
			{
				if (value <= maxValue)
				{
					value_ = value;
				}
				else
				{
					value_ = maxValue;
				}
			}
			else
			{
				value_ = 0;
			}
		}
	}

	public static bool Check(int cost)
	{
		if (Value - cost >= 0 && cost >= 0)
		{
			return true;
		}
		return false;
	}

	public static bool Use(int cost)
	{
		if (Value - cost >= 0 && cost >= 0)
		{		
			if (cost > 0)
			{
				Value -= cost;
				lastusingtime = Util.GetUTCUnixTimeSecsLikeInt();
			}
			
			return true;
		}
		
		return false;
	}
}
