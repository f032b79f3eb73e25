/*
 * Gives particles random colors, with each red, green and blue value drawn from its own range. It
 * also runs in edit mode. A particle is treated as new while it still has the reference color,
 * taken from the first particle seen. After it is recolored it no longer matches, so each particle
 * is tinted once. The ranges are clamped to 0–255 at Start.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class RandomParticleColor : MonoBehaviour {

	public Vector2 redMinMax = new Vector2(0f, 255f);
	public Vector2 greenMinMax = new Vector2(0f, 255f);
	public Vector2 blueMinMax = new Vector2(0f, 255f);

	private ParticleSystem.Particle[] particles;
	private Color32 startColor = new Color32(0, 0, 0, 0);


	public void Start () 
	{
		ClampMinMax ();
	}

	private void ClampMinMax()
	{
		redMinMax.x = Mathf.Clamp(redMinMax.x, 0, 255f);
		redMinMax.y = Mathf.Clamp(redMinMax.y, 0, 255f);
		greenMinMax.x = Mathf.Clamp(greenMinMax.x, 0, 255f);
		greenMinMax.y = Mathf.Clamp(greenMinMax.y, 0, 255f);
		blueMinMax.x = Mathf.Clamp(blueMinMax.x, 0, 255f);
		blueMinMax.y = Mathf.Clamp(blueMinMax.y, 0, 255f);
	}
	
	private void LateUpdate () 
	{
		if(particleSystem.particleCount > 0)
		{
			particles = new ParticleSystem.Particle[particleSystem.particleCount];
			int particleCount = particleSystem.GetParticles(particles);

			for( int i = 0; i < particleCount; ++i)
			{
				// Alpha 0 means no reference color has been taken yet.
				if (startColor.a == 0)
					startColor = particles[i].color;

				if (particles[i].color.Equals(startColor))
				{
					// Random.Range with ints excludes its maximum, so a 0–255 range gives 0–254.
					// Alpha is always 255.
					particles[i].color = new Color32(
											(byte)Random.Range((int)redMinMax.x, (int)redMinMax.y), 
											(byte)Random.Range((int)greenMinMax.x, (int)greenMinMax.y),
											(byte)Random.Range((int)blueMinMax.x, (int)blueMinMax.y), 
											255);
				}
			}
			particleSystem.SetParticles(particles, particleCount);
		}
	}
}
