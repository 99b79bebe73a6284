/*
 * Caches shader property IDs once, so material calls pass ints instead of names, and holds a
 * shared white colour.
 */
using System;
using UnityEngine;

public static class ShaderCommon
{
    public static readonly int TINT_COLOR_ID = Shader.PropertyToID("_TintColor");
    public static readonly int LEVEL_ID = Shader.PropertyToID("_Level");
    public static readonly int PARAMETER_ID = Shader.PropertyToID("_Parameter");
}

public static class Buffer
{
    public static Color WHITE = Color.white;
}
