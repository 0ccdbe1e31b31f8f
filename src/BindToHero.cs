using UnityEngine;

public class BindToHero : MonoBehaviour {

	private PlayerController Hero;
	
	//Called at fixed update, because is something controlling by calculation
	void FixedUpdate () {
		// Until a player exists, each step retries the lookup. Following starts the step after.
		if (Hero != null)
			transform.position = Hero.transform.position;
		else
			Hero = EnemyManager.GetCurrentPlayer();
	}
}
