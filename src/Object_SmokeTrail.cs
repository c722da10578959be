/*
 * Animates a smoke puff. For stopTime seconds it is repeatedly kicked along its local up axis
 * while a gravity pull that grows with the square of its age bends it. After that it is slowed to
 * rest and put to sleep. Meanwhile the _LifeTime material value fades from trailTime at 1/fadeTime
 * per second.
 */
using System;
using UnityEngine;

[Serializable]
public class Object_SmokeTrail : MonoBehaviour
{
	public Color useColor = new Color(0.9f, 0.9f, 0.9f, 1f);

	public float stopTime = 0.25f;

	public float fadeTime = 1f;

	public float trailTime = 1f;

	public float startForce = 8000f;

	private float smokeTime;

	private float angleTime;

	private float forceTime;

	private float forceFactor = 1f;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		renderer.material.SetColor("_Color", useColor);
		// After one second the collider becomes a trigger.
		if ((bool)collider && smokeTime > 1f)
		{
			collider.isTrigger = true;
		}
		smokeTime += Time.deltaTime;
		if (smokeTime > stopTime)
		{
			GetComponent<Rigidbody>().velocity = Vector3.Lerp(GetComponent<Rigidbody>().velocity, new Vector3(0f, 0f, 0f), Time.deltaTime * 10f);
			if (smokeTime > stopTime * 2f)
			{
				GetComponent<Rigidbody>().Sleep();
			}
		}
		else
		{
			angleTime += Time.deltaTime;
			// Kicks roughly every 0.01–0.05 s, and each kick clears the velocity first so forces
			// don't pile up.
			if (angleTime > UnityEngine.Random.Range(0.05f, 0.01f))
			{
				angleTime = 0f;
				if (GetComponent<Rigidbody>() != null)
				{
					GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
					GetComponent<Rigidbody>().AddRelativeForce(Vector3.up * (startForce * forceFactor));
					GetComponent<Rigidbody>().AddForce(Physics.gravity * smokeTime * (600f * smokeTime));
				}
			}
		}
		trailTime -= Time.deltaTime * (1f / fadeTime);
		renderer.material.SetFloat("_LifeTime", trailTime);
	}
}
