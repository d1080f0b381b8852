/*
 * Occasionally plays a random clip from the object's Animation component: Awake gathers clip
 * names, OnEnable sets a random wait, and Update rolls against chanceToPlay each time the wait
 * elapses, then starts a new wait.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomizeAnimation : MonoBehaviour 
{
	float myTime = 0;
	float myRandTime;

	public List<string> animNames;

	public float chanceToPlay = 50f;
	public float timeToPlayMax = 25f;
	public float timeToPlayMin = 15f;

	void Awake()
	{
		foreach(AnimationState anim in gameObject.GetComponent<Animation>())
		{
			animNames.Add (anim.name);
		}
	}
	// Use this for initialization
	void OnEnable () 
	{
		myRandTime = Random.Range(timeToPlayMax,timeToPlayMin);
		myTime = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		myTime += Time.deltaTime;
		if(myTime >= myRandTime)
		{
			// The integer range excludes 100, so with chanceToPlay 50 a roll of 0–49 plays a clip,
			// half of all rolls.
			int ran = Random.Range(0,100);

			if(ran < chanceToPlay)
			{
				int animIndex = Random.Range(0,animNames.Count);
				
				gameObject.GetComponent<Animation>().Play(animNames[animIndex]);
				myTime = 0;
				myRandTime = Random.Range(timeToPlayMax, timeToPlayMin);
			}
			else
			{
				myTime = 0;
				myRandTime = Random.Range(timeToPlayMax, timeToPlayMin);
			}
		}
	}
}
