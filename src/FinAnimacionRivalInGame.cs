using UnityEngine;

public class FinAnimacionRivalInGame : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Hides this object at the end of its animation.
	/// </summary>
	public void finNotificacion()
	{
		this.gameObject.SetActive (false);
	}
}
