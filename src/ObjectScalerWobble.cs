/*
 * Makes each axis of the object's scale swing around the scale it had on waking, as a sine of
 * time. It also runs in the editor and stops while its renderer is not seen.
 */
using System;
using UnityEngine;
[Serializable]
[ExecuteInEditMode]
public class ObjectScalerWobble : MonoBehaviour
{
	private Vector3 origScale;

	public Vector3 frequency;

	public Vector3 amount;

	public Vector3 offset;

	public ObjectScalerWobble()
	{
		frequency = new Vector3(1f, 1f, 1f);
		amount = new Vector3(0f, 0f, 0f);
		offset = new Vector3(0f, 0f, 0f);
	}

	public virtual void Awake()
	{
		// Each frame writes scale from this stored value rather than the current one, so the
		// wobble never drifts.
		origScale = base.transform.localScale;
	}

	public virtual void OnBecameVisible()
	{
		this.enabled = true;
	}

	public virtual void OnBecameInvisible()
	{
		this.enabled = false;
	}

	public virtual void Update()
	{
		float wobbleScale = getWobbleScale(origScale.x, frequency.x, amount.x, offset.x);
		Vector3 localScale = base.transform.localScale;
		localScale.x = wobbleScale;
		base.transform.localScale = localScale;
		wobbleScale = getWobbleScale(origScale.y, frequency.y, amount.y, offset.y);
		localScale = base.transform.localScale;
		localScale.y = wobbleScale;
		base.transform.localScale = localScale;
		wobbleScale = getWobbleScale(origScale.z, frequency.z, amount.z, offset.z);
		localScale = base.transform.localScale;
		localScale.z = wobbleScale;
		base.transform.localScale = localScale;
	}

	private float getWobbleScale(float orig, float freq, float amount, float offset)
	{
		// A zero amount returns the waking scale, so that axis is held there even if other code
		// changes it.
		if (amount == 0f)
		{
			return orig;
		}
		// Example: orig 2, freq 1, amount 0.5, offset 0 at time π/2 gives 2 + 1 × 0.5 = 2.5; an
		// axis ranges over orig ± amount with a period of 2π/freq seconds.
		return orig + Mathf.Sin((Time.time + offset) * freq) * amount;
	}

	public virtual void Main()
	{
	}
}
