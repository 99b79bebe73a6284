using UnityEngine;

/// <summary>
/// Has no members of its own and adds nothing to RalroRoBehaviour.
/// </summary>
public class RuntimeRawImageSwitcher : RalroRoBehaviour
{

}
