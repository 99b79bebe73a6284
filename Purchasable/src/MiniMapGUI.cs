/*
 * Drives a minimap made of five path containers. The start icon moves onto the selected path, and
 * pooled enemy icons are spawned under a given path. The same file holds NotificationGUI, which
 * puts a short text on an overlay canvas and hides it after Duration through a delayed callback
 * that each new notification restarts.
 */
using UnityEngine;
using UnityEngine.UI;
using RalroRo.Attributes;
using CallbackManagement;

/// <summary>
/// Haritanın üst sol tarafındaki minimap.
/// </summary>
public class MiniMapGUI : BaseSingleton<MiniMapGUI>
{
    // Aktif edilip edilmeyeceğini kontrol
    public GameObject Minimap;
    // Her yolun minimapının parent'i olarak tutuluyor.
    public RectTransform Path0, Path1, Path2, Path3, Path4;
    // Sabit bir ikon.
    public RectTransform StartPath;

    /// <summary>
    /// Hangi yolda olursak o yolun parent'ini döndürecek.
    /// </summary>
    public RectTransform CurrentPath
    {
        get
        {
            // Follows GameControl's current index on every read.
            return GetPath(GameControl.Instance.CurrentIndex);
        }
    }

    private RectTransform GetPath(int index)
    {
        switch (index)
        {
            case 0:
                return Path0;
            case 1:
                return Path1;
            case 2:
                return Path2;
            case 3:
                return Path3;
            case 4:
                return Path4;
            default:
                // Any index outside 0–4, such as -1 or 7, falls back to Path2.
                return Path2;
        }
    }

    public void OnPathOpened(int currentPath)
    {
        GetPath(currentPath).gameObject.SetActive(true);
    }

    /// <summary>
    /// Hangi yöne gidersek olalım, haritamız o yola taşınacak.
    /// </summary>
    public void OnSelectedPathChanged(int currentPath)
    {
        // The parent comes from CurrentPath, not the argument. Keeping local values and then
        // zeroing position and rotation puts the icon at the container's origin.
        StartPath.SetParent(CurrentPath.transform, false);
        StartPath.anchoredPosition = Vector2.zero;
        StartPath.localRotation = Quaternion.identity;
    }

	// Düşmanın haritadaki gösterimi.
    public static EnemyNode GetEnemyIcon(int pathIndex, Color color)
    {
        var obj = PoolManagement.ObjectPool.SpawnUI("GUI/EnemyNode", BaseSingleton<MiniMapGUI>.Instance.GetPath(pathIndex).transform, Vector3.zero, Quaternion.identity);
        var node = obj.GetComponent<EnemyNode>();
        node.Img.color = color;
        // Rotation, scale and progress are reset on every spawn, so each returned node starts the
        // same whatever state it had before.
        node.RTransform.localRotation = Quaternion.identity;
        node.RTransform.localScale = Vector3.one;
        node.UpdateProgress(0f);
        return node;
    }
    // Düşman ikonunun haritadan kaldırılması.
    public static void DisposeEnemyIcon(EnemyNode node)
    {
        node.Despawn();
    }
    // Minimap GUI'yi aktif edilmesi.
    public static void InitMinimap()
    {
        BaseSingleton<MiniMapGUI>.Instance.Minimap.SetActive(true);
    }
}
// Ekranda kısa süreli bildirim gösterir.
[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/NotificationGUI")]
public class NotificationGUI : RalroRoSingleton<NotificationGUI>, ICallbackReceiver
{
	/// <summary>
	/// The id passed to DelayedCallback; OnCallback ignores the id and always hides.
	/// </summary>
	public const int MID_HIDE = 0;


    //Bildirim yazısı.
    public Text Text;
	//Bildirimin gelip gitme animasyonu.
    public HerpElement Content;
    //Arka plan paneli.
    public RuntimeImage BasePanel;
	//Pozitif olanlarda kullanılan görsel
    public RalroRoBundleObject PositiveBundleObject;
	//Negatif olanlarda kullanılan görsel
    public RalroRoBundleObject NegativeBundleObject;
	//Süre
    public float Duration;

    protected Canvas mainCanvas;

    protected Canvas MainCanvas
    {
        get
        {
            // The overlay canvas is fetched on first use and cached afterwards.
            if (mainCanvas == null)
            {
                mainCanvas = OverlayCanvas.Get(1000, true);
            }

            return mainCanvas;
        }
    }

    public static void DisplayText(string text, bool positive = false)
    {
        Instance.displayText(text, positive);
    }

    private void displayText(string text, bool positive)
    {
        // Reparenting before showing makes the text draw on the overlay canvas; false keeps its
        // local layout.
        cachedTransform.SetParent(MainCanvas.transform, false);
        // positive defaults to false, so the negative panel is used unless asked otherwise.
        BasePanel.textureObj = positive ? PositiveBundleObject : NegativeBundleObject;
        Show(text);
    }

    private void OnEnable()
    {
        // Removing before adding keeps repeated enables from subscribing twice.
        GameManager.OnLevelLoadStarted -= OnLevelWillLoad;
        GameManager.OnLevelLoadStarted += OnLevelWillLoad;
    }

    private void OnLevelWillLoad()
    {
        Hide();
    }

	[CBMethod]
    private void Hide()
    {
        Content.hide();
    }

    public CallbackManagement.JobCancellationToken HideToken;

    private void Show(string text)
    {
        Text.text = text;
        Content.show();
        // Cancelling the pending hide gives each new text the full Duration. With Duration 2, a
        // second text shown at 1.5 s hides at 3.5 s.
        HideToken.Cancel();
        HideToken = CallbackManager.DelayedCallback(this, MID_HIDE, Duration);
    }

    public void OnDisable()
    {
        FreeTokens();
        GameManager.OnLevelLoadStarted -= OnLevelWillLoad;
    }

    public void OnCallback(int methodID, float time)
    {
        // methodID is not checked; every callback hides.
        Hide();
    }

    public void FreeTokens()
    {
        HideToken.Cancel();
    }
}
