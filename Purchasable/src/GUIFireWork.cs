/*
 * Pooled firework bursts. Each pop picks a random viewport spot in the upper screen, reuses the
 * first ParticleSystem not playing or instantiates one beside the prefab, places its RectTransform
 * and plays it with a sound. PSPool and RTPool are parallel lists that must stay index-aligned.
 * The world camera and canvas are switched on when IsEnabled is false, and delayed pops arrive
 * through CallbackManager at OnCallback.
 */
using UnityEngine;
using RalroRo.Attributes;
using System.Collections.Generic;
using UnityEngine.UI;
using CallbackManagement;

[RalroRoSingleton(LoadFromPrefab=true, PrefabName = "GUI/FireWork")]
public class GUIFireWork : RalroRoSingleton<GUIFireWork>, ICallbackReceiver
{
	public const int MID_POP = 0;
	public ParticleSystem Prefab;
	public Canvas worldCanvas;
	public GameObject worldCamera;

	public List<ParticleSystem> PSPool = new List<ParticleSystem>();
	public List<RectTransform> RTPool = new List<RectTransform>();

	public override void EditorSetup ()
	{
		base.EditorSetup ();

		worldCanvas = GetComponentInChildren<Canvas>();
		worldCamera = GetComponentInChildren<Camera>().gameObject;
		// Fills the pool with every child system, inactive ones included, whose name contains
		// "firework". RTPool is built from the same list in the same order so indices match.
		PSPool = new List<ParticleSystem>(gameObject.GetComponentsInChildren<ParticleSystem>(true)).FindAll(p => p.name.Contains("firework"));
		RTPool = PSPool.ConvertAll(p => p.GetComponent<RectTransform>());
	}
	
	void Awake()
	{
		// IsEnabled holds the camera's state at Awake; Pop activates the camera and canvas while
		// it is false.
		IsEnabled = worldCamera.activeInHierarchy;
	}

	bool IsEnabled;
	public void Pop(int count)
	{
		if(!IsEnabled)
		{
			Activate();
		}

		for(int i=0; i < count; ++i)
		{
			// x in 0.1–0.9 keeps bursts off the side edges, and y in 0.7–0.95 keeps them near the
			// top of the screen.
			Vector2 viewPort = new Vector2(Random.Range(0.1f, 0.9f), Random.Range(0.7f, 0.95f));

			int index = PSPool.FindIndex(f => !f.isPlaying);

			// The new system is appended to both lists, so index Count-1 is valid in both pools.
			if(index == -1)
			{
				ParticleSystem ps = Instantiate(Prefab);
				ps.transform.SetParent(Prefab.transform.parent, false);
				PSPool.Add(ps);
				RTPool.Add(ps.GetComponent<RectTransform>());
				index = PSPool.Count-1;
			}
			
			RTPool[index].anchoredPosition = Vector3.zero;
			RTPool[index].anchorMax = viewPort;
			RTPool[index].anchorMin = viewPort;
			PSPool[index].Play();
			AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_Fireworks_Explode_wav .Play();
		}
	}

	private void Activate()
	{
		worldCamera.SetActive(true);
		worldCanvas.gameObject.SetActive(true);
	}
	
	[CBMethod]
	public void Pop()
	{
		Pop(2);
	}

	private void PopWithDelay(int count, float delay)
	{
		PopToken = CallbackManager.DelayedCallback(this, MID_POP, delay);
	}

	public static void PopRandom(int count)
	{
		Instance.Pop(count);
	}

	public static void PopRandom(int count, float delay)
	{
		Instance.PopWithDelay(count, delay);
	}


	/// <summary>
	/// Every callback ID leads to Pop(), which fires two bursts.
	/// </summary>
	public void OnCallback(int methodID, float time)
	{
		Pop();
	}

	public JobCancellationToken PopToken;

	public void FreeTokens()
	{
		PopToken.Cancel();
	}

	public void OnDisable()
	{
		PopToken.Cancel();
	}
}
