/*
 * Shows the dollar balance, animating each change with a damped count toward Money.Dollars plus a
 * particle burst. A second change mid-animation stops the coroutine and snaps to the new value.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class MenuDollars : MonoBehaviour {
	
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
		value = Money.Dollars;
		
		numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		numberFormatInfo.NumberGroupSeparator = " ";
		numberFormatInfo.NumberDecimalDigits = 0;
		
		Money.OnDollarsChange += OnDollarsChange;
		isAnimate = false;
		value = Money.Dollars;
		SetMesh();
	}
	
	void OnDestroy()
	{
		Money.OnDollarsChange -= OnDollarsChange;
	}
	
	
	public void OnDollarsChange ()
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
			value = Money.Dollars;
			SetMesh();
			isAnimate = false;
		}
		
	}
	
	IEnumerator Animate()
	{
		isAnimate = true;
		particle.transform.position = icon.position;
		particle.Emit(4);
		// Elapsed time i shortens the smoothing time each frame; after speed seconds the value is
		// set exactly to the target.
		for (float i = 0; i < speed; i += Time.deltaTime) 
		{
			value = SmoothDamp(value, Money.Dollars, ref velo, speed - i);
			
			SetMesh();
			yield return 0;
		}
		
		value = Money.Dollars;
		SetMesh();
		isAnimate = false;
	}
	
	private void SetMesh()
	{
		textMesh.text = value.ToString("n", numberFormatInfo);
		textMesh.Commit();
	}
	
	/// <summary>
	/// A double-precision damped step toward target that updates currentVelocity in place. For
	/// example, with current 0, target 100, smoothTime 1, deltaTime 0.1 and velocity 0, it returns
	/// about 1.72 and leaves velocity about 32.8.
	/// </summary>
	public static double SmoothDamp (double current, double target, ref double currentVelocity, double smoothTime) 
	{
		double deltaTime = Time.deltaTime;
		double maxSpeed = double.PositiveInfinity;
		
		// The floor keeps the division below from reaching zero or negative smoothTime.
		smoothTime = System.Math.Max(0.0001f, smoothTime);
		double num = 2F / smoothTime;
		double num2 = num * deltaTime;
		
		double num3 = 1F / (1F + num2 + 0.48F * num2 * num2 + 0.235F * num2 * num2 * num2);
		double num4 = current - target;
		double num5 = target;
		// With maxSpeed infinite this limit is infinite too, so the clamp never changes num4.
		double num6 = maxSpeed * smoothTime;
		
		num4 = Clamp(num4, -num6, num6);
		target = current - num4;
		double num7 = (currentVelocity + num * num4) * deltaTime;
		currentVelocity = (currentVelocity - num * num7) * num3;
		double num8 = target + (num4 + num7) * num3;
		
		// If the step would pass the target, it lands exactly on target and velocity becomes zero.
		if ((num5 - current > 0.0f) == (num8 > num5)) {
			num8 = num5;
			currentVelocity = (num8 - num5) / deltaTime;
		}
		
		return num8;
	}
	
	/// <summary>
	/// Returns min below the range, max above it, and the value unchanged otherwise.
	/// </summary>
	public static double Clamp(double value, double min, double max) 
	{
		if (value < min)
		{
			value = min;
		} 
		else if (value > max) 
		{
			value = max;
		}
		
		return value;
	}

}
