/*
 * Starts the ParticleSystem on one listed GameObject, chosen by index, or on every listed one.
 */
using UnityEngine;

public class Animation_Particles : MonoBehaviour {

	public GameObject[] myParticles;
	
	/// <summary>
	/// The index must lie within myParticles.
	/// </summary>
	private void PlayParticle(int aParticleIndex)
	{
		myParticles[aParticleIndex].GetComponent<ParticleSystem>().Play();
	}
	
	public void PlayAllParticles()
	{
		for(int i = 0; i != myParticles.Length; ++i)
		{
			myParticles[i].GetComponent<ParticleSystem>().Play();
		}
	}
}
