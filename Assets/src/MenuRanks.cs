/*
 * Rebuilds a scrolling list of rank rows each time the object is enabled. It first clears old rows
 * and shows a loading view for a quarter second. GetRanks sets inprocess so an overlapping start
 * does nothing; OnGetRanks or OnDisable clears it. Rows are stacked 175 units apart. With default
 * titles, each row's icon names come from consecutive Title.images entries. A row's label is
 * tinted when one of its titles equals the player's current title.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuRanks : MonoBehaviour {

	public GameObject loadinggo;
	public GameObject contentgo;
	public tk2dUIScrollableArea scroll;
	public float angle;
	public Transform spiner;
	public GameObject rankrowprefab;

	public RankItem[] rankItemsInfo;
	private GameObject myrowinlistgo;
	private bool inprocess;
	
	public void Reset(){
		// Children are collected first and destroyed afterwards, so the container is not changed
		// while it is being enumerated.
		List<GameObject> items = new List<GameObject>();
		foreach ( Transform child in scroll.contentContainer.transform ){
			items.Add(child.gameObject);
		}	
		items.ForEach( delegate( GameObject child ){
			Destroy( child );
		});
		myrowinlistgo = null;
		loadinggo.SetActive(true);
		contentgo.SetActive(false);
	}
	private void OnGetRanks(){
		
		// With 4 rows: 175*4-175+112.2 = 637.2, so the rows sit at y -637.2, -462.2, -287.2 and
		// -112.2.
		float contentHeight = (175f * rankItemsInfo.Length) - 175f + 112.2f; 
		
		int num = 0;

		for( int row = 0, rows = rankItemsInfo.Length; row < rows; row++ ){
			
			GameObject rankrowgo = Instantiate( rankrowprefab ) as GameObject;
			
			rankrowgo.transform.parent = scroll.contentContainer.transform;
			rankrowgo.transform.localPosition = new Vector3(0,row*175f-contentHeight,0);
			RankItemRow row1 = rankrowgo.GetComponent<RankItemRow>();
			
			row1.SetRankName(row+1,Title.GetName(Rankpoints.Value));
			
			if(RankItem.USE_DEFAULT_TITLES){
				
				rankItemsInfo[row].textureNames = new string[3];
				for( int column = 0; column< rankItemsInfo[row].columns; column++){
					// num keeps counting across all rows. Clamp repeats the last title once there
					// are more columns than titles.
					string gobal = Title.titles[Mathf.Clamp(num,0,Title.titles.Length-1)].name;
					if(gobal.Equals(Title.GetName(Rankpoints.Value))){
						row1.rankNameLabel.color = row1.playerRankColor;
					}					
					rankItemsInfo[row].textureNames[column] = Title.images[Mathf.Clamp(num,0,Title.images.Length-1)].name;
					num++;			
				}
			}
			row1.SetRankIcons(rankItemsInfo[row].textureNames);
			if( row == 0 ) row1.RemoveSeparator();
		}
		
		scroll.ContentLength = scroll.MeasureContentLength()-112.2f;
		scroll.Value = 1;
		loadinggo.SetActive(false);
		contentgo.SetActive(true);
		inprocess = false;
	}

	void OnEnable () {
		Reset();
		On();
	}
	
	public void On () {
		StartCoroutine(GetRanks());
	}
	
	private void OnDisable(){	
		StopCoroutine("GetRanks");
		inprocess = false;
	}
	
	private IEnumerator GetRanks(){
		if( !inprocess ){
			inprocess = true;
			loadinggo.SetActive(true);
			contentgo.SetActive(false);
			yield return new WaitForSeconds(0.25f);
			OnGetRanks();
		}
	}
	
	void Update(){
		GA.LogScreen("Ranks");
		spiner.Rotate(new Vector3(0,0,angle*Time.deltaTime));
	}
}
