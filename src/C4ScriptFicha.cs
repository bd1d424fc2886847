/*
 * Handles the physics of a dropped Connect-Four piece: every collision with contacts plays its
 * sound, and the third collision freezes the piece into its board column and reports the finished
 * move to C4GameManager.
 */
using UnityEngine;

[System.Serializable()]
public class C4ScriptFicha : MonoBehaviour
{
        private bool fichaTirada;
        public bool fichaHoverColumna;
        private C4GameManager gameManager;
		private AudioSource audio;
		private int rebotes;
		public int numColumnaFicha;
		
		void Start ()
		{
				gameManager = GameObject.Find ("GameManager").GetComponent<C4GameManager> ();
				audio = this.gameObject.GetComponent<AudioSource>();
				rebotes=0;
		}
		
		void Update ()
		{
		
		}

		void OnCollisionEnter2D (Collision2D collision)
		{
				if (collision.contacts.Length>0) { //Locura
					audio.Play();
				}
				rebotes++;
				// Preview pieces, which are parented under a column, never settle here.
				if (rebotes==3 && this.GetComponentInParent<C4ScriptColumna>() == null) {
					rebotes=0;
					this.transform.GetComponent<Rigidbody2D> ().isKinematic = true;

					fichaTirada = true;
					this.transform.SetParent (GameObject.Find ("Columna" + numColumnaFicha).transform);
					// For example, an arrayHuecoLibreColumna value of 3 gives y = -314 + 89 * 2 =
					// -136, which is one 89-unit step per row above the bottom slot.
					this.transform.localPosition = new Vector3 (0, -314 + 89 * (gameManager.arrayHuecoLibreColumna [numColumnaFicha-1]-1), 0);
					this.transform.localScale = new Vector3 (1, 1, 1);
					gameManager.finMovimientoFicha ();
				}
		}
}
