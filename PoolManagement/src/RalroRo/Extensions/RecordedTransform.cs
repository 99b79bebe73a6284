/*
 * Records a transform into four animation curves, adding one key per curve on each Record call. It
 * keeps the local x and y position and the z and w quaternion parts of the local rotation. A
 * rotation purely about the z axis has zero x and y parts, so z and w are enough to describe it.
 */
namespace RalroRo.Extensions
{
    using UnityEngine;

    public class RecordedTransform
    {
        Transform transform;
        Transform root;

        public string name;

        public AnimationCurve posXCurve = new AnimationCurve();
        public AnimationCurve posYCurve = new AnimationCurve();
        public AnimationCurve rotZCurve = new AnimationCurve();
        public AnimationCurve rotWCurve = new AnimationCurve();

        public RecordedTransform(Transform root, Transform transform, string name)
        {
            this.transform = transform;
            this.name = name;
        }

        public void Record(float time)
        {
            this.posXCurve.AddKey(time, this.transform.localPosition.x);
            this.posYCurve.AddKey(time, this.transform.localPosition.y);

            this.rotZCurve.AddKey(time, this.transform.localRotation.z);
            this.rotWCurve.AddKey(time, this.transform.localRotation.w);
        }
    }
}
