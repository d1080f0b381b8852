/*
 * PlayMaker action that, on entering its state, copies boolean values from VSave user preferences
 * into paired FSM variables and then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory("PlayerPrefs/VSave")]
	[Tooltip("Returns the value corresponding to key in the preference file if it exists.")]
	public class VSaveGetBool : FsmStateAction
	{
		[CompoundArray("Count", "Key", "Variable")]
		[Tooltip("Case sensitive key.")]
		public FsmString[] keys;
		
		[UIHint(UIHint.Variable)]
		public FsmBool[] variables;
		
		public override void Reset()
		{
			// Reset leaves one empty slot in each array, and keys[i] pairs with variables[i].
			keys = new FsmString[1];
			variables = new FsmBool[1];
		
		}
		
		public override void OnEnter()
		{
			for (int i = 0; i < keys.Length; i++)
			{
				// Keys that are None or empty are skipped and their variable is left untouched. A
				// variable set to None reads with false as the default.
				if(!keys[i].IsNone && !keys[i].Value.Equals(string.Empty))	
					variables[i].Value = VSave.UserPrefs.GetBool(keys[i].Value, variables[i].IsNone ? false : variables[i].Value);
			}
			Finish();
		}
		
	}
}
