// Stand-in for Unity's Transform and RectTransform: hierarchy, local and world position, rotation and scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parent_;
		internal readonly List<Transform> children = new List<Transform>();
		Quaternion rot = Quaternion.identity;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
		public Quaternion localRotation { get { return rot; } set { rot = value; } }
		public Vector3 localEulerAngles { get { return rot.eulerAngles; } set { rot = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parent_ == null ? localPosition : parent_.Point(localPosition); }
			set { localPosition = parent_ == null ? value : parent_.InversePoint(value); }
		}

		public Quaternion rotation
		{
			get { return parent_ == null ? rot : parent_.rotation * rot; }
			set { rot = parent_ == null ? value : Inv(parent_.rotation) * value; }
		}

		public Vector3 up { get { return rotation * new Vector3(0, 1, 0); } }
		internal Transform root { get { return parent_ == null ? this : parent_.root; } }
		Vector3 lossyScale { get { return parent_ == null ? localScale : Scale(parent_.lossyScale, localScale, false); } }

		public Transform parent { get { return parent_; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// A transform with no parent is left where it is in this stub, whereas Unity also moves a
		/// root object to the end of its scene's root order.
		/// </summary>
		public void SetAsLastSibling()
		{
			if (parent_ == null) return;
			parent_.children.Remove(this);
			parent_.children.Add(this);
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 p = position, s = lossyScale;
			var r = rotation;
			Reparent(parent);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				localScale = parent == null ? s : Scale(s, parent.lossyScale, true);
			}
			go.UpdateActive();
		}

		internal void Reparent(Transform parent)
		{
			parent_?.children.Remove(this);
			parent_ = parent;
			parent?.children.Add(this);
		}

		public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { rot *= Quaternion.Euler(xAngle, yAngle, zAngle); }

		[Obsolete("use Transform.Rotate instead.")]
		public void RotateAround(Vector3 axis, float angle)
		{
			float n = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
			float s = (float)Math.Sin(angle / 2) / n;
			if (n > 0) rotation = new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(angle / 2)) * rotation;
		}

		Vector3 Point(Vector3 p) { var q = localPosition + rot * Scale(localScale, p, false); return parent_ == null ? q : parent_.Point(q); }
		Vector3 InversePoint(Vector3 p)
		{
			var q = parent_ == null ? p : parent_.InversePoint(p);
			return Scale(Inv(rot) * (q - localPosition), localScale, true);
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }
		static Vector3 Scale(Vector3 a, Vector3 b, bool divide)
		{
			return divide ? new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)) : new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}
		static Quaternion Inv(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
		/// <summary>
		/// The rect here is always centred, as for a pivot of (0.5, 0.5), with sizeDelta taken as
		/// the whole size; Unity places the rect by the real pivot and sizes it from the anchors as
		/// well as sizeDelta.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}
}
