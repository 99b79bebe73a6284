/*
 * Singleton set up once as a world-space UI canvas on layer 5 with sorting order 10, rendered
 * against the main camera. It makes sure an event system exists, adds a graphic raycaster so the
 * canvas receives pointer input, and forces a canvas refresh before toggling the canvas off and
 * on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RalroRo.Extensions;
using RalroRo.Attributes;

[RalroRoSingleton(DontDestroyOnLoad = true)]
public class WorldSpaceCanvasGUI : RalroRoSingleton<WorldSpaceCanvasGUI>
{
	public Canvas cachedCanvas;
	public GraphicRaycaster cachedGraphicRaycaster;

	public override void OnSingletonInitComplete()
	{
		base.OnSingletonInitComplete();

		cachedGameObject.layer = 5;
		
		// Reuses an existing Canvas component when present instead of adding a second one.
		cachedCanvas = cachedGameObject.CastOrGetOrAddComponent<Canvas>();

		cachedCanvas.renderMode = RenderMode.WorldSpace;
		cachedCanvas.sortingOrder = 10;

		cachedCanvas.planeDistance = 1f;
		// Camera.main is read once here; a camera that becomes main later is not picked up.
		cachedCanvas.worldCamera = Camera.main;

		var eventSystem = FindObjectOfType(typeof(EventSystem)) as EventSystem;

		// SharedEventSystem.Init runs only when no EventSystem is found in the scene.
		if (!eventSystem)
			SharedEventSystem.Init();

		cachedGraphicRaycaster = cachedGameObject.AddComponent<GraphicRaycaster>();
		
		Canvas.ForceUpdateCanvases();
		cachedCanvas.enabled = false;
		cachedCanvas.enabled = true;
	}
}
