/*
 * Represents one chess piece and handles clicks on it. Start takes the piece's coordinates from
 * the AjedrezScriptCasilla above it and gives it a point value by type. A piece with no parent
 * square is treated as a promotion choice. A click can place a copy of a promotion choice on the
 * promoted pawn's square, select an own piece and have the game manager mark its destinations, or
 * pass the click to the square's onClickCasilla when that square is a valid destination.
 */
using UnityEngine;
using UnityEngine.UI;

public class AjedrezScriptFicha : MonoBehaviour {

	/// <summary>
	/// Compared against the AjedrezGameManager.tipoPieza values; it is also sent in move messages.
	/// </summary>
	public int tipo;
	/// <summary>
	/// Compared against AjedrezGameManager.colorPieza and gameManager._colorFichas.
	/// </summary>
	public int color;
	public int x;
	public int y;
	public int valor;

	public bool selected;
	public bool seHaMovido;
	/// <summary>
	/// Set by the square when a pawn makes its first two-square step, and cleared on that pawn's
	/// next move.
	/// </summary>
	public bool movimientoDoblePeon;
	/// <summary>
	/// True for panel pieces that have no parent square; such a click places a promoted copy
	/// instead of selecting.
	/// </summary>
	public bool fichaCoronacion;
	public bool fichaCoronada;

	AjedrezGameManager gameManager;
	public AjedrezScriptCasilla casillaParent;

	Vector3 posicionCoordFicha;
	
	public bool esFicticia;
	public bool amenazada;
	
	// Use this for initialization
	void Start () {
		gameManager = GameObject.Find ("GameManager").GetComponent<AjedrezGameManager>();
		selected = false;
		casillaParent = GetComponentInParent<AjedrezScriptCasilla>();


		if(casillaParent != null){
			x = casillaParent.x;
			y = casillaParent.y;
		}else{
			fichaCoronacion = true;
		}

		// Pawn 10, knight 30, bishop 35, rook 55, queen 100, king -1; any other tipo leaves valor
		// at its inspector value.
		switch(tipo){
		case (int)AjedrezGameManager.tipoPieza.peon:
			valor = 10;
			break;
		case (int)AjedrezGameManager.tipoPieza.caballo:
			valor = 30;
			break;
		case (int)AjedrezGameManager.tipoPieza.alfil:
			valor = 35;
			break;
		case (int)AjedrezGameManager.tipoPieza.torre:
			valor = 55;
			break;
		case (int)AjedrezGameManager.tipoPieza.dama:
			valor = 100;
			break;
		case (int)AjedrezGameManager.tipoPieza.rey:
			valor = -1;
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public int getTipo(){
		return tipo;
	}

	/// <summary>
	/// Resets every piece under the "Casillas" object, of both colours, to a white tint and
	/// unselected.
	/// </summary>
	public void resetFichasSelected(){
		//Reset all selected 
		AjedrezScriptFicha[] fichasSpawn = GameObject.Find("Casillas").GetComponentsInChildren<AjedrezScriptFicha>();
		foreach(AjedrezScriptFicha n in fichasSpawn){
			n.GetComponent<Image>().color = Color.white;
			n.selected = false;
		}
	}
	
	public void onClickFicha(){
		if(!gameManager.bloqueado){
			// A promotion choice is cloned onto the square and coordinates recorded on
			// gameManager.fichaSeleccionada, the pawn just promoted.
			if(fichaCoronacion && !fichaCoronada){
				Debug.Log ("------------ SELECT FICHA CORONACION "+this.name);
				Debug.Log ("------------ TURNO "+gameManager.idTurno+"   isUserTurn "+gameManager.isUserTurn());
				GameObject n = (GameObject) Instantiate(this.gameObject, transform.position, transform.rotation);
				AjedrezScriptFicha fichaInstancia = n.GetComponent<AjedrezScriptFicha>();
				fichaInstancia.transform.SetParent(gameManager.fichaSeleccionada.casillaParent.transform);
				fichaInstancia.casillaParent = gameManager.fichaSeleccionada.casillaParent;
				fichaInstancia.x = gameManager.fichaSeleccionada.x;
				fichaInstancia.y = gameManager.fichaSeleccionada.y;
				// The copy behaves as a normal board piece; fichaCoronada keeps it out of the
				// promotion branch on later clicks.
				fichaInstancia.fichaCoronacion = false;
				n.name = name;
				fichaInstancia.transform.localPosition = new Vector3(0f,0f,0f);
				fichaInstancia.transform.localScale = new Vector3(1f,1f,1f);
				fichaInstancia.seHaMovido = true;
				fichaInstancia.selected = false;
				fichaInstancia.fichaCoronada = true;
				if(gameManager.fichaCorona != null){
					DestroyImmediate(gameManager.fichaCorona.gameObject);
				}

				gameManager.validarJaques();
				
				// The promotion is reported as a move onto the same square carrying the new
				// piece's tipo.
				StartCoroutine(gameManager.enviarMovimiento(fichaInstancia.x,fichaInstancia.y,
				                                            fichaInstancia.x,fichaInstancia.y, fichaInstancia.tipo, false));

				resetFichasSelected();

				gameManager.panelFichasNegrasCoronacion.SetActive(false);
				gameManager.panelFichasBlancasCoronacion.SetActive(false);
				gameManager.panelCoronacion.SetActive(false);
			}else{
				Debug.Log ("Click ficha "+name+"  casilla "+casillaParent.x+" "+casillaParent.y);
				Debug.Log ("color "+color+"     gameManager._colorFichas "+gameManager._colorFichas);
				if(gameManager.isUserTurn()){
					resetFichasSelected();
					if(color == gameManager._colorFichas){
						Debug.Log ("Esta ficha en "+casillaParent.name+" es tuyas      ..... "+gameManager._colorFichas+"  "+casillaParent.destinoValido);
						// An own piece on a valid destination is the rook clicked for castling, so
						// the square performs the move.
						if(casillaParent.destinoValido){
							Debug.Log ("Hay enroque");
							casillaParent.onClickCasilla();
						}else{
							gameManager.resetCasillas();
							// Set the sprite color to selected
							Debug.Log ("CAMBIO DE SPRITE DE LA CASILLA");
							// Selecting stores this piece as gameManager.fichaSeleccionada, which
							// onClickCasilla later moves, and highlights its square.
							if(!selected){
								selected = true;
								gameManager.fichaSeleccionada = this;
								Image imagenSelected = casillaParent.GetComponent<Image>();
								gameManager.marcaCasillasDestinoValidas(this);
								imagenSelected.sprite = Resources.Load<Sprite>("Textures/Ajedrez/bgCasillaFichaSelected");
								imagenSelected.color = new Color (Color.white.r, Color.white.g, Color.white.b, 1f);
							}
						}
					}else{
						Debug.Log ("Esa ficha en "+casillaParent.name+" no es tuya      ..... "+gameManager._colorFichas+"  "+casillaParent.destinoValido);
						// An opponent's piece on a valid destination is a capture, which the
						// square carries out.
						if(casillaParent.destinoValido){
							casillaParent.onClickCasilla();
						}else{

							gameManager.resetCasillas();
						}
					}
				}else{
					Debug.Log ("No es tu turno");
					gameManager.panelNoEsTuTurno.SetActive(true);						
					gameManager.panelNoEsTuTurno.GetComponentInChildren<Text>().text = "Es el turno de "+gameManager.sfsGame.nameRivalUser;
				}
			}
		}

		// This check runs whether or not gameManager.bloqueado is set, so the turn message appears
		// on any click while it is not the user's turn.
		if(!gameManager.isUserTurn()){
			Debug.Log ("No es tu turno");
			gameManager.panelNoEsTuTurno.SetActive(true);						
			gameManager.panelNoEsTuTurno.GetComponentInChildren<Text>().text = "Es el turno de "+gameManager.sfsGame.nameRivalUser;
		}
	}
}
