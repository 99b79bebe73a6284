/*
 * Re-enables emission on every cached particle system when enabled. Deactivate hides the object,
 * and TarNotVisible reports the tar's end to GameControl.
 */
using UnityEngine;
using Purchasable;

public class TarAnimationForwarder : RalroRoBehaviour {

	public ParticleSystem[] ParticleSystems;

	public override void EditorSetup()
	{
		base.EditorSetup();
		ParticleSystems = GetComponentsInChildren<ParticleSystem>(true);
	}

	public void OnEnable()
	{
		foreach (var ps in ParticleSystems)
		{
			var emission = ps.emission;
			emission.enabled = true;
		}
	}

	public void Deactivate()
	{
		cachedGameObject.SetActive(false);
	}

	public void TarVisible()
	{
	}

	public void TarNotVisible()
	{
		GameControl.OnTarEnd();
	}
}
