/*
 * Finds the scene's GameManager on start so that finNotificacion can hide its notification panel;
 * finNotificacionChat has an empty body.
 */
using UnityEngine;

[System.Serializable()]
public class C4ScriptAnimation : MonoBehaviour
{
		private C4GameManager gameManager;
	
		void Start ()
		{
			gameManager = GameObject.Find ("GameManager").GetComponent<C4GameManager> ();
		}
		
		void Update ()
		{

		}
	
		public void finNotificacion ()
		{
			Debug.Log ("fin notificacion");
			gameManager.panelNotificaciones.SetActive (false);
		}

		public void finNotificacionChat ()
		{
		}
}
