/*
 * Computes a camera offset in movement from two sources: a decaying shake set through cameraShake,
 * and a slow breathing sway set through cameraBreathe and breatheTime. The shake picks new random
 * targets every 0.01–0.08 s while easing cameraShake toward zero. Breathing swings breatheFactor
 * between +cameraBreathe and -cameraBreathe, and movement.x eases toward it.
 */
using System;
using UnityEngine;

[Serializable]
public class sfx_Camera_Shake : MonoBehaviour
{
	public float cameraBreathe;

	public float breatheTime = 1f;

	public float cameraShake;

	public float shakeTime = 1f;

	public float groundPosition;

	public Vector3 movement = new Vector3(0f, 0f, 0f);

	private float shakeFactorY;

	private float shakeFactorX;

	private float breatheTimer;

	private float breatheFactor;

	private float setBreathe;

	private float breather;

	/// <summary>
	/// Copies field defaults at construction, so setBreathe starts at 0 and the first swap goes
	/// positive.
	/// </summary>
	public sfx_Camera_Shake()
	{
		setBreathe = cameraBreathe;
		breather = breatheTime;
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if (cameraShake > 0.05f)
		{
			shakeTime += Time.deltaTime;
			if (shakeTime > UnityEngine.Random.Range(0.01f, 0.08f))
			{
				// The x target sits between cameraShake below and half of cameraShake above the
				// current offset; the y target stays within ±20% of cameraShake.
				shakeFactorX = movement.x + UnityEngine.Random.Range(cameraShake * 0.5f, -cameraShake);
				shakeFactorY = movement.y + UnityEngine.Random.Range(-cameraShake * 0.2f, cameraShake * 0.2f);
				shakeTime = 0f;
			}
			movement.x = Mathf.Lerp(movement.x, shakeFactorX, Time.deltaTime * 5f);
			movement.y = Mathf.Lerp(movement.y, shakeFactorY, Time.deltaTime * 3f);
			// The decay ends the shake once cameraShake falls to 0.05.
			cameraShake = Mathf.Lerp(cameraShake, 0f, Time.deltaTime * 4f);
		}
		if (breatheTime > 0f && cameraBreathe > 0f)
		{
			breatheTimer += Time.deltaTime;
			if (breatheTimer > breather)
			{
				breatheTimer = 0f;
				// The positive phase lasts 1.5×breatheTime and the negative phase 1×breatheTime.
				if (setBreathe > 0f)
				{
					setBreathe = -cameraBreathe;
					breather = breatheTime;
				}
				else
				{
					setBreathe = cameraBreathe;
					breather = breatheTime * 1.5f;
				}
			}
			breatheFactor = Mathf.Lerp(breatheFactor, setBreathe, Time.deltaTime / breatheTime);
		}
		movement.x = Mathf.Lerp(movement.x, breatheFactor, Time.deltaTime);
		movement.y = Mathf.Lerp(movement.y, 0f, Time.deltaTime);
	}
}
