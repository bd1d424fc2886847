/*
 * Drives one column of the Connect-Four board: it previews the user's piece, drops a real piece
 * and passes move and win checks to the shared C4GameManager. OnMouseEnter creates a preview piece
 * named FichaHover and records this column in currentColHover with columnaPulsada set. On Android,
 * Update drops the piece once no touches remain, while OnClickColumna drops it directly.
 * tirarFicha locks play through bloqueado, asks insertFicha to record the move, spawns the falling
 * piece and checks for a winner. All columns share that state through the manager, which each
 * finds by name in Start.
 */
using UnityEngine;

[System.Serializable()]
public class C4ScriptColumna : MonoBehaviour
{
	private C4GameManager gameManager;
	/// <summary>
	/// Zero-based index into arrayHuecoLibreColumna; the scene objects for this column use
	/// numColumna + 1 in their names.
	/// </summary>
	public int numColumna;

	void Start ()
	{
		gameManager = GameObject.Find ("GameManager").GetComponent<C4GameManager> ();
	}
		
//-------------------------------------------------------------------------------
	void Update ()
	{

        // Keeps any existing preview piece pinned at the top of its column each frame, at local y
        // = 319.
        if (GameObject.Find("FichaHover") != null)
        {
            GameObject.Find("FichaHover").transform.localPosition = new Vector3(0, 319, 0);
        }
			// A touch drop fires only for the column that registered the hover, only after the
			// finger is lifted (touchCount 0), and only while the board is unlocked.
			if (gameManager.currentColHover != null && !gameManager.bloqueado && gameManager.currentColHover == this && gameManager.columnaPulsada && Input.touchCount == 0)
			{
				if (Application.platform == RuntimePlatform.Android)
				{
					// Clearing columnaPulsada first stops later frames from dropping a second
					// piece.
					gameManager.columnaPulsada = false;
					if (GameObject.Find("FichaHover") != null)
                { 
                    Destroy (GameObject.Find ("FichaHover"));
                }
					gameManager.currentColHover.tirarFicha ();
					gameManager.currentColHover = null;
				}
			}
	}
	
//-------------------------------------------------------------------------------
	void OnMouseEnter ()
	{
			Debug.Log ("----------------------------HOVER " + name);
			Debug.Log ("----------------------------gameManager.bloqueado " + gameManager.bloqueado);
			// The preview needs an open round, an unlocked board, the user's turn and no rival
			// move in play, and this column's entry in arrayHuecoLibreColumna must be below 7.
			if (!gameManager.rondaTerminada && !gameManager.bloqueado && gameManager.isUserTurn () && gameManager.arrayHuecoLibreColumna [numColumna] < 7 && !gameManager.tiradaRival)
			{
            // The preview is looked up by the name FichaHover, so any old one is removed before a
            // new one is made.
            if (GameObject.Find("FichaHover") != null)
                { 
                    Destroy (GameObject.Find ("FichaHover"));
                }
				gameManager.currentColHover = this;
				gameManager.columnaPulsada = true;
				GameObject ficha;
				// A _colorFichas value of 1 picks the red prefab; any other value picks the blue
				// one.
				if(gameManager._colorFichas == 1)
				{
					ficha = Instantiate (gameManager.prefabFichaRoja.gameObject);
				} else 
				{
					ficha = Instantiate (gameManager.prefabFichaAzul.gameObject);
				}
				ficha.name = "FichaHover";
				// The preview is parented under this column, so C4ScriptFicha's landing logic
				// skips it.
				ficha.GetComponent<C4ScriptFicha> ().fichaHoverColumna = true;
				ficha.transform.SetParent (this.transform);
				ficha.transform.localPosition = new Vector3 (0, 319, 0);
				ficha.transform.localScale = new Vector3 (1, 1, 1);
		} 
	}
	
//-------------------------------------------------------------------------------
	void OnMouseExit ()
	{
	}
	
//-------------------------------------------------------------------------------
	public void tirarFicha ()
	{
		// The round, lock and column-space guards are checked again here because Update also calls
		// this method.
		if (!gameManager.rondaTerminada && !gameManager.bloqueado && gameManager.arrayHuecoLibreColumna [numColumna] < 7) {
				
				// Locks the board at once so no other drop starts while this piece falls; nothing
				// in this method clears the lock.
				gameManager.bloqueado = true;
				
				// _colorFichas is the user's colour and a rival throw takes the other one, e.g. a
				// user colour of 1 gives newColor 2.
				int newColor = gameManager._colorFichas;
				if (gameManager._colorFichas == 1 && gameManager.tiradaRival) {	
					newColor = 2;
				} else if (gameManager._colorFichas == 2 && gameManager.tiradaRival) {	
					newColor = 1;
				}
				// A piece is spawned only when insertFicha accepts the move.
				if (gameManager.insertFicha (newColor, numColumna)) {	

						gameManager.fichaEnMovimiento = true;

						GameObject ficha;
					if (gameManager._colorFichas == 1) {	//SE JUEGA CON FICHAS ROJAS
							if (!gameManager.tiradaRival) {	//ME TOCA
									ficha = Instantiate (gameManager.prefabFichaRoja.gameObject);
									ficha.name = "FichaRoja";
							} else {
								ficha = Instantiate (gameManager.prefabFichaAzul.gameObject);
								ficha.name = "FichaAzul";
							}
					} else {						//SE JUEGA CON FICHAS AZULES
							if (!gameManager.tiradaRival) {	//ME TOCA
									ficha = Instantiate (gameManager.prefabFichaAzul.gameObject);
									ficha.name = "FichaAzul";
							} else {
							ficha = Instantiate (gameManager.prefabFichaRoja.gameObject);
								ficha.name = "FichaRoja";
							}
					}
					// Appends this column's arrayHuecoLibreColumna value, as read after
					// insertFicha, to the piece's name.
					ficha.name += gameManager.arrayHuecoLibreColumna [numColumna];
					ficha.GetComponent<C4ScriptFicha> ().numColumnaFicha = (numColumna + 1);
					// The parent is found by name with a 1-based suffix, e.g. numColumna 0 uses
					// ColumnaFichas1; the piece falls from y = 319 until C4ScriptFicha settles it.
					ficha.transform.SetParent (GameObject.Find ("ColumnaFichas" + (numColumna + 1)).transform);
					ficha.transform.localPosition = new Vector3 (0, 319, 0);
					ficha.transform.localScale = new Vector3 (1, 1, 1);
						
					if (!gameManager.tiradaRival || gameManager.reproduceMovimientoRival) { //Tengo que volver a validar porque cuando el rival me pone la ficha necesito salir de la llamada
						//al método y poner esta linea en el momento en el que ving3 la vé.
						gameManager.validaHayGanador (newColor, numColumna);
					}
				}
		}
	}
	
	//-------------------------------------------------------------------------------
	public void OnClickColumna ()
	{
			Debug.Log ("CLICK " + this.name);
            // A click always removes the preview first, even when the drop is then refused.
            if (GameObject.Find("FichaHover") != null)
            { 
                Destroy (GameObject.Find ("FichaHover"));
            }
		
			if (gameManager.isUserTurn() && !gameManager.bloqueado && gameManager.arrayHuecoLibreColumna [numColumna] < 7) {
				tirarFicha ();
			}
			Debug.Log (":::::::::::::::::::::::::::::::::::::::::::::::: Input.touchCount " + Input.touchCount);
	
			// A click out of turn during a live game locks the board and shows the not-your-turn
			// panel.
			if (!gameManager.partidaTerminada && !gameManager.isUserTurn () && !gameManager.rondaTerminada )
			{
				gameManager.bloqueado = true;
				gameManager.panelNoEsTuTurno.SetActive(true);
		}
	}
}
