using UnityEngine;

// Offers the starter pack for the time it has left; buying goes through the store as in the cash shop
public class StarterPackDialog : DialogBasic
{
	public tk2dUIItem buyButton;
	public tk2dTextMesh timeText;

	public override void Start()
	{
		base.Start();
		buyButton.OnClick += OnBuy;
	}

	protected override void Update()
	{
		base.Update();
		// Rebuilt every frame so the remaining time counts down live.
		timeText.text = Words.GetEndingTime(Util.GetUTCUnixTimeSecsLikeInt(), SAUser.starter_pack_time_end(), Words.ColorTypes.upgrade);
	}

	private void OnBuy()
	{
		// Takes the first STARTER_PACK sku. If none exists nothing is bought, but the dialog still
		// closes.
		SASku2 sku = Skus.GetSkus().Find(s => s.type == SASku2.Type.STARTER_PACK);
		if (sku != null)
			SAAndroidBilling.Instance.Purchase(sku.sku);
		Close();
	}
}
