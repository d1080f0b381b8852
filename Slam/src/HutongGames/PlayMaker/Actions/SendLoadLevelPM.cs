/*
 * PlayMaker state action that, on entering its state, asks the game to load the scene named in
 * LevelName and then finishes at once.
 */
using UnityEngine;

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("PostMaster Messages")]
	public class SendLoadLevelPM : FsmStateAction
	{
		public string LevelName;

		public override void OnEnter()
		{
			SlamGame.Instance.LoadScene(LevelName);
			Finish();
		}
	}
}
