/*
 * Contract exposing one method that returns an identifier string.
 */
using UnityEngine;

public interface IAdMobFactory 
{
	string GetAdMobId();
}
