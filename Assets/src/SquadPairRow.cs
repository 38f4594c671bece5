using UnityEngine;

// One pair of a qualification round: both sides with emblem, name and score, the winner marked.
public class SquadPairRow : MonoBehaviour
{
	public AllianceQualification.Pair pair;
	public tk2dTextMesh name1, name2, score1, score2;
	public tk2dSprite emblem1, emblem2;
	public GameObject winner1, winner2;

	void Start(){
		name1.text = pair.name_1;
		name2.text = pair.name_2;
		score1.text = pair.score_1.ToString();
		score2.text = pair.score_2.ToString();
		// Emblem ids index Shop.emblems directly, so an id outside the list throws.
		emblem1.SetSprite(Shop.emblems[pair.emblem_1].name);
		emblem2.SetSprite(Shop.emblems[pair.emblem_2].name);
		// Winner markers are optional. Only winner values 1 and 2 light one; any other value
		// leaves both off.
		if( winner1 != null ) winner1.SetActive(pair.winner == 1);
		if( winner2 != null ) winner2.SetActive(pair.winner == 2);
	}
}
