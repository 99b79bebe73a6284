/*
 * Small single-purpose contracts, mostly one-method hooks, plus some taking Unity physics
 * arguments, a pool reset receiving the pooled object, a timestamp trio for syncing and a tween
 * contract.
 */
using UnityEngine;

public interface IBeforeLevelLoad
{
	void OnBeforeLevelLoad();
}

public interface ICallback
{
	void Callback();
	void Callback(Collision2D col);
}

public interface ICollisionHelper
{
	void OnCollisionHelperEnter2D(Collision2D col);
}

public interface ITriggerHelper3D
{
	void OnTriggerHelperEnter(int methodID, Collider collider);
}

public interface IDespawn
{
	/// <summary>
	/// safe defaults to false, so callers may omit it.
	/// </summary>
	void Despawn(bool safe = false);
}

public interface IEditorSetup
{
	void EditorSetup();
}

public interface IMethodForwarder
{
	void OnMethodInvoked(int methodID);
}

public interface IOnInvalidate
{
	void OnInvalidate();
}

public interface IOnLoaded
{
	void OnLoaded();
}

public interface IOnMerge
{
	/// <summary>
	/// Merge is generic per call, so one implementer handles arrays of any element type.
	/// </summary>
	T[] Merge<T>(T[] a, T[] b);
}

public interface IOnReBuild
{
	void OnReBuild();
}

public interface IOnSave
{
	void OnSave();
}

public interface IPoolEvents
{
	void Reset(PoolManagement.PooledObjectBase po);
	void Free();
}

public interface ISortable
{
	void Sort(int index);
}

public interface ISyncableObject
{
	/// <summary>
	/// Timestamps are exchanged as strings, both local and cloud.
	/// </summary>
	string GetTimeStamp();
	void SetTimeStamp(string currentTime);
	void SetCloudTimeStamp(string saveTimeStamp);
}

public interface ITweenValue
{
	/// <summary>
	/// TweenValue receives a float percentage each step; the read-only members give duration,
	/// timescale and late-update choices, and ValidTarget and Finished are separate calls.
	/// </summary>
	void TweenValue(float floatPercentage);
	bool ignoreTimeScale { get; }
	float duration { get; }
	bool late { get; }
	bool ValidTarget();
	void Finished();
}
