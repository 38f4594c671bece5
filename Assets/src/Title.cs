/*
 * Rank-point tier tables built by SetupTitles from one server array: images keeps each entry's
 * server title, and titles pairs the same thresholds with generated names "RANK_1", "RANK_2" and
 * so on. Threshold lookups scan from the last index down and stop at the first threshold not above
 * the points. This yields the highest tier reached when thresholds ascend. Until SetupTitles runs,
 * both arrays are empty and the lookups return their fallbacks.
 */
using System;

public static class Title
{
    public static Titles[] titles = new Titles[0];
	public static Titles[] images = new Titles[0];


	public static string GetName(Int64 rankpoints)
	{
		int count = titles.Length;
		
		// Example: with thresholds 0, 100 and 500, 250 points stop at index 1 and give "RANK_2";
		// points below every threshold give an empty string.
		for (int i = count - 1; i >= 0; i--)
		{
			if (rankpoints >= titles[i].rankpoints)
			{
				return titles[i].name;
			}
		}

		return string.Empty;
	}

	public static string GetImageName(Int64 rankpoints)
	{
		int count = images.Length;

		for (int i = count - 1; i >= 0; i--)
		{
			if (rankpoints >= images[i].rankpoints)
			{
				return images[i].name;
			}
		}

		return "recruit";
	}

    public static string GetImageNameRank(int rank)
    {
        int count = images.Length;

        if (rank >= 0 && rank <= count - 1)
        {
            return images[rank].name;
        }

        return "recruit";
    }

    public static int GetImageIndex(long value)
	{
		int count = images.Length;
		
		for (int i = count - 1; i >= 0; i--)
		{
			if (value >= images[i].rankpoints)
			{
				return i;
			}
		}
		
		// Below every threshold this returns the last index, and -1 when images is empty.
		return images.Length - 1;
	}
	
	public static int GetImageIndexViaName(string name)
	{
		int count = images.Length;
		
		for (int i = count - 1; i >= 0; i--)
		{
			if (images[i].name == name)
			{
				return i;
			}
		}
		
		return -1;
	}

	public class Titles
	{
		public string name;
		public Int64 rankpoints;
	}

    public static void SetupTitles(Sfs2X.Entities.Data.ISFSArray ttls)
    {
        int count = ttls.Size();

        Array.Resize<Titles>(ref titles, count);
        Array.Resize<Titles>(ref images, count);

        for (int i = 0; i < count; i++)
        {
            images[i] = new Title.Titles();
            images[i].name = ttls.GetSFSObject(i).GetUtfString("title");
            images[i].rankpoints = ttls.GetSFSObject(i).GetLong("rp");

            titles[i] = new Title.Titles();
            titles[i].name = "RANK_" + (i + 1);
            titles[i].rankpoints = ttls.GetSFSObject(i).GetLong("rp");
        }
    }
}
