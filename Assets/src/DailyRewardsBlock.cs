/*
 * Lays out the icon groups of one daily reward inside this block, either stacked downward
 * (setVertical) or in a row (setHorisontal). The groups are money, crystals, boosters, tuning
 * items and two cups. Each step shows a group only when the reward holds it and reads its local
 * bounds from DailyRewardsIconBlock, DailyRewardsTuningBlock or the cup sprite. It then places the
 * group after the previous one and merges the group's bounds into a running Bounds with
 * Encapsulate. At the end the block's own position is shifted by that running bounds' centre, so
 * the content is centred on the parent along the layout axis.
 */
using UnityEngine;

public class DailyRewardsBlock : MonoBehaviour {
    public Transform money;
    public tk2dTextMesh money_count;

    public Transform crystal;
    public tk2dTextMesh crystal_count;

    public Transform boost;
    public tk2dTextMesh boost_count;

    public Transform tuning;
    public tk2dTextMesh tuning_count;
    public tk2dSprite cup;
    public tk2dSprite cup3;

    public Transform crystalSingle;
    public Transform moneySingle;

    /// <summary>
    /// Each group's y is the previous group's y minus the previous block's height, and its x is the
    /// negated centre of its own bounds, so every group is centred on x 0. The 30-unit gap is added
    /// to the previous height only when that block has width, so a hidden group, whose bounds are
    /// empty, adds neither height nor gap.
    /// </summary>
    public void setVertical(DailyReward reward) {
        var distance = 30f;
        var bounds = new Bounds();

        money.gameObject.SetActive(false);
        moneySingle.gameObject.SetActive(false);
        moneySingle.gameObject.SetActive(reward.GetRewardTypes() == DailyReward.RewardType.DOLLARS);
        var myBlocStat = moneySingle.GetComponent<DailyRewardsIconBlock>();
        var block = myBlocStat.getBounds();
        // Negating the bounds centre puts the group's visual centre on x 0; for example a centre x
        // of 12 gives localPosition x -12.
        moneySingle.localPosition = new Vector3(-block.center.x, 0, 0);
        // Bounds come back in the group's own space, so they are moved by the group's position
        // before being merged into the block-space total.
        block.center += moneySingle.localPosition;
        bounds.Encapsulate(block);

        money_count.text = "" + reward.dollars;
        money.gameObject.SetActive(reward.dollars > 0);
        myBlocStat = money.GetComponent<DailyRewardsIconBlock>();
        if (block.size.x > 0)
            block.size += new Vector3(0, distance, 0);

        // With dollars alone, the 30 added just above is taken back and 16 is added instead. The
        // first icon is reset to unit scale and moved 14 units right, because subtracting -14 adds
        // 14 to x.
        if (reward.GetRewardTypes() == DailyReward.RewardType.DOLLARS) {
            block.size += new Vector3(0, -distance + 16f, 0);
            myBlocStat.icons[0].transform.localScale = Vector3.one;
            myBlocStat.icons[0].transform.localPosition -= new Vector3(-14f, 0, 0);
        }
        // Example: a moneySingle block 40 high plus the 30 gap puts money 70 units below
        // moneySingle.
        money.localPosition = new Vector3(-myBlocStat.getBounds().center.x, moneySingle.localPosition.y - block.size.y, 0);
        // block is re-read from money after it is placed, so the next group is offset by money's
        // height rather than moneySingle's.
        block = myBlocStat.getBounds();
        block.center += money.localPosition;
        if (block.size.x > 0) {
            bounds.Encapsulate(block);
        }

        crystal.gameObject.SetActive(false);
        crystalSingle.gameObject.SetActive(false);
        crystalSingle.gameObject.SetActive(reward.GetRewardTypes() == DailyReward.RewardType.CRYSTALS);
        myBlocStat = crystalSingle.GetComponent<DailyRewardsIconBlock>();
        if (block.size.x > 0) {
            block.size += new Vector3(0, distance, 0);
        }
        // crystalSingle goes below money, shifted down by money's height plus the gap when money
        // has width.
        crystalSingle.localPosition = new Vector3(-myBlocStat.getBounds().center.x, money.localPosition.y - block.size.y, 0);
        block = myBlocStat.getBounds();
        block.center += crystalSingle.localPosition; if (block.size.x > 0) {
            bounds.Encapsulate(block);
        }
        crystal_count.text = "" + reward.crystals;
        crystal.gameObject.SetActive(reward.crystals > 0);
        myBlocStat = crystal.GetComponent<DailyRewardsIconBlock>();
        if (block.size.x > 0) {
            block.size += new Vector3(0, distance, 0);
        }
        if (reward.GetRewardTypes() == DailyReward.RewardType.CRYSTALS) {
            // With crystals alone the gap just added is cancelled. Unlike the dollars case, no 16
            // units are added back.
            block.size += new Vector3(0, -distance, 0);
            myBlocStat.icons[0].transform.localScale = Vector3.one;
            myBlocStat.icons[0].transform.localPosition -= new Vector3(-14f, 0, 0);
        }
        crystal.localPosition = new Vector3(-myBlocStat.getBounds().center.x, crystalSingle.localPosition.y - block.size.y, 0);
        block = myBlocStat.getBounds();
        block.center += crystal.localPosition;
        if (block.size.x > 0) {
            bounds.Encapsulate(block);
        }

        boost_count.text = "" + reward.boosters;
        boost.gameObject.SetActive(reward.boosters > 0);
        myBlocStat = boost.GetComponent<DailyRewardsIconBlock>();
        boost.localPosition = new Vector3(-myBlocStat.getBounds().center.x, crystal.localPosition.y - block.size.y, 0);
        block = myBlocStat.getBounds();
        // When something is already laid out and there are boosters, the boost group moves beside
        // the others on row y 0 instead of below them. x = bounds.max.x - centre.x + extents.x
        // puts its left edge on the right edge of the total; for example max 50, centre 5 and
        // extents 20 give x 65, so the group spans 50 to 90.
        if (bounds.size.x > 0 && reward.boosters > 0) {
            boost.localPosition = new Vector3(bounds.max.x + (-block.center.x + block.extents.x), 0, 0);
        }
        block.center += boost.localPosition;
        if (block.size.x > 0) {
            bounds.Encapsulate(block);
        }
        // With boosters placed beside money or crystals, all three move left by the total's centre
        // so the row is centred, and the boost group gets a further 10 units.
        if (reward.crystals > 0 || reward.dollars > 0) {
            if (reward.boosters > 0) {
                boost.localPosition += new Vector3(-bounds.center.x + 10f, 0, 0);
                crystal.localPosition += new Vector3(-bounds.center.x, 0, 0);
                money.localPosition += new Vector3(-bounds.center.x, 0, 0);
            }
        }

        this.tuning.gameObject.SetActive(reward.tuning_amount > 0);
        var tuning = this.tuning.GetComponent<DailyRewardsTuningBlock>();

        if (block.size.x > 0) {
            block.size += new Vector3(0, distance, 0);
        }
        this.tuning.localPosition = new Vector3(-tuning.getBounds(reward).center.x, boost.localPosition.y - block.size.y, 0);
        // When tuning is the only reward type, the whole block is scaled so the tuning bounds
        // become 370 wide; for example a width of 185 doubles the current scale.
        var tuningProLabel = 370f;
        block = tuning.getBounds(reward);
        if (block.size.x > 0) {
            block.size += new Vector3(0, 20f, 0);
        }
        if (reward.GetRewardTypes() == DailyReward.RewardType.TUNING_AMOUNT) {
            if (block.size.x > 0) {
                gameObject.transform.localScale *= tuningProLabel / block.size.x;
            }
        }
        // When tuning is combined with other types, the tuning group is scaled so its padded
        // height maps to 240; for example a height of 120 gives scaleY 2. Its x position is
        // multiplied by the same factor and it is lowered by half its extents. Its bounds are then
        // scaled by scaleY in width and by scaleY / 2 in height.
        if ((reward.GetRewardTypes() & DailyReward.RewardType.TUNING_AMOUNT) == DailyReward.RewardType.TUNING_AMOUNT) {
            if (bounds.size.y > 0) {
                var scaleY = 240f / block.size.y;
                this.tuning.transform.localScale *= scaleY;
                this.tuning.transform.localPosition = Vector3.Scale(new Vector3(scaleY, 1, 1), this.tuning.transform.localPosition);
                this.tuning.transform.localPosition -= new Vector3(0, block.extents.y / 2, 0);
                block.size = Vector3.Scale(block.size, new Vector3(scaleY, scaleY / 2, 1));
            }
        }
        block.center += this.tuning.localPosition;
        if (block.size.x > 0) {
            bounds.Encapsulate(block);
        }

        cup.gameObject.SetActive(reward.cup_1);
        if (block.size.x > 0) {
            block.size += new Vector3(0, distance, 0);
        }
        // The x offset reuses myBlocStat, which at this point still holds the boost group's
        // DailyRewardsIconBlock.
        cup.transform.localPosition = new Vector3(-myBlocStat.getBounds().center.x, this.tuning.localPosition.y - block.size.y, 0);
        // An empty Bounds when the cup is off gives it no width, so the next gap and height are
        // skipped.
        block = reward.cup_1 ? cup.GetBounds() : new Bounds();
        block.center += cup.transform.localPosition;
        if (block.size.x > 0) {
            bounds.Encapsulate(block);
        }

        cup3.gameObject.SetActive(reward.cup_3);
        if (block.size.x > 0) {
            block.size += new Vector3(0, distance, 0);
        }
        cup3.transform.localPosition = new Vector3(-myBlocStat.getBounds().center.x, cup.transform.localPosition.y - block.size.y, 0);
        block = reward.cup_3 ? cup3.GetBounds() : new Bounds();
        block.center += cup3.transform.localPosition;
        if (block.size.x > 0) {
            bounds.Encapsulate(block);
        }

        // Only y is centred; x is reset to 0. For example a total centre y of -100 raises the
        // block by 100.
        var p = transform.localPosition;
        p.x = 0;
        p.y -= bounds.center.y;
        transform.localPosition = p;
    }

    /// <summary>
    /// Places groups left to right with a 20-unit gap. Because the total starts at the origin,
    /// bounds.size.x works as the running width, and each group's left edge is put there with x =
    /// size.x - centre.x + extents.x. For example, with an empty total and a money block with
    /// centre 5 and extents 30, x is 25 and the block spans 0 to 60.
    /// </summary>
    public void setHorisontal(DailyReward reward) {
        var distance = 20f;
        var bounds = new Bounds();

        money_count.text = "" + reward.dollars;
        money.gameObject.SetActive(reward.dollars > 0);
        var myBlocStat = money.GetComponent<DailyRewardsIconBlock>();
        var block = myBlocStat.getBounds();
        money.localPosition = new Vector3(bounds.size.x + (-block.center.x + block.extents.x), 0, 0);
        block.center += money.localPosition;
        bounds.Encapsulate(block);

        crystal_count.text = "" + reward.crystals;
        crystal.gameObject.SetActive(reward.crystals > 0);
        myBlocStat = crystal.GetComponent<DailyRewardsIconBlock>();
        // The gap is added only after a block with width. Enlarging size keeps the centre, so the
        // total grows 10 units on each side and the next group starts 20 further right.
        if (block.size.x > 0) {
            bounds.size += new Vector3(distance, 0, 0);
        }
        crystal.localPosition = money.localPosition + new Vector3(block.size.x, 0, 0);
        block = myBlocStat.getBounds();
        crystal.localPosition = new Vector3(bounds.size.x + (-block.center.x + block.extents.x), 0, 0);
        block.center += crystal.localPosition;
        bounds.Encapsulate(block);

        boost_count.text = reward.boosters.ToString();
        boost_count.Commit();
        boost.gameObject.SetActive(reward.boosters > 0);
        myBlocStat = boost.GetComponent<DailyRewardsIconBlock>();
        if (block.size.x > 0) {
            bounds.size += new Vector3(distance, 0, 0);
        }
        block = myBlocStat.getBounds();
        boost.localPosition = new Vector3(bounds.size.x + (-block.center.x + block.extents.x), 0, 0);
        block.center += boost.localPosition;
        bounds.Encapsulate(block);

        this.tuning.gameObject.SetActive(reward.tuning_amount > 0);
        var tuning = this.tuning.GetComponent<DailyRewardsTuningBlock>();
        if (block.size.x > 0) {
            bounds.size += new Vector3(distance, 0, 0);
        }
        block = tuning.getBounds(reward);
        this.tuning.localPosition = new Vector3(bounds.size.x + (-block.center.x + block.extents.x), 0, 0);
        block.center += this.tuning.localPosition;
        bounds.Encapsulate(block);

        cup.gameObject.SetActive(reward.cup_1);
        if (block.size.x > 0) {
            bounds.size += new Vector3(distance, 0, 0);
        }
        block = reward.cup_1 ? cup.GetBounds() : new Bounds();
        cup.transform.localPosition = new Vector3(bounds.size.x + (-block.center.x + block.extents.x), 0, 0);
        block.center += cup.transform.localPosition;
        bounds.Encapsulate(block);

        cup3.gameObject.SetActive(reward.cup_3);
        if (block.size.x > 0) {
            bounds.size += new Vector3(distance, 0, 0);
        }
        block = reward.cup_3 ? cup3.GetBounds() : new Bounds();
        cup3.transform.localPosition = new Vector3(bounds.size.x + (-block.center.x + block.extents.x), 0, 0);
        block.center += cup3.transform.localPosition;
        bounds.Encapsulate(block);

        // Only x is centred here; y is reset to 0, and the block moves left by the total's centre.
        var p = transform.localPosition;
        p.y = 0;
        p.x -= bounds.center.x;
        transform.localPosition = p;
    }
}
