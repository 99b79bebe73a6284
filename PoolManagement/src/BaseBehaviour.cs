/// <summary>
/// Base of the game's scene and pooled behaviours; everything it offers comes from
/// RalroRoBehaviour.
/// </summary>
public class BaseBehaviour : RalroRoBehaviour
{
}
