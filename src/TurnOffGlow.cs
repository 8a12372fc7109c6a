/*
 * Hides the animated object's SpriteRenderer while the Animator state carrying this behaviour is
 * active, and shows it again when the state exits.
 */
using UnityEngine;

public class TurnOffGlow : StateMachineBehaviour
{
	private SpriteRenderer rend;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Cached on the first entry; OnStateExit relies on this having already happened.
		if (rend == null)
		{
			rend = animator.GetComponent<SpriteRenderer>();
		}

		rend.enabled = false;
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		rend.enabled = true;
	}
}
