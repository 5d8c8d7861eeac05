/*
 * Keeps a static reference to the first DialogManager to wake, and shows or hides the dialog by
 * switching its own GameObject active. Later instances only log a warning, so instance keeps
 * pointing at the first.
 */
using UnityEngine;

public class DialogManager : MonoBehaviour
{
	public static DialogManager instance;
	public UILabel label;
	public UISprite icon;
	public string SDialog = string.Empty;

	void Awake()
	{
		
		if (instance != null)
		{
			Debug.LogWarning("Only one instance of the DialogManager script in a scene is allowed");
		}
		else
		{
			instance = this;
		}
	}
	
	public void showDialog()
	{
		if(!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}
	}
	
	public void hideDialog()
	{
		if(this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(false);
		}
	}



}
