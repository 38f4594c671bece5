using UnityEngine;

// An enemy sniper's body: the downloaded model of its pose is put under it at the first animation, and the
// model's animator plays the state of that name.
public class EnemyAnimationControl : MonoBehaviour
{
	public enum Pose { LYING, SIT, STAND }
	public enum Anim { IDLE, DAMAGE, DIE, SHOOT }

	public Pose pose;
	public Anim anim;

	private GameObject model;

	public void PlayAnimation(Anim a, float speed)
	{
		// The model is made only on the first call, so changing pose after that has no effect.
		if (model == null)
		{
			GameObject prefab = pose == Pose.LYING ? EnemyCharacter.enemy.lyingPrefab : pose == Pose.SIT ? EnemyCharacter.enemy.sitPrefab : EnemyCharacter.enemy.standPrefab;
			model = (GameObject)Instantiate(prefab, transform.position, transform.rotation);
			model.transform.parent = transform;
			model.SetActive(true);
		}
		anim = a;
		Animator animator = model.GetComponentInChildren<Animator>();
		if (animator != null)
		{
			animator.speed = speed;
			// The animator's state names must match the Anim names, e.g. "SHOOT".
			animator.Play(a.ToString());
		}
	}
}
