/*
 * Fire emits a single burst from each of two particle systems, 25 and 200 particles by default.
 */
using UnityEngine;

public class PopParticles : MonoBehaviour {
	public ParticleSystem animation1;
	public ParticleSystem animation2;

	public int count1 = 25;
	public int count2 = 200;



	public void Fire() {
		animation1.Emit(count1);
		animation2.Emit(count2);
	}
}
