/*
 * A collectible: when the runner touches it, it plays a splash effect, credits its egg count
 * through the main manager and hides itself.
 */
using UnityEngine;

public class Egg : MonoBehaviour 
{
	[SerializeField] private string m_effectName = "EggSplash";
	[SerializeField] private int m_eggsCount = 1;

	public int EggsCount { get { return m_eggsCount; } }

	private void OnTriggerEnter(Collider collider)
	{
		// Only colliders tagged "Runner" collect the egg.
		if (collider.tag != "Runner")
			return;

		SingletonGameObject<EffectManager>.Instance.PlayEffect (m_effectName, GraphicEffects.GamePlace.Game, null, transform.position, transform.rotation, 0);
		SingletonGameObject<MainManager>.Instance.AddEggs (this);
		// Deactivating the egg stops further triggers, so it is counted once.
		gameObject.SetActive (false);
	}

	private void OnTriggerExit(Collider collider)
	{
		if (collider.tag != "Runner")
			return;
	}
}
