// Stand-in for the Unity engine, not the engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		[System.NonSerialized] Transform _parent;
		[System.NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get => _parent; set => SetParent(value, true); }
		public Transform GetChild(int i) => children[i];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			Vector3 pos = position, scale = lossyScale;
			var rot = rotation;
			var was = go.activeInHierarchy;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Host.ActivationChanged(go, was);
		}
		internal void Attach(Transform p) { _parent = p; p.children.Add(this); }
		internal void Detach() { _parent?.children.Remove(this); _parent = null; }
		static float Div(float a, float b) => b == 0 ? a : a / b;


		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 position
		{
			get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
			set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => _parent == null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

		public Vector3 TransformPoint(Vector3 p)
		{
			var v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return _parent == null ? v : _parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = Quaternion.Inverse(localRotation) * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
		public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
		public void LookAt(Vector3 target) => LookAt(target, Vector3.up);
		public void LookAt(Vector3 target, Vector3 worldUp)
		{
			var d = target - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		/// <summary>
		/// anchoredPosition here is only localPosition's x and y. Unity measures it from the anchor
		/// reference point inside the parent rect, so the two differ whenever the anchors are not
		/// at the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
	}
}
