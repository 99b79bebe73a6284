/*
 * Keeps the main camera's framing steady across screen shapes. Awake adjusts the camera once. If
 * OnUpdateCheck is set, Awake also registers a per-frame callback through CallbackManager, and
 * that callback readjusts the camera after any change of Screen width or height. An orthographic
 * camera gets its size from BaseDistance. A perspective camera is moved by the ratio of BaseAspect
 * to the current aspect. OnCallback routes MID_ON_UPDATE to OnUpdate, and the registration token
 * is cancelled in OnDisable and FreeTokens.
 */
#define DEBUG_LOG

namespace RalroRo.Extensions
{
    using UnityEngine;

    public class SafeFrame : MonoBehaviour, CallbackManagement.ICallbackReceiver
    {
        public float BaseDistance;
        public float BaseAspect;
        public Camera[] AdditionalCameras;
        public bool OnUpdateCheck;

        private int lastWidth = 0;
        private int lastHeight = 0;

        public const int MID_ON_UPDATE = 0;
        public CallbackManagement.JobCancellationToken OnUpdateToken;

        /// <summary>
        /// Camera.main must exist here. The screen size is stored after the first adjustment, so
        /// OnUpdate reacts only to later changes.
        /// </summary>
        void Awake()
        {
            if (Camera.main.orthographic)
                this.SetOrthographicCamera();
            else
                SetPerspectiveCamera(this.BaseAspect);

            this.lastWidth = Screen.width;
            this.lastHeight = Screen.height;

            if (OnUpdateCheck == true)
            {
                this.OnUpdateToken = CallbackManagement.CallbackManager.OnUpdate(this, MID_ON_UPDATE, true, false, 0);
            }
        }

        private void OnUpdate()
        {
            int currentWidth = Screen.width;
            int currentHeight = Screen.height;
            if (this.lastWidth != currentWidth || this.lastHeight != currentHeight)
            {
                if (Camera.main.orthographic)
                    this.SetOrthographicCamera();
                else
                    SetPerspectiveCamera(this.BaseAspect);
            }
            // The size is stored on every tick, so one resize triggers exactly one readjustment.
            this.lastWidth = currentWidth;
            this.lastHeight = currentHeight;
        }

        private void SetOrthographicCamera()
        {
            // Orthographic size is half the view height, so dividing by aspect fixes half the view
            // width at BaseDistance. With BaseDistance 10 and aspect 16/9 the size is 5.625 and
            // the view spans 20 units across. The additional cameras use the main camera's aspect,
            // not their own.
            Camera.main.orthographicSize = this.BaseDistance / Camera.main.aspect;
            foreach (var camera in AdditionalCameras)
            {
                camera.orthographicSize = this.BaseDistance / Camera.main.aspect;
            }
        }

        public static void SetPerspectiveCamera(float aspect)
        {
            SetPerspectiveCamera(aspect, Vector3.forward);
        }

        public static void SetPerspectiveCamera(float aspect, Vector3 forward)
        {
            Vector3 pos = Camera.main.transform.position;

            // The ratio compares the design aspect with the current one: BaseAspect 0.5625 on a
            // 0.5 screen gives 1.125. Each axis of forward whose magnitude is above 0.01 hands the
            // position to that axis's helper, choosing Mul or Div by the axis sign. With the
            // default Vector3.forward, only z is touched.
            var fixedAspectRatio = aspect / Camera.main.aspect;

            if (Mathf.Abs(forward.x) > 0.01f)
                if (forward.x > 0)
                    Vector3Extension.MulXLocal(ref pos, fixedAspectRatio);
                else
                    Vector3Extension.DivXLocal(ref pos, fixedAspectRatio);

            if (Mathf.Abs(forward.y) > 0.01f)
                if (forward.y > 0)
                    Vector3Extension.MulYLocal(ref pos, fixedAspectRatio);
                else
                    Vector3Extension.DivYLocal(ref pos, fixedAspectRatio);

            if (Mathf.Abs(forward.z) > 0.01f)
                if (forward.z > 0)
                    Vector3Extension.MulZLocal(ref pos, fixedAspectRatio);
                else
                    Vector3Extension.DivZLocal(ref pos, fixedAspectRatio);

            Camera.main.transform.position = pos;
        }

        /// <summary>
        /// Returns the same ratio SetPerspectiveCamera computes, for callers that apply it
        /// themselves.
        /// </summary>
        public static float GetPerspectiveCameraConvertRatio(float baseAspect)
        {
            return baseAspect / Camera.main.aspect;
        }

        public virtual void OnCallback(System.Int32 methodID, System.Single time)
        {
            switch (methodID)
            {
                case MID_ON_UPDATE:
                    this.OnUpdate();
                    break;
            }
        }

        public virtual void FreeTokens()
        {
            this.OnUpdateToken.Cancel();
        }

        public virtual void OnDisable()
        {
            this.OnUpdateToken.Cancel();
        }
    }
}
