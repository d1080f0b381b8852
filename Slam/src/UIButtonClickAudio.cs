/// <summary>
/// Plays the sound named by the AudioClip field through MasterAudio each time OnButtonClick is
/// called.
/// </summary>
public class UIButtonClickAudio : UnityEngine.MonoBehaviour
{
	public string AudioClip = "FeverScore";

	public void OnButtonClick()
	{
		MasterAudio.PlaySound(AudioClip);
	}
}
