/*
 * On start, lays out the button's parent and its counter in one of two fixed arrangements chosen
 * by SAUser.ir_button. The counter shows only when helmet battery plus weapon IR bonus is
 * positive. SetMask resizes a UI mask to the share of work time done.
 */
using UnityEngine;

public class SpecialButton: MonoBehaviour
{
    public float maskmaxvalue;
    public tk2dUIMask mask;

    [SerializeField]
    private GameObject counter;

    private void Start()
    {
        if (SAUser.ir_button)
        {
            this.transform.parent.localPosition = new Vector3(325f, 231f, 500f);
            this.transform.parent.localScale = new Vector3(1f, 1f, 1f);

            counter.transform.localPosition = new Vector3(-137f, 0f, 0f);
            counter.transform.localScale = new Vector3(1f, 1f, 1f);

            GetComponentInChildren<tk2dTextMesh>().transform.localScale = new Vector3(1f, 1f, 1f);

        }
        else
        {
            this.transform.parent.localPosition = new Vector3(136f, 871f, 500f);
            this.transform.parent.localScale = new Vector3(0.75f, 0.75f, 1f);

            counter.transform.localPosition = new Vector3(137f, 0f, 0f);
            // A -1 x scale mirrors the counter horizontally, and the text mesh below gets the same
            // flip.
            counter.transform.localScale = new Vector3(-1, 1f, 1f);

            GetComponentInChildren<tk2dTextMesh>().transform.localScale = new Vector3(-1, 1f, 1f);

        }

        float battery = (float)(Helmets.GetActiveHelmet().attributes.battery + Weapons.GetActiveWeapon().ir_bonus);

        if (battery > 0)
        {
            counter.SetActive(true);

        } else {
            counter.SetActive(false);
        }
    }

	public void SetMask(float worktime, float workedtime){

		float perc = 1f;
        if (worktime != 0f)
        {
		    // This equals workedtime / worktime: 3 of 12 gives 0.25, so the mask height is a
		    // quarter of maskmaxvalue. A zero worktime keeps the full height.
		    perc = workedtime * 100f / worktime / 100f;
        }
		
		mask.size = new Vector2(mask.size.x, maskmaxvalue * perc);
		
		mask.Build();
	}
	

}
