/*
 * Shows the crystal balance (Money.Cry) and animates it on each change with the shared
 * MenuDollars.SmoothDamp. A change during an animation stops it and jumps to the new value with a
 * particle burst. Grouping uses a space and no decimals, e.g. 1234567 shows "1 234 567".
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class MenuCry : MonoBehaviour {

	public ParticleSystem particle;
	public Transform icon;
	
	private tk2dTextMesh textMesh;
	private double value;
	private double velo;
	
	private NumberFormatInfo numberFormatInfo;
	
	private bool isAnimate;
	
	public double speed = 1.0;
	
	// Use this for initialization
	void Start () 
	{
		textMesh = GetComponent<tk2dTextMesh>();
		value = Money.Cry;
		
		numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		numberFormatInfo.NumberGroupSeparator = " ";
		numberFormatInfo.NumberDecimalDigits = 0;
		
		Money.OnCryChange += OnCryChange;
		isAnimate = false;
		value = Money.Cry;
		SetMesh();
	}
	
	void OnDestroy()
	{
		Money.OnCryChange -= OnCryChange;
	}
	
	
	public void OnCryChange ()
	{
		if(!isAnimate)
			StartCoroutine("Animate");
		else
		{
			try
			{
				StopCoroutine("Animate");
			}
			catch
			{
				Debug.Log ("Cant stop Coroutine");
			}
			particle.transform.position = icon.position;
			particle.Emit(4);
			value = Money.Cry;
			SetMesh();
			isAnimate = false;
		}	
	}
	
	IEnumerator Animate()
	{
		isAnimate = true;
		particle.transform.position = icon.position;
		particle.Emit(4);
		for (float i = 0; i < speed; i += Time.deltaTime) 
		{
			// The remaining smoothing time shrinks as i grows, so the value closes in over about
			// speed seconds before the final snap.
			value = MenuDollars.SmoothDamp(value, Money.Cry, ref velo, speed - i);
			
			SetMesh();
			yield return 0;
		}
		
		value = Money.Cry;
		SetMesh();
		isAnimate = false;
	}
	
	private void SetMesh()
	{
		textMesh.text = value.ToString("n", numberFormatInfo);
		textMesh.Commit();
	}
}
