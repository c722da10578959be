/*
 * Keeps spawned debris falling harder than normal and removes it after a short, slightly random
 * lifetime.
 */
using System;
using UnityEngine;

[Serializable]
public class Object_Debris : MonoBehaviour
{
	public float stopTime = 2f;
	public float liveTime;
	public float gravityMultiplier = 1f;

	public virtual void Start()
	{
		// Lifetime grows by up to 20%, so 2 s becomes 2 to 2.4 s; a stopTime of 0 keeps the debris
		// forever.
		stopTime *= UnityEngine.Random.Range(1f, 1.2f);
		if (rigidbody != null)
		{
			rigidbody.AddForce(Physics.gravity * (rigidbody.mass * gravityMultiplier));
		}
	}

	public virtual void Update()
	{
		if (rigidbody != null)
		{
			// Adds half of gravity again every frame, on top of the extra push given once in
			// Start.
			rigidbody.AddForce(Physics.gravity * (rigidbody.mass * 0.5f));
		}
		if (stopTime > 0)
		{
			liveTime += Time.deltaTime;
			if (liveTime > stopTime)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
	}
}
