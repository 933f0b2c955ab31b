// Stand-in for the Unity engine's Quaternion: rotations with Unity's Euler order (Z, then X, then Y).
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double half = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		public static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			Vector3 f = forward.normalized;
			float yaw = (float)(Math.Atan2(f.x, f.z) * 180.0 / Math.PI);
			float pitch = (float)(-Math.Asin(Mathf.Clamp(f.y, -1f, 1f)) * 180.0 / Math.PI);
			return Euler(pitch, yaw, 0f);
		}

		public Vector3 eulerAngles
		{
			get
			{
				Vector3 f = this * Vector3.forward;
				Vector3 u = this * Vector3.up;
				Vector3 r = this * Vector3.right;
				float pitch = (float)(-Math.Asin(Mathf.Clamp(f.y, -1f, 1f)) * 180.0 / Math.PI);
				float yaw;
				float roll;
				if (Math.Abs(f.y) < 0.9999f)
				{
					yaw = (float)(Math.Atan2(f.x, f.z) * 180.0 / Math.PI);
					roll = (float)(Math.Atan2(r.y, u.y) * 180.0 / Math.PI);
				}
				else
				{
					yaw = (float)(Math.Atan2(-r.z, r.x) * 180.0 / Math.PI);
					roll = 0f;
				}
				return new Vector3(Wrap(pitch), Wrap(yaw), Wrap(roll));
			}
		}

		private static float Wrap(float angle)
		{
			angle %= 360f;
			return angle < 0f ? angle + 360f : angle;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		public static bool operator ==(Quaternion a, Quaternion b)
		{
			// Because this takes the absolute dot product, q and -q compare equal. Unity's
			// operator compares the signed dot product, so it treats them as unequal.
			return Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w) > 0.999999f;
		}

		public static bool operator !=(Quaternion a, Quaternion b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Quaternion && this == (Quaternion)other;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode() ^ w.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
