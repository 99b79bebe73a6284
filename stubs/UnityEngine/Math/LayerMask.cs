// Stand-in for the Unity engine (UnityEngine.LayerMask): written from the project's callers.
using System;

namespace UnityEngine
{
    // A bit mask of layers (bit n = layer n); the names are Unity's built-in layers.
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] layerNames = new string[32];

        static LayerMask()
        {
            layerNames[0] = "Default";
            layerNames[1] = "TransparentFX";
            layerNames[2] = "Ignore Raycast";
            layerNames[4] = "Water";
            layerNames[5] = "UI";
        }

        public int m_Mask;
    }
}
