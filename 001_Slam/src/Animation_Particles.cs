using UnityEngine;

public class Animation_Particles : MonoBehaviour {

	public GameObject[] myParticles;
	
	/// <summary>
	/// The index is not range checked; a bad index set on the animation event throws.
	/// </summary>
	private void PlayParticle(int aParticleIndex)
	{
		myParticles[aParticleIndex].GetComponent<ParticleSystem>().Play();
	}
	
	public void PlayAllParticles()
	{
		for(int loop2 = 0; loop2 != myParticles.Length; ++loop2)
		{
			myParticles[loop2].GetComponent<ParticleSystem>().Play();
		}
	}
}
