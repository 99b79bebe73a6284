using TinyMonitoring;
using Tiny;
using System;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_PURCHASING && UNITY_EDITOR == false
using UnityEngine.Purchasing;
#endif

namespace Purchasable
{
    [Serializable]
    public class TinyAnimationEntry : AnimationEntry
    {
        public bool EnablesKillCam;
        public bool OverrideAllowed;
    }
}
