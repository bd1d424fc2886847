/*
 * Applies the selected piece's move when a board square is clicked. It reparents the piece's
 * GameObject under the destination square and updates the x/y fields of the pieces involved. It
 * destroys captured pieces, handles castling, en passant and promotion, and reports each change
 * through gameManager.enviarMovimiento. It depends on gameManager.fichaSeleccionada having been
 * set and destinoValido having been marked on squares beforehand, and it ends by clearing those
 * marks with gameManager.resetCasillas.
 */
using UnityEngine;
using UnityEngine.UI;

public class AjedrezScriptCasilla : MonoBehaviour {

	/// <summary>
	/// Board coordinates of this square, used as indices into gameManager.arrayCasillasTablero and
	/// copied into a piece's x/y when it lands here.
	/// </summary>
	public int x;
	public int y;

	/// <summary>
	/// Set on squares the selected piece may reach; onClickCasilla ignores clicks on squares where
	/// it is false.
	/// </summary>
	public bool destinoValido;//puede añadir ficha
	/// <summary>
	/// Marks this destination as an en passant capture, so the pawn on the square just behind it is
	/// removed.
	/// </summary>
	public bool capturaPasoPeon;
	public bool jaque;
	/// <summary>
	/// When true, existePiezaEnCelda reports the square as empty even if a piece is parented under
	/// it.
	/// </summary>
	public bool omitirPieza;

	AjedrezGameManager gameManager;
	
	public void Start () {
		destinoValido = false; 
		capturaPasoPeon = false;
		gameManager = GameObject.Find("GameManager").GetComponent<AjedrezGameManager>();
	}
	
	// Update is called once per frame
	public void Update () {
		
	}

	/// <summary>
	/// Does nothing unless gameManager.bloqueado is false and this square is a valid destination.
	/// </summary>
	public void onClickCasilla(){
		if(!gameManager.bloqueado){
			bool enroque = false;
			bool coronacion = false;

			// These hold the mover's coordinates and type before they are overwritten, so the move
			// message can send the old square.
			int xold = 0;
			int yold = 0;
			int tipo = -1;

			if(destinoValido){//puede añadir ficha
				if(existePiezaEnCelda()){
					AjedrezScriptFicha fichaEncontrada = getPiezaEnCelda();

					// An own rook on a valid destination means castling, with the king selected
					// and the rook clicked.
					if((fichaEncontrada.color == gameManager._colorFichas) && (fichaEncontrada.getTipo()==(int)AjedrezGameManager.tipoPieza.torre)){
						enroque = true;

						AjedrezScriptCasilla nuevaCasillaRey = this;
						AjedrezScriptCasilla nuevaCasillaTorre = this;

						// Rook on x=7 puts the king on x=6 and the rook on x=5; rook on x=0 puts
						// the king on x=2 and the rook on x=3.
						if(fichaEncontrada.x == 7){
							nuevaCasillaRey = GameObject.Find(gameManager.arrayCasillasTablero[fichaEncontrada.x-1, fichaEncontrada.y]).GetComponent<AjedrezScriptCasilla>();
							nuevaCasillaTorre = GameObject.Find(gameManager.arrayCasillasTablero[fichaEncontrada.x-2, fichaEncontrada.y]).GetComponent<AjedrezScriptCasilla>();
						}
						if(fichaEncontrada.x == 0){
							nuevaCasillaRey = GameObject.Find(gameManager.arrayCasillasTablero[fichaEncontrada.x+2, fichaEncontrada.y]).GetComponent<AjedrezScriptCasilla>();
							nuevaCasillaTorre = GameObject.Find(gameManager.arrayCasillasTablero[fichaEncontrada.x+3, fichaEncontrada.y]).GetComponent<AjedrezScriptCasilla>();
						}

						gameManager.fichaSeleccionada.transform.SetParent(nuevaCasillaRey.transform);
						gameManager.fichaSeleccionada.casillaParent = nuevaCasillaRey;

						xold = gameManager.fichaSeleccionada.x;
						yold = gameManager.fichaSeleccionada.y;
						tipo = gameManager.fichaSeleccionada.tipo;

						gameManager.fichaSeleccionada.x = nuevaCasillaRey.x;
						gameManager.fichaSeleccionada.y = nuevaCasillaRey.y;

						StartCoroutine(gameManager.enviarMovimiento(xold,yold,nuevaCasillaRey.x, nuevaCasillaRey.y, tipo, enroque));

						fichaEncontrada.transform.SetParent(nuevaCasillaTorre.transform);
						fichaEncontrada.casillaParent = nuevaCasillaTorre;
						gameManager.validarJaques();
						// enviar movimiento torre
						StartCoroutine(gameManager.enviarMovimiento(fichaEncontrada.x, fichaEncontrada.y, nuevaCasillaTorre.x, nuevaCasillaTorre.y, (int)AjedrezGameManager.tipoPieza.torre, false));
						// The rook's coordinates are updated only after the send above, so that
						// message carries its old square.
						fichaEncontrada.x = nuevaCasillaTorre.x;
						fichaEncontrada.y = nuevaCasillaTorre.y;
						fichaEncontrada.transform.localPosition = new Vector3(0f,0f,0f);
						fichaEncontrada.seHaMovido = true;
						fichaEncontrada.selected = false;

						fichaEncontrada.resetFichasSelected();
					}else{
						// A captured king sets gameManager.ganas, which later suppresses
						// promotion.
						if(fichaEncontrada.getTipo() == (int)AjedrezGameManager.tipoPieza.rey){
							gameManager.ganas = true;
						}

						// DestroyImmediate removes the captured piece at once, so it is not found
						// under this square in later child lookups.
						DestroyImmediate(fichaEncontrada.gameObject);	
					}
				}else{
					if(gameManager.fichaSeleccionada.getTipo() == (int)AjedrezGameManager.tipoPieza.peon){
						// The flag only holds right after the two-square step; any later move of
						// the pawn clears it.
						if(gameManager.fichaSeleccionada.seHaMovido){
							gameManager.fichaSeleccionada.movimientoDoblePeon = false;
						}
						// An unmoved white pawn landing on y=3, or an unmoved black pawn landing
						// on y=4, has made the two-square step.
						if(!gameManager.fichaSeleccionada.seHaMovido && gameManager.fichaSeleccionada.color==(int)AjedrezGameManager.colorPieza.blanco && y==3){
							gameManager.fichaSeleccionada.movimientoDoblePeon = true;
						}
						if(!gameManager.fichaSeleccionada.seHaMovido && gameManager.fichaSeleccionada.color==(int)AjedrezGameManager.colorPieza.negro && y==4){
							gameManager.fichaSeleccionada.movimientoDoblePeon = true;
						}
						// The captured pawn sits behind the destination: a white pawn landing on
						// y=5 removes the pawn on y=4, and a black pawn landing on y=2 removes the
						// pawn on y=3.
						if(capturaPasoPeon){
							int ynew = 0;
							if(gameManager.fichaSeleccionada.color == (int)AjedrezGameManager.colorPieza.blanco){
								ynew = y - 1;
							}else{
								ynew = y + 1;
							}
							AjedrezScriptCasilla cas = GameObject.Find(gameManager.arrayCasillasTablero[x,ynew]).GetComponent<AjedrezScriptCasilla>();
							AjedrezScriptFicha fichaP = cas.getPiezaEnCelda();
							if(fichaP != null){
								// The removal is reported as a move onto the pawn's own square,
								// with the flag set to true.
								StartCoroutine(gameManager.enviarMovimiento(fichaP.x, fichaP.y,
								                                            fichaP.x, fichaP.y, fichaP.tipo, true));

								DestroyImmediate(fichaP.gameObject);
							}
						}
					}
				}

				// A pawn reaching the last rank opens the panel with the replacement pieces of its
				// own colour.
				if(gameManager.fichaSeleccionada.getTipo() == (int)AjedrezGameManager.tipoPieza.peon && !gameManager.ganas){
					if(gameManager.fichaSeleccionada.color == (int)AjedrezGameManager.colorPieza.blanco && y==7){//La ficha es del color blanco
						coronacion = true;
						gameManager.panelFichasNegrasCoronacion.SetActive(false);
						gameManager.panelFichasBlancasCoronacion.SetActive(true);
						gameManager.panelCoronacion.SetActive(true);

					}else if(gameManager.fichaSeleccionada.color == (int)AjedrezGameManager.colorPieza.negro && y==0){//La ficha es del color negro
						coronacion = true;

						gameManager.panelFichasNegrasCoronacion.SetActive(true);
						gameManager.panelFichasBlancasCoronacion.SetActive(false);
						gameManager.panelCoronacion.SetActive(true);
					}
				}

				// Castling has already moved and reported the king, so the generic move is
				// skipped.
				if(!enroque){
					gameManager.fichaSeleccionada.transform.SetParent(transform);
					gameManager.fichaSeleccionada.casillaParent = this;
					
					xold = gameManager.fichaSeleccionada.x;
					yold = gameManager.fichaSeleccionada.y;
					tipo = gameManager.fichaSeleccionada.tipo;
					
					gameManager.fichaSeleccionada.x = x;
					gameManager.fichaSeleccionada.y = y;

					// On promotion the pawn is destroyed and the move is sent with the flag set to
					// true; the replacement is placed later by onClickFicha on a panel piece.
					if(!coronacion){
						gameManager.validarJaques();
						StartCoroutine(gameManager.enviarMovimiento(xold,yold,x,y, tipo, false));
					}else{
						DestroyImmediate(gameManager.fichaSeleccionada.gameObject);	
						
						StartCoroutine(gameManager.enviarMovimiento(xold,yold,x,y, tipo, true));
					}
					
				}
				
				// This check is needed because promotion may have just destroyed the selected
				// piece.
				if(gameManager.fichaSeleccionada != null){
					gameManager.fichaSeleccionada.transform.localPosition = new Vector3(0f,0f,0f);
					gameManager.fichaSeleccionada.seHaMovido = true;
					gameManager.fichaSeleccionada.selected = false;
				}

				// On promotion, the selection reset is left to the click on the chosen panel
				// piece.
				if(!coronacion){
					gameManager.fichaSeleccionada.resetFichasSelected ();
				}
				gameManager.resetCasillas();
			}
		}
	}

	/// <summary>
	/// Counts AjedrezScriptFicha components anywhere under this square unless omitirPieza is set.
	/// </summary>
	public bool existePiezaEnCelda(){
		if(!omitirPieza && GetComponentsInChildren<AjedrezScriptFicha>().Length > 0){
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// Returns the first piece under this square, or null if there is none. It does not look at
	/// omitirPieza.
	/// </summary>
	public AjedrezScriptFicha getPiezaEnCelda(){
		return GetComponentInChildren<AjedrezScriptFicha>();
	}
}
