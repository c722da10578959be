/*
 * Produces a wind vector along the object's forward axis each frame. It adds a base of
 * windStrength×0.1, a turbulence term rerolled every 2 s, and a pulse term rerolled every
 * windPulseFrequency seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class sfx_Object_Wind : MonoBehaviour
{
	public Vector3 windForce = new Vector3(0f, 0f, 0f);

	public float windStrength = -1f;

	public float windTurbulence = -1f;

	public float windPulseMagnitude = 1.5f;

	public float windPulseFrequency = 5f;

	private float useTurbAmt;

	private float turbTimer;

	private float usePulseAmt;

	private float pulseTimer;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		float useStrength = windStrength * 0.1f;

		turbTimer += Time.deltaTime;
		if (turbTimer > 2f)
		{
			turbTimer = 0f;
			useTurbAmt = UnityEngine.Random.Range(-windTurbulence, windTurbulence) * 0.1f;
		}
		// Time.time*0.5 passes 1 at 2 s of game time, after which the full turbulence applies; the
		// pulse term reaches full strength at about 3.3 s.
		useStrength += Mathf.Lerp(0f, useTurbAmt, Time.time * 0.5f);

		pulseTimer += Time.deltaTime;
		if (pulseTimer > windPulseFrequency)
		{
			pulseTimer = 0f;
			usePulseAmt = UnityEngine.Random.Range(-windPulseMagnitude, windPulseMagnitude) * 0.1f;
		}
		useStrength += Mathf.Lerp(0f, usePulseAmt, Time.time * 0.3f);

		windForce = transform.forward * useStrength;
	}
}
