/*
 * Serializable layout data for a level: two sets of five point paths, a base point, and float
 * arrays for per-path traps, off-screen points and special enemy positions.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LevelPathways
{
	public Vector3[] BaseEditorPath1;
	public Vector3[] BaseEditorPath2;
	public Vector3[] BaseEditorPath3;
	public Vector3[] BaseEditorPath4;
	public Vector3[] BaseEditorPath5;
	public Vector3[] Path1;
	public Vector3[] Path2;
	public Vector3[] Path3;
	public Vector3[] Path4;
	public Vector3[] Path5;
	public Vector3 BasePoint;
	public float[] OffScreenPoints;
	public float[] GoblinMinerPoints;
	public float[] GoblinMagePoints;
	public float[] Path1Traps;
	public float[] Path2Traps;
	public float[] Path3Traps;
	public float[] Path4Traps;
	public float[] Path5Traps;
    public float[] GolemPoints;
}
