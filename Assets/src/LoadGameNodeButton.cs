/*
 * Node button that ignores clicks while its lock or cooldown icon is active. Otherwise it passes
 * node_id to OnNodeClick if Stamina.Check accepts stamina_cost, and shows the not-enough-stamina
 * notice if it does not.
 */
using UnityEngine;

public class LoadGameNodeButton : MonoBehaviour
{
	public int stamina_cost = 0;
	public int node_id = 0;
	/// <summary>
	/// Must be assigned before any allowed click, because OnClick invokes it directly.
	/// </summary>
	public System.Action<int> OnNodeClick;
	
	private tk2dUIItem btn;
	
	public tk2dTextMesh timer;
	public tk2dTextMesh PlayersBlue;
	public tk2dTextMesh PlayersRed;
	
	public tk2dSprite iconCircle;
	public tk2dSprite iconPlay;
	public tk2dSprite iconLock;
	public tk2dSprite iconCooldown;
	public tk2dSprite iconFlag;
	
	public tk2dSlicedSprite lineTeamBlue;
	public tk2dSlicedSprite lineTeamRed;
	
	// Use this for initialization
	void Start() 
	{
		btn = GetComponent<tk2dUIItem>();
		btn.OnClick += OnClick;
	}
	
	
	private void OnClick()
	{
		if(iconLock.gameObject.activeSelf || iconCooldown.gameObject.activeSelf)
			return;
		
		if( Stamina.Check( stamina_cost ) )
			OnNodeClick( node_id );
		else
			MenuNotEnoughMoney.Instance.NotEnoughStamina();
	}
}
