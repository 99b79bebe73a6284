/*
 * Contract exposing two parameterless events for the start and the stop of a change.
 */
using System;

public interface ICameraChange 
{
	event System.Action OnStartChanging;
	event System.Action OnStopChanging;
}
