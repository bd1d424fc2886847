/*
 * The screen's only action opens sfsGame.googlePlayURL through the system handler; every
 * base-class hook is left empty, so connection events change nothing here.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class UploadVersion : SceneManager 
{
	public void irAGooglePlay()
	{
		Debug.Log (this.sfsGame.googlePlayURL);
		Application.OpenURL(this.sfsGame.googlePlayURL);
	}

	protected override void _Start ()
	{
		Debug.Log ("-------------------- START PANTALLA INICIAL MANAGER ----------------------");
	}
	
	protected override void _Update ()
	{}
	
	protected override void connectedToSmartfox ()
	{}
	
	protected override void hideErrorMessages ()
	{}
	
	protected override void connectionLost ()
	{}
	
	protected override void maxReconnectTimes ()
	{}
	
	protected override void userConnexion (SFSObject obj)
	{}
}
