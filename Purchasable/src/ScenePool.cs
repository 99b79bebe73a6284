/// <summary>
/// Scene singleton whose EditorSetup precaches the arrow pool under its transform.
/// </summary>
public class ScenePool : BaseSingleton<ScenePool>
{
    public ArrowPoolHolder Arrow;
    public override void EditorSetup()
	{
		base.EditorSetup();
		this.Arrow.Precache(transform);
	}
}
