/*
 * Handles a shield prop that can be knocked loose. EditorSetup caches its colliders and child
 * rigidbodies, and Release turns them into free physics objects.
 */
using System.Linq;
using UnityEngine;

public class GoblinShield : RalroRoBehaviour
{
    public bool IgnoreSelf;
    public override void EditorSetup()
    {
        base.EditorSetup();
        Colliders = gameObject.GetComponents<Collider>();
        var query = gameObject.GetComponentsInChildren<Rigidbody>(true).ToList();
        if(IgnoreSelf)
        {
            // With IgnoreSelf, the rigidbody on the shield object itself is left out.
            query.RemoveAll(p => p.gameObject == cachedGameObject);
        }
        Rigidbodies = query.ToArray();
    }

    public Collider[] Colliders;
    public Rigidbody[] Rigidbodies;

    public void Release()
    {
        cachedGameObject.layer = 12;
        foreach (var collider in Colliders)
        {
            // Colliders become solid and the shield is detached so it falls as its own object.
            collider.isTrigger = false;
        }
        cachedTransform.parent = null;
        for (int i = 0; i < Rigidbodies.Length; i++)
        {
            var go = Rigidbodies[i].gameObject;
            if (!go.activeInHierarchy)
            {
                go.SetActive(true);
            }
            Rigidbodies[i].isKinematic = false;
            // Each body is activated if needed, made non-kinematic and pushed by an explosion of
            // force 100 centred on the shield, radius 200.
            Rigidbodies[i].AddExplosionForce(100, cachedTransform.position, 200);
        }
    }
}
