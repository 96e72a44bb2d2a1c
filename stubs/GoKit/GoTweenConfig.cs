// Small replacement for the GoKit tween library: what a tween changes (position, local position, euler angles, scale, shake).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoShakeType { Position }

// Every tween of the replacement runs on engine fixed steps; the update type is only kept.
public enum GoUpdateType { Update, FixedUpdate }

public class GoTweenConfig
{
	internal List<GoTweenProperty> properties = new List<GoTweenProperty>();
	internal GoUpdateType updateType = GoUpdateType.Update;

	public GoTweenConfig position(Vector3 end, bool relative = false)
	{
		return add(GoTweenProperty.Kind.Position, end, relative);
	}

	public GoTweenConfig localPosition(Vector3 end, bool relative = false)
	{
		return add(GoTweenProperty.Kind.LocalPosition, end, relative);
	}

	// Euler angles, interpolated component by component as given.
	public GoTweenConfig rotation(Vector3 end, bool relative = false)
	{
		return add(GoTweenProperty.Kind.Rotation, end, relative);
	}

	public GoTweenConfig scale(Vector3 end, bool relative = false)
	{
		return add(GoTweenProperty.Kind.Scale, end, relative);
	}

	public GoTweenConfig shake(Vector3 amount, GoShakeType type)
	{
		return add(GoTweenProperty.Kind.Shake, amount, false);
	}

	public GoTweenConfig setUpdateType(GoUpdateType type)
	{
		updateType = type;
		return this;
	}

	private GoTweenConfig add(GoTweenProperty.Kind kind, Vector3 value, bool relative)
	{
		properties.Add(new GoTweenProperty { kind = kind, value = value, relative = relative });
		return this;
	}
}

// One changed value of a tween: from its start (taken when the tween is made) to its end.
internal class GoTweenProperty
{
	internal enum Kind { Position, LocalPosition, Rotation, Scale, Shake }

	public Kind kind;
	public Vector3 value;
	public bool relative;

	private Vector3 start;
	private Vector3 end;
	private Vector3 offset;

	public void prepare(Transform trans)
	{
		start = get(trans);
		end = relative ? start + value : value;
	}

	public void apply(Transform trans, float t)
	{
		if (kind == Kind.Shake) {
			// Take the last offset off and put a new, smaller one on; at the end only take it off.
			Vector3 next = Vector3.zero;
			if (t < 1f) {
				next = new Vector3(UnityEngine.Random.Range(-value.x, value.x),
					UnityEngine.Random.Range(-value.y, value.y),
					UnityEngine.Random.Range(-value.z, value.z)) * (1f - t);
			}
			set(trans, get(trans) - offset + next);
			offset = next;
		} else {
			set(trans, Vector3.Lerp(start, end, t));
		}
	}

	private Vector3 get(Transform trans)
	{
		switch (kind) {
			case Kind.LocalPosition: return trans.localPosition;
			case Kind.Rotation: return trans.eulerAngles;
			case Kind.Scale: return trans.localScale;
			default: return trans.position;
		}
	}

	private void set(Transform trans, Vector3 v)
	{
		switch (kind) {
			case Kind.LocalPosition: trans.localPosition = v; break;
			case Kind.Rotation: trans.eulerAngles = v; break;
			case Kind.Scale: trans.localScale = v; break;
			default: trans.position = v; break;
		}
	}
}
