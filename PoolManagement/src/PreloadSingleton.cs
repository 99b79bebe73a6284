/*
 * Two identical contracts: a synchronous preload, an asynchronous preload that signals completion
 * through a callback, and a read-only name.
 */
using UnityEngine;
using System;
using RalroRo.Extensions;
using RalroRo.Attributes;

public interface IPreloadSingleton
{
	void Preload();

	void AsyncPreload(Action onfinish);

	string Name
	{
		get;
	}
}

public interface IPreload
{
	void Preload();

	void AsyncPreload(Action onfinish);

	string Name
	{
		get;
	}
}
