using System;
using UnityEngine;

public class MatchmakingTips : MonoBehaviour
{
    public class Bundle
    {
        public string word;

        public string assetBundle;

        public string assetName;

        /// <summary>
        /// For 7 this gives word "LOADINGTIP_7", bundle "tips/tip_07" and asset "tip_07". D2 pads
        /// the index to two digits.
        /// </summary>
        public Bundle(int tipIndex)
        {
            this.word = "LOADINGTIP_" + tipIndex;

            this.assetBundle = "tips/tip_" + tipIndex.ToString("D2");

            this.assetName = "tip_" + tipIndex.ToString("D2");
        }
    }

    private int max = 1;
	
	public Bundle Current()
	{
		// Index 0 until Next runs for the first time.
		int tipIndex = PlayerPrefs.GetInt("MatchmakingTipsIndex", 0);

        return new Bundle(tipIndex);
	}

    // Выбираем следующую картинку
    // На лоадингах Update при каждом запуске игры мы не рпименяем изменения покуда пользователь не запустит матч
    public void Next()
    {
        // Обновляем на следующую картинку
        int index = PlayerPrefs.GetInt("MatchmakingTipsIndex", 0);

        // Потом устанавливаем новую картинку
        int counter = PlayerPrefs.GetInt("MatchmakingTipsCounter", 1);

        // The first calls walk tips 1, 2, ... in order. Once the counter reaches max, a random tip
        // in [1, max) is picked, with max itself excluded.
        if (counter < max)
        {
            index = counter;

            PlayerPrefs.SetInt("MatchmakingTipsCounter", counter + 1);
        }
        else
        {
            index = UnityEngine.Random.Range(1, max);
        }

        PlayerPrefs.SetInt("MatchmakingTipsIndex", index);

        PlayerPrefs.Save();
    }

	void Awake()
	{
        // Counts consecutive localized tips from 1. With LOADINGTIP_1 to LOADINGTIP_5 present, max
        // becomes 6.
        for (var i = 1; i < 100; ++i)
        {
            string word = "LOADINGTIP_" + i;

            if (Localization.GetWordUnsafe(word) != null)
            {
                ++max;
            }
            else
            {
                break;
            }
        }
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
