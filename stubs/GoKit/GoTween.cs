// Small replacement for the GoKit tween library: a running tween of one Transform and its complete handler.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractGoTween
{
	public float duration;
	public float elapsed;
	protected Action<AbstractGoTween> onCompleteHandler;

	public void setOnCompleteHandler(Action<AbstractGoTween> handler)
	{
		onCompleteHandler = handler;
	}
}

public class GoTween : AbstractGoTween
{
	public object target;
	internal bool running = true;
	private Transform trans;
	private List<GoTweenProperty> properties;

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		trans = (Transform)target;
		properties = config.properties;
		foreach (GoTweenProperty p in properties)
			p.prepare(trans);
	}

	internal Transform transform {
		get { return trans; }
	}

	// One engine step; true when the tween has reached its end.
	internal bool step(float dt)
	{
		elapsed += dt;
		// A little slack so that float sums like 10 x 0.02 end on the tenth step.
		float t = elapsed + 0.0001f >= duration ? 1f : elapsed / duration;
		foreach (GoTweenProperty p in properties)
			p.apply(trans, t);
		return t >= 1f;
	}

	internal void complete()
	{
		if (onCompleteHandler != null)
			onCompleteHandler(this);
	}
}
