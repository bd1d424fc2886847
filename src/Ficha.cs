/*
 * A domino tile on the UI whose look and click behaviour follow a state string. cambiarEstado
 * stores the state as the GameObject tag, then sets the arrow, face sprites, scale, CanvasGroup
 * alpha and Button listeners. Clicks call into DominoManager.manager to place the first tile, show
 * suggestions, draw from the pile or confirm a suggested move. When a tile becomes a branch end,
 * activar_colisiones resets and shows its child PosicionEstado slots. NextMovePonderation then
 * marks slots touched by tiles tagged FichaJugada as inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ficha : MonoBehaviour
{

    //Valores de la ficha
    private int _valorUp;
    public Image imagenUp;
    private int _valorDown;
    public Image imagenDown;
    public Image separador;

    public GameObject nextMoveColisions;

    //enumeration of direction ramas
    public enum direction
    {
        left,
        right
    }
    public enum posiciones
    {
        nextSingleLeft,
        nextSingleRight,
        nextSingleUp,
        nextDoubleLeft,
        nextDoubleRight,
        nextDouble,
        nextRearSingleLeft,
        nextRearSingleRight,
        nextRearSingleUp,
        nextRearDouble
    }

    //bools para control de la pocicion de la ficha
    public Ficha.posiciones nextRight;
    public Ficha.posiciones nextLeft;
    private Ficha.posiciones _positionParent;

    public bool finTapete;//indica si esta ficha representa el slot final del tapete (no representa una ficha, es un slot activa con la enfilada)
    public bool finGiroTapete;//indica si esta ficha representa el final de un tapete con giro a izquierda o a derecha
    private direction _directionParent;
    public Image flechaJugable;

    /// <summary>
    /// Face sprites are indexed by tile value, so valorUp and valorDown must be valid indices here;
    /// hidden tiles show element 0 on both halves and the separator.
    /// </summary>
    public Sprite[] fichas = new Sprite[6];

    void Start()
    {
        // The name uses the values at Start time; values changed afterwards do not rename the
        // object.
        name = "fitxa-domino-" + valorUp + "-" + valorDown;
        transform.localScale = new Vector3(1f, 1f, 1f);

    }
    void Update()
    {
    }

    /// <summary>
    /// Función que irá cambiando las propiedades de cada ficha según el estado en el que se encuentre
    /// </summary>
    /// <param name="estado">Estado.</param>
    public void cambiarEstado(string estado)
    {
        // The tag must exist in Unity's tag list or the assignment throws; NextMovePonderation
        // reads it to detect played tiles.
        tag = estado;
        switch (estado)
        {

            case "FichaPropia":
                flechaJugable.enabled = false;
                imagenUp.sprite = fichas[valorUp];
                imagenDown.sprite = fichas[valorDown];
                transform.localScale = new Vector3(1f, 1f, 1f);
                GetComponent<CanvasGroup>().alpha = 1f;
                // AddListener in the playable, pile and suggested states keeps earlier handlers;
                // only this state, FichaJugada, FichaJugada_Extremo and FichaMonton_inactiva
                // remove them.
                GetComponent<Button>().onClick.RemoveAllListeners();

                break;

            case "FichaPropia_Jugable":
                flechaJugable.enabled = true;

                transform.localScale = new Vector3(1f, 1f, 1f);
                GetComponent<CanvasGroup>().alpha = 1f;
                //añadir evento clic a la ficha
                if (DominoManager.manager.esPrimeraTirada())
                {

                    GetComponent<Button>().onClick.AddListener(() =>
                                                               {
                        DominoManager.manager.colocarPrimeraFicha(this);
                        DominoManager.manager.cambiarTurno();//aqui ya se ha colocado la ficha, mandamos el evento al server
                    });
                }
                else
                {
					GetComponent<Button>().onClick.AddListener(() =>
                                                               {
						DominoManager.manager.mostrarSugerenciasFichasEnTablero(this);
					});
                }
                break;


            case "FichaPropia_NoJugable":
                flechaJugable.enabled = false;
                // Only the arrow and alpha change; scale, sprites and any click listeners stay as
                // they were.
                GetComponent<CanvasGroup>().alpha = 0.5f;
                break;

            case "FichaPropia_Seleccionada":
                transform.localScale = new Vector3(1.06f, 1.05f, 1f);
                GetComponent<CanvasGroup>().alpha = 1f;
                break;

            case "FichaRival":
                flechaJugable.enabled = false;
                imagenUp.sprite = fichas[0];
                imagenDown.sprite = fichas[0];
                separador.sprite = fichas[0];
                transform.localScale = new Vector3(1f, 1f, 1f);
                break;

            case "FichaJugada":
                flechaJugable.enabled = false;
                imagenUp.sprite = fichas[valorUp];
                imagenDown.sprite = fichas[valorDown];
                transform.localScale = new Vector3(1f, 1f, 1f);
                GetComponent<CanvasGroup>().alpha = 1f;
				GetComponent<Button>().onClick.RemoveAllListeners();
                desactivar_colisiones();
				break;

            case "FichaJugada_Extremo":
                flechaJugable.enabled = false;
                imagenUp.sprite = fichas[valorUp];
                imagenDown.sprite = fichas[valorDown];
                transform.localScale = new Vector3(1f, 1f, 1f);
                GetComponent<CanvasGroup>().alpha = 1f;
				// Manager edge flags change only when finTapete is set: a turn tile clears both
				// flags of its side and increments that side's turn count, any other end tile sets
				// the side's end flag.
				if (directionParent == Ficha.direction.left)
				{
					if (finTapete)
					{
						if (finGiroTapete)
						{
							DominoManager.manager.finTapeteIzquierda = false;
							DominoManager.manager.finGiroTapeteIzquierda = false;
							DominoManager.manager.numeroGirosFichasIzquierda++;
						}
						else
						{
							DominoManager.manager.finTapeteIzquierda = true;
							DominoManager.manager.finGiroTapeteIzquierda = false;
						}
					}

				}
				else if(directionParent == Ficha.direction.right && finTapete)
				{
					if (finGiroTapete)
					{
						DominoManager.manager.finTapeteDerecha = false;
						DominoManager.manager.finGiroTapeteDerecha = false;
						DominoManager.manager.numeroGirosFichasDerecha++;
					}
					else
					{
						DominoManager.manager.finTapeteDerecha = true;
						DominoManager.manager.finGiroTapeteDerecha = false;
					}
				}
				
				GetComponent<Button>().onClick.RemoveAllListeners();
                // Slots are shown after listeners are removed, so this end tile offers new
                // positions but is no longer clickable.
                activar_colisiones();
				break;

			case "FichaMonton_inactiva":
                flechaJugable.enabled = false;
				imagenUp.sprite = fichas[0];
				imagenDown.sprite = fichas[0];
				separador.sprite = fichas[0];
				transform.localScale = new Vector3(1f, 1f, 1f);
				GetComponent<Button>().onClick.RemoveAllListeners();
				break;

			case "FichaMonton_activa":
                flechaJugable.enabled = false;
				imagenUp.sprite = fichas[0];
				imagenDown.sprite = fichas[0];
				separador.sprite = fichas[0];
				transform.localScale = new Vector3(1f, 1f, 1f);
				GetComponent<Button>().onClick.AddListener(() =>
                                                           {
					DominoManager.manager.cogerFicha(this);
				});
				break;

			case "FichaSugerida":
                flechaJugable.enabled = false;
				imagenUp.sprite = fichas[valorUp];
				imagenDown.sprite = fichas[valorDown];
				transform.localScale = new Vector3(1f, 1f, 1f);
				GetComponent<CanvasGroup>().alpha = 0.5f;
				GetComponent<Button>().onClick.AddListener(() =>
				                                     {
					// When hayFichaEnRama is false for this tile's side, the Ficha two levels up
					// the hierarchy is set to FichaJugada, which hides its collision slots.
					if (!DominoManager.manager.hayFichaEnRama(directionParent))
					{
						transform.parent.transform.parent.GetComponent<Ficha>().cambiarEstado("FichaJugada");
					}
					// The state changes first, so this tile is already tagged FichaJugada_Extremo
					// when actualizarJugadaPartida runs and the turn passes.
					cambiarEstado("FichaJugada_Extremo");
					DominoManager.manager.actualizarJugadaPartida(this);
					DominoManager.manager.cambiarTurno();
				});
			break;
		}
	}

	public void activar_colisiones(){
		// Slots are reset to active with zero weight before the container is shown, so trigger
		// events after activation can mark overlapping slots inactive again.
		PosicionEstado[] colisions = nextMoveColisions.GetComponentsInChildren<PosicionEstado>();
        foreach (PosicionEstado colision in colisions) {
			colision.activa = true;
			colision.ponderationMove = 0;
		}
        nextMoveColisions.SetActive (true);
	}
	public void desactivar_colisiones(){
        // Hiding keeps each slot's activa and weight; only the next activar_colisiones resets
        // them.
        nextMoveColisions.SetActive (false);
	}

    #region getSet

    public int valorUp
    {
        get { return this._valorUp; }
        set { this._valorUp = value; }
    }

    public int valorDown
    {
        get { return this._valorDown; }
        set { this._valorDown = value; }
    }
    public Ficha.direction directionParent
    {
        get { return this._directionParent; }
        set { this._directionParent = value; }
    }
    public Ficha.posiciones positionParent
    {
        get { return _positionParent; }
        set { _positionParent = value; }
    }
    #endregion
}
