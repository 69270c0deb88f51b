// Stand-in for Unity's Transform: local and world pose under a parent, children, Find (no engine here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only part of Unity's Transform is present: members such as GetChild, forward, Translate and
    /// both public SetParent overloads are missing, so the parent setter is the only way to
    /// reparent here.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPositionValue = Vector3.zero;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;
        internal Transform parentRef;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = Normalize(value); }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 position
        {
            get { return (object)parentRef == null ? localPositionValue : parentRef.TransformPoint(localPositionValue); }
            set { localPositionValue = (object)parentRef == null ? value : parentRef.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)parentRef == null ? localRotationValue : parentRef.rotation * localRotationValue; }
            set
            {
                Quaternion q = Normalize(value);
                localRotationValue = (object)parentRef == null ? q : Normalize(Quaternion.Inverse(parentRef.rotation) * q);
            }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        // Parent's lossy scale times the local scale, axis by axis (rotation's skew is ignored, as Unity approximates).
        public Vector3 lossyScale
        {
            get { return (object)parentRef == null ? localScaleValue : Vector3.Scale(parentRef.lossyScale, localScaleValue); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPositionValue, localRotationValue, localScaleValue);
                return (object)parentRef == null ? local : parentRef.localToWorldMatrix * local;
            }
        }

        public Transform parent
        {
            get { return parentRef; }
            set { SetParent(value); }
        }

        // Keeps the world pose, as setting Unity's parent does.
        void SetParent(Transform newParent)
        {
            if (ReferenceEquals(newParent, parentRef))
            {
                return;
            }
            for (Transform t = newParent; (object)t != null; t = t.parentRef)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make " + name + " a child of itself or of its own child.");
                    return;
                }
            }

            GameObject go = gameObjectRef;
            bool wasActive = (object)go != null && go.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;

            if ((object)parentRef != null)
            {
                parentRef.children.Remove(this);
            }
            parentRef = newParent;
            if ((object)newParent != null)
            {
                newParent.children.Add(this);
            }

            position = worldPosition;
            rotation = worldRotation;
            localScaleValue = (object)newParent == null ? worldScale : DivideScale(worldScale, newParent.lossyScale);

            if ((object)go != null && wasActive != go.activeInHierarchy)
            {
                PlayerLoop.RefreshTree(go);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        // "a/b" walks down by name, one level per part; null when a part is missing.
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (!child.destroyed && child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        // By index over the live list, as Unity's enumerator does.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
            {
                yield return children[i];
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, point);
            return (object)parentRef == null ? p : parentRef.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = (object)parentRef == null ? point : parentRef.InverseTransformPoint(point);
            return DivideScale(Quaternion.Inverse(localRotationValue) * (p - localPositionValue), localScaleValue);
        }

        // Space.Self: the turn is applied after the current local rotation.
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            // Only this three-angle, self-space form exists; Unity's Rotate also takes a Vector3,
            // an axis and angle, or a Space argument.
            localRotation = localRotationValue * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void LookAt(Vector3 worldPosition)
        {
            // Only the point form with a fixed world up exists; Unity's LookAt also takes a
            // Transform target and a custom worldUp.
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }

        internal static Quaternion Normalize(Quaternion q)
        {
            double n = System.Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
            if (n < 1e-12)
            {
                return Quaternion.identity;
            }
            if (System.Math.Abs(n - 1.0) < 1e-6)
            {
                return q;
            }
            return new Quaternion((float)(q.x / n), (float)(q.y / n), (float)(q.z / n), (float)(q.w / n));
        }

        private static Vector3 DivideScale(Vector3 v, Vector3 scale)
        {
            return new Vector3(
                scale.x == 0f ? 0f : v.x / scale.x,
                scale.y == 0f ? 0f : v.y / scale.y,
                scale.z == 0f ? 0f : v.z / scale.z);
        }
    }
}
