// Stand-in for HOTween's property plug-ins (Holoville.HOTween.Core); not HOTween's code.
using System;
using System.Reflection;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween.Core
{
	// Not a HOTween API: one property or field of a target, found by name, moved from the value it
	// has when the tween starts to an end value. Handles float, Vector2, Vector3, Color,
	// Quaternion, and a Vector3 moved along a PlugVector3Path.
	internal sealed class TweenProperty
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal readonly string name;
		readonly object endValue;
		readonly PlugVector3Path path;

		PropertyInfo property;
		FieldInfo field;
		Type valueType;

		object startValue;
		object end;
		Vector3[] pathPoints;

		internal TweenProperty(string name, object endValue)
		{
			this.name = name;
			this.endValue = endValue;
			path = endValue as PlugVector3Path;
		}

		// Finds the member on the target's type (or a base type). False when there is none, it
		// cannot be both read and written, or its value type cannot be tweened to the end value.
		internal bool Bind(Type targetType)
		{
			for (Type t = targetType; t != null && property == null && field == null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(name, Flags);
				if (p != null && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
				{
					property = p;
					break;
				}
				FieldInfo f = t.GetField(name, Flags);
				if (f != null && !f.IsInitOnly)
					field = f;
			}
			if (property == null && field == null)
				return false;

			valueType = property != null ? property.PropertyType : field.FieldType;
			end = EndAs(valueType);
			if (end == null && path == null)
				return false;
			if (path != null && valueType != typeof(Vector3))
				return false;
			return true;
		}

		// The end value in the member's own type, or null when it cannot be made one.
		object EndAs(Type type)
		{
			if (endValue == null)
				return null;
			if (type.IsInstanceOfType(endValue))
				return endValue;
			if (type == typeof(float) && endValue is IConvertible)
				return Convert.ToSingle(endValue);
			if (type == typeof(Vector2) && endValue is Vector3)
			{
				Vector3 v = (Vector3)endValue;
				return new Vector2(v.x, v.y);
			}
			if (type == typeof(Vector3) && endValue is Vector2)
			{
				Vector2 v = (Vector2)endValue;
				return new Vector3(v.x, v.y, 0f);
			}
			return null;
		}

		object Get(object target)
		{
			return property != null ? property.GetValue(target, null) : field.GetValue(target);
		}

		void Set(object target, object value)
		{
			if (property != null)
				property.SetValue(target, value, null);
			else
				field.SetValue(target, value);
		}

		// Takes the current value as the start value.
		internal void Capture(object target)
		{
			startValue = Get(target);
			if (path != null)
				pathPoints = path.PointsFrom((Vector3)startValue);
		}

		// How far the value travels from its start (for speed-based tweens).
		internal float Distance
		{
			get
			{
				if (path != null)
					return PlugVector3Path.Length(pathPoints);
				if (startValue is float)
					return Math.Abs((float)end - (float)startValue);
				if (startValue is Vector3)
					return ((Vector3)end - (Vector3)startValue).magnitude;
				if (startValue is Vector2)
				{
					Vector2 a = (Vector2)startValue;
					Vector2 b = (Vector2)end;
					return (float)Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));
				}
				if (startValue is Color)
				{
					Color a = (Color)startValue;
					Color b = (Color)end;
					return (float)Math.Sqrt((b.r - a.r) * (b.r - a.r) + (b.g - a.g) * (b.g - a.g)
						+ (b.b - a.b) * (b.b - a.b) + (b.a - a.a) * (b.a - a.a));
				}
				if (startValue is Quaternion)
				{
					// The angle between the two rotations, in degrees.
					Quaternion a = (Quaternion)startValue;
					Quaternion b = (Quaternion)end;
					double la = Math.Sqrt(a.x * a.x + a.y * a.y + a.z * a.z + a.w * a.w);
					double lb = Math.Sqrt(b.x * b.x + b.y * b.y + b.z * b.z + b.w * b.w);
					if (la < 1e-6 || lb < 1e-6)
						return 0f;
					double dot = Math.Abs((a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w) / (la * lb));
					return (float)(2.0 * Math.Acos(Math.Min(1.0, dot)) * 180.0 / Math.PI);
				}
				return 0f;
			}
		}

		// Shows part t of the change (t may leave 0..1 a little for Back curves).
		internal void Apply(object target, float t)
		{
			if (path != null)
			{
				Set(target, path.Evaluate(pathPoints, t));
				return;
			}
			if (startValue is float)
			{
				float a = (float)startValue;
				Set(target, a + ((float)end - a) * t);
			}
			else if (startValue is Vector3)
			{
				Vector3 a = (Vector3)startValue;
				Set(target, a + ((Vector3)end - a) * t);
			}
			else if (startValue is Vector2)
			{
				Vector2 a = (Vector2)startValue;
				Vector2 b = (Vector2)end;
				Set(target, new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t));
			}
			else if (startValue is Color)
			{
				Color a = (Color)startValue;
				Color b = (Color)end;
				Set(target, new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t,
					a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));
			}
			else if (startValue is Quaternion)
			{
				Set(target, Quaternion.Slerp((Quaternion)startValue, (Quaternion)end, t));
			}
			else if (t >= 1f)
			{
				// A type with no in-between values jumps at the end.
				Set(target, end);
			}
		}
	}
}
