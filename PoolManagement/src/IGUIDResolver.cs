/*
 * Contract resolving editor file references to Unity objects, either sprites or any type
 * constrained to UnityEngine.Object, plus listing, removal of a reference and saving.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IGUIDResolver
{
	Sprite ResolveSpriteGUID(EditorFileReference reference);
	T ResolveGUID<T>(EditorFileReference reference) where T : UnityEngine.Object;
	List<RalroRoBaseRef> GetAllObject { get; }
	void RemoveGUID(EditorFileReference reference);
	void Save();
}
