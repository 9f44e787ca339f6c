/*
 * Initializes the Facebook SDK when the object starts and reports app activation once
 * initialization finishes.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookManager : MonoBehaviour
{
	private void Start()
	{
		FB.Init(this.OnInitComplete, this.OnHideUnity, null);
	}

	private void OnInitComplete()
	{
		Debug.LogError("Facebook Init Success");
		FB.ActivateApp();
	}

	private void OnHideUnity(bool isGameShown)
	{
	}
}
