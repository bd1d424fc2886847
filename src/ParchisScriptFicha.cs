using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Attached to each piece object; setColor needs an Image component on the same object, and
/// matarFicha and reordenarFichasInicio cast transforms to RectTransform, so pieces live under a UI
/// canvas.
/// </summary>
public class ParchisScriptFicha : MonoBehaviour
{

    /// <summary>
    /// Colour code: 1 selects the red home row, exit square 5 and red final holes; every other
    /// value takes the yellow branches, and only 2 enables the jump from square 34 into the 77
    /// lane.
    /// </summary>
    public int colorFicha;

    /// <summary>
    /// Square returned by getNumCasillaDestino while the piece is at home (currentCasilla 0); it
    /// does not depend on the dice.
    /// </summary>
    public int casillaInicial;

    //ficha valida, quiere decir que el valor obtenido en los dados es valido para la ficha desde su ubicacion actual
    public bool fichaValida;

    /// <summary>
    /// Set by the first click on a valid piece; while true and the piece is not animating, Update
    /// enlarges it, and a second click starts the move.
    /// </summary>
    public bool fichaValidaSeleccionada;

    //Valor que muestra que indica que la ficha esta en una transcion de movimiento
    public bool transicionFicha;

    /// <summary>
    /// Static, so one value is shared by every piece rather than held per piece.
    /// </summary>
    public static int siguienteCasilla;
    /// <summary>
    /// Board square number of the piece; 0 means it is in its home row. The coroutine overwrites it
    /// on each hop, so during an animation it holds the square last reached.
    /// </summary>
    public int currentCasilla;

    public int turnoUltimoMovimiento;

    /// <summary>
    /// Always the zero vector here, used as the centred local position inside a square.
    /// </summary>
    private Vector3 targetPosition = new Vector3(0, 0, 0);

    //indica donde debe ir la ficha en coordenadas de la pantalla
    private Vector3 posicionCoordFicha;

    private float speed = 0.1f;

    /// <summary>
    /// Cleared by sacarFichaDeCasa only in its capture branch, which refreshes the dice itself, and
    /// set back to true before that method returns.
    /// </summary>
    public bool refreshDados = true;

    /// <summary>
    /// Square highlighted by the last selection; it stays 0 until a selection computes one, so
    /// deselecting earlier skips the lookup.
    /// </summary>
    private int casillaTirada;

    /// <summary>
    /// Resolved in Start and looked up again by name wherever it is found still null.
    /// </summary>
    private ParchisGameManager gameManager;

    /// <summary>
    /// Slot of the piece inside its square: 0 or 1 when sharing a square, the piece count on final
    /// squares, and in the home row the order index (plus 4 for yellow when matarFicha sends it
    /// home).
    /// </summary>
    public int posicionCasillaFicha;
    /// <summary>
    /// Slot the piece takes at its destination; copied to the manager as finalPositionInCell, then
    /// it becomes posicionCasillaFicha once the move is recorded.
    /// </summary>
    public int posicionCasillaDestinoFicha;

    // Use this for initialization
    void Start()
    {
        // Finds the manager by object name; the lazy checks elsewhere repeat this same lookup.
        gameManager = GameObject.Find("GameManager").GetComponent<ParchisGameManager>();
    }

    // Update is called once per frame
    void Update()
    {
        // Scale is recomputed every frame from the two flags, so clearing the selection or
        // starting a transition shrinks the piece on the next frame.
        if (fichaValidaSeleccionada && !transicionFicha)
        {
            transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        }
        else
        {
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }

    /// <summary>
    /// Toggles the selection and the hover colour of the target square, which is found by the name
    /// Casilla followed by its number.
    /// </summary>
    public void seleccionarFicha(bool seleccionada)
    {
        if (gameManager == null)
        {
            gameManager = GameObject.Find("GameManager").GetComponent<ParchisGameManager>();
        }

        fichaValidaSeleccionada = seleccionada;
        GameObject gameObjectCasilla;
        ParchisScriptCasilla scriptCasilla;

        if (seleccionada)
        {
            //seleccionamos el siguiente movimiento de la ficha y marcamos la casilla
            casillaTirada = getNumCasillaDestino();

            gameObjectCasilla = GameObject.Find("Casilla" + casillaTirada.ToString());
            scriptCasilla = gameObjectCasilla.GetComponent<ParchisScriptCasilla>();
            // Highlights only when no piece is animating, both dice show a nonzero value and the
            // piece is on the board, so home pieces never colour a square.
            if (!gameManager.fichaEnMovimiento)
            {
                if (gameManager.scriptDado1.valor != 0 && gameManager.scriptDado2.valor != 0 && currentCasilla != 0)
                {
                    scriptCasilla.setColorHoverCasilla(colorFicha);
                }
            }
        }
        else
        {
            // Skips clearing when no earlier selection computed a target square.
            if (casillaTirada > 0)
            {
                gameObjectCasilla = GameObject.Find("Casilla" + casillaTirada.ToString());
                scriptCasilla = gameObjectCasilla.GetComponent<ParchisScriptCasilla>();

                //quitamos el color de la casilla
                scriptCasilla.resetColorHoverCasilla();
            }
        }
    }

    /// <summary>
    /// Stores the colour and loads the matching sprite from Resources; values other than 1 and 2
    /// keep the current sprite but still set colorFicha.
    /// </summary>
    public void setColor(int color)
    {
        colorFicha = color;
        Image imagenFicha = this.gameObject.GetComponent<Image>();
        switch (color)
        {
            case 1: imagenFicha.sprite = Resources.Load<Sprite>("Textures/Parchis/fichaRoja"); break;
            case 2: imagenFicha.sprite = Resources.Load<Sprite>("Textures/Parchis/fichaAmarilla"); break;
        }

    }

    /// <summary>
    /// Coroutine that animates from inicio to fin and then finishes the move. It sets
    /// transicionFicha, bloqueado and fichaEnMovimiento before its first yield, so clicks are
    /// ignored until a finishing method clears them.
    /// </summary>
    public IEnumerator movimientoFicha(int inicio, int fin)
    {
        Debug.Log("*************************************************COROUTINE movimientoFicha**********");
        gameManager.btnTirarDados.SetActive(false);

        gameManager.resetColorHoverCasillas();
        gameManager.borraNotificacionParchis();

        if (gameManager == null)
        {
            gameManager = GameObject.Find("GameManager").GetComponent<ParchisGameManager>();
            Debug.Log(" MOVIMIENTO FICHA GAMEMANAGER NULL");
        }

        // When the move was not made here, the piece's square is taken from inicio so the hops
        // start where the replayed move says.
        if (!gameManager.heMovidoYo)
        {
            Debug.Log(" NO HE MOVIDO YO");
            currentCasilla = (inicio);
        }

        transicionFicha = true;
        gameManager.bloqueado = true;
        gameManager.fichaEnMovimiento = true;
        int tope = fin;
        int origen = inicio;
        Vector3 posicionDestino = targetPosition;
        ParchisScriptFicha fichaExistente = null;

        // Short pause before a rival's move when reproduceMovimientoRival is false.
        if (gameManager.movimientoRival && !gameManager.reproduceMovimientoRival)
        {
            yield return new WaitForSeconds(0.5f);
        }

        //si salimos de casa
        if (inicio == 0)
        {
            // Leaving home is one direct glide from the home row to square fin, with no
            // intermediate hops.
            Debug.Log("INICIO 0");

            GameObject casillaDestino;
            casillaDestino = GameObject.Find("Casilla" + fin.ToString());

            // With two pieces already there, the newcomer takes the second one's spot if the first
            // is its own colour, otherwise the first one's; when a rival is present this is the
            // piece that sacarFichaDeCasa later captures.
            if (casillaDestino.GetComponentsInChildren<ParchisScriptFicha>().Length == 2)
            {
                Debug.Log("lenght 2");
                ParchisScriptFicha ficha1 = (ParchisScriptFicha)casillaDestino.GetComponentsInChildren<ParchisScriptFicha>().GetValue(0);
                ParchisScriptFicha ficha2 = (ParchisScriptFicha)casillaDestino.GetComponentsInChildren<ParchisScriptFicha>().GetValue(1);
                if (ficha1.colorFicha == colorFicha)
                {
                    Debug.Log("1");
                    posicionDestino = ficha2.transform.localPosition;
                }
                else
                {
                    Debug.Log("2");
                    posicionDestino = ficha1.transform.localPosition;
                }

            }
            else if (casillaDestino.GetComponent<ParchisScriptCasilla>().hayFicha)
            {
                fichaExistente = casillaDestino.GetComponentInChildren<ParchisScriptFicha>();
                Debug.Log("Hay ficha de color " + colorFicha);
                // With one occupant, the two pieces sit 17 units either side of the centre on x;
                // the occupant's colour decides which side each one gets, and the occupant is
                // moved at once.
                if (fichaExistente.colorFicha == 1)
                { //si es roja desplazamos a la derecha, si es amarilla a la izquierda
                    posicionDestino = new Vector3(17.0f, 0.0f, 0.0f);
                    fichaExistente.transform.localPosition = new Vector3(-17f, 0.0f, 0.0f);
                }
                else
                {
                    posicionDestino = new Vector3(-17.0f, 0.0f, 0.0f);
                    fichaExistente.transform.localPosition = new Vector3(17f, 0.0f, 0.0f);

                }
                // Slots are 0 or 1, so the newcomer takes the opposite of the occupant's: occupant
                // 0 gives 1, anything else gives 0.
                posicionCasillaDestinoFicha = fichaExistente.posicionCasillaFicha == 0 ? 1 : 0;

            }
            else
            {
                posicionDestino = targetPosition;
            }

            //movemos el objecto de sitio, es decir, lo movemos a otro padre, la casilla de destino, ordenamos el movimiento
            transform.SetParent(casillaDestino.transform);

            // Closes the gap left in the home row now that this piece has been reparented to the
            // exit square.
            reordenarFichasInicio();

            // Glides at 300 units per second until within 0.05 units; the tiny wait resumes on a
            // later frame, so the speed comes from Time.deltaTime.
            while (Vector3.Distance(transform.localPosition, posicionDestino) > 0.05f)
            {
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, posicionDestino, 300.0f * Time.deltaTime);
                yield return new WaitForSeconds(0.00001f);
            }

            // Set only after the glide ends.
            currentCasilla = fin;
        }
        else //movimiento normal
        {
            Debug.Log("INICIO " + inicio + "      tope " + tope + "      fin " + fin);

            GameObject casillaInicio = GameObject.Find("Casilla" + inicio.ToString());
            GameObject casillaFin = GameObject.Find("Casilla" + fin.ToString());

            // Hop count from the square numbers; fin may have been remapped by
            // getNumCasillaDestino, so it is corrected below.
            int numCasillasMovimiento = fin - inicio;
            Debug.Log("inicio " + inicio);
            Debug.Log("fin " + fin);
            Debug.Log("numCasillasMovimiento " + numCasillasMovimiento);
            // Undoes the +42 that getNumCasillaDestino adds for yellow pieces entering the 77
            // lane: from 32 with a 5, fin is 79, and 79 - 32 = 47, minus 42 gives 5 hops.
            if (inicio + numCasillasMovimiento > 34 && currentCasilla <= 34 && colorFicha == 2)
            {
                numCasillasMovimiento -= 42;
            }

            Debug.Log("***numCasillasMovimiento " + numCasillasMovimiento);

            // Wrap past square 68: from 66 with a 5, fin is 3, and 3 - 66 = -63, plus 68 gives 5
            // hops.
            if (numCasillasMovimiento < 0)
            {
                numCasillasMovimiento = numCasillasMovimiento + 68;
            }

            // Occupied, non-final destination: chooses where this piece stops inside that square.
            if (casillaFin.GetComponent<ParchisScriptCasilla>().hayFicha && !casillaFin.GetComponent<ParchisScriptCasilla>().esFinal)
            {
                //obtenemos la ficha existente en la casillaFin
                fichaExistente = casillaFin.GetComponentInChildren<ParchisScriptFicha>();
                Debug.Log("Hay ficha de color " + colorFicha);

                // Own colour, or any colour on an esCasa square, means the two share the square
                // side by side. The fin ranges below choose the axis and sign of a 17-unit offset,
                // and the occupant is moved to the opposite side before the animation starts.
                if (fichaExistente.colorFicha == colorFicha || casillaFin.GetComponent<ParchisScriptCasilla>().esCasa)//(casilla entrada a casa o casilla final) || (caso raro salimos de casa y poneomos un 5 para que salga e su color, es posible que salga a su color si ya hay una barrera de otro jugador
                {

                    //miramos si la casilla es horizontal y movemos las fichas
                    if ((fin >= 1 && fin <= 8) || (fin >= 26 && fin <= 35) || (fin >= 69))
                    {
                        //movemos una izquierda otra derecha
                        posicionDestino = new Vector3(17.0f, 0.0f, 0.0f);
                        fichaExistente.transform.localPosition = new Vector3(-17f, 0.0f, 0.0f);
                    }
                    else if ((fin >= 36 && fin <= 42) || (fin >= 60 && fin <= 68))
                    {
                        posicionDestino = new Vector3(-17.0f, 0.0f, 0.0f); //movemos una izquierda otra derecha
                        fichaExistente.transform.localPosition = new Vector3(17f, 0.0f, 0.0f);
                    }
                    else if ((fin >= 9 && fin <= 17) || (fin >= 52 && fin <= 59))
                    {
                        posicionDestino = new Vector3(0.0f, 17.0f, 0.0f); //movemos una derecha otra izquierda
                        fichaExistente.transform.localPosition = new Vector3(0f, -17f, 0.0f);
                    }
                    else
                    {
                        posicionDestino = new Vector3(0.0f, -17.0f, 0.0f); //movemos una arriba otra abajo
                        fichaExistente.transform.localPosition = new Vector3(0f, 17f, 0.0f);
                    }
                    // The newcomer takes the slot the occupant does not hold.
                    posicionCasillaDestinoFicha = fichaExistente.posicionCasillaFicha == 0 ? 1 : 0;

                }
                else //si hay ficha pero de distinto color es que vas a matar, despues del movimiento te situas en el centro de la casilla
                {
                    posicionDestino = new Vector3(0.0f, 0.0f, 0.0f);
                }
            }
            else
            {
                // Empty or final destination: the piece stops in the centre of the square, or of
                // the hole it is given on a final square.
                posicionDestino = new Vector3(0.0f, 0.0f, 0.0f);

            }

            // Once true, the loop stops deriving the square from numCasilla and simply counts on
            // from 77.
            bool saltoCasillas = false;
            // One iteration per square crossed. The piece is reparented to each intermediate
            // square and glides to posicionDestino there, so every hop uses the offset chosen for
            // the final square.
            for (int numCasilla = inicio; numCasilla < inicio + numCasillasMovimiento; numCasilla++)
            {
                if (!saltoCasillas)
                {
                    currentCasilla = numCasilla + 1;

                    // Same wrap rule as getNumCasillaDestino: non-red pieces that started above 39
                    // and at most 68 continue from 1 after square 68.
                    if (currentCasilla > 68 && origen <= 68 && origen > 39 && colorFicha != 1)
                    {
                        currentCasilla = currentCasilla - 68;
                    }

                }
                else
                {
                    currentCasilla++;
                }

                //si el origen es menor que 34 y la suma es mayor que 34 nos pasamos de la salida de casa, nos movemos a la 77
                if (inicio + numCasillasMovimiento > 34 && currentCasilla - 1 == 34 && colorFicha == 2)
                {
                    //las fichas amarillas que se salen de casa con el 5 y deben entrar de rosca saltan a la casilla correcta
                    saltoCasillas = true;
                    currentCasilla = currentCasilla - 34 + 77;
                    // The hop that would reach 35 lands on 77 instead: from 32 with a 5 the hops
                    // are 33, 34, 77, 78 and 79, which matches fin.
                    currentCasilla = 77;
                }

                // Looked up by name on every hop, so each number reached needs a matching Casilla
                // object.
                GameObject casillaDestino = GameObject.Find("Casilla" + currentCasilla.ToString());

                // On a final square the piece goes to a numbered hole, chosen by how many pieces
                // are already found under that square, so arrivals fill the holes in order.
                if (casillaDestino.GetComponent<ParchisScriptCasilla>().esFinal)
                {
                    if (colorFicha == 1)
                    {
                        transform.SetParent(GameObject.Find("HuecoFinalRojo" + casillaDestino.GetComponentsInChildren<ParchisScriptFicha>().Length).transform);
                    }
                    else
                    {
                        transform.SetParent(GameObject.Find("HuecoFinalAmarillo" + casillaDestino.GetComponentsInChildren<ParchisScriptFicha>().Length).transform);
                    }
                }
                else
                {
                    transform.SetParent(casillaDestino.transform);
                }

                // Hops run at 385 units per second, a little faster than the glide out of home.
                int speed2 = 385;
                while (Vector3.Distance(transform.localPosition, posicionDestino) > 0.05f)
                {
                    transform.localPosition = Vector3.MoveTowards(transform.localPosition, posicionDestino, speed2 * Time.deltaTime);
                    yield return new WaitForSeconds(0.00001f);
                }

                //si la casilla de inicio tenia barrera y hay un movimiento en cadena deja la ficha en el centro, movemos la ficha que tenia la barrera, la de arriba del todo
                if (casillaInicio.GetComponent<ParchisScriptCasilla>().hayBarrera && currentCasilla == origen + 1)
                {
                    // Only on the first hop out of a barrier square: the piece left behind is
                    // snapped to the centre of the starting square.
                    Debug.Log("------------- habia una barrera en la casilla ---- " + casillaInicio.name.ToString() + " --------------------------------------------------");
                    fichaExistente = casillaInicio.GetComponentInChildren<ParchisScriptFicha>();
                    fichaExistente.transform.localPosition = new Vector3(0f, 0.0f, 0.0f);
                }
                else
                {
                    Debug.Log("284");
                }
            }
        } //current Casilla es hasta donde hemos alcanzado con el dado, según el bucle for 

        Debug.Log("###############################################################################################################");

        // A move made here with nothing queued goes to finMovimientoFicha, which updates the
        // squares and sends the move. A replayed rival move or a queued own move goes through the
        // replay path, which then decides buttons and dice.
        if (gameManager.heMovidoYo && !gameManager.hayMovimientoPorEjecutar)
        {
            Debug.Log("he movido YO MOVIMIENTO FICHA -> lanzamos fin movimiento ficha ");
            finMovimientoFicha(origen, fin);
        }
        else
        {
            //fin de movimiento, el rival me debe actualizar la posicion final en el tablero  
            Debug.Log("fIN REPRODUCCION MOVIMIENTO -> lanzamos fin reproduccion movimiento rival");
            finMovimientoFichaReproduccion(origen, fin);



            // Manager cleanup runs only after the piece-side flags have been updated and the board
            // unlocked.
            gameManager.finReproduccionMovimiento();
            //aseguramos que las casillas tiana en su interior los gameObjects de las fichas del tablero, a diferencia de los gameObjects del inicio que copiamos con la barrera
            gameManager.aseguraEstadosCasillas();

            //cuando acaban las animaciones si quedan movimientos da los dados no activa el boton pq no es mi turno
            if (gameManager.isMyTurn)
            {
                // Back on my turn after the replay, the dice button is shown again. One of four
                // branches then decides whether the turn passes, a bonus is counted, doubles are
                // rolled again or moves are recomputed.
                gameManager.btnTirarDados.SetActive(true);
                gameManager.btnCambiarDado.SetActive(false);

                // An empty pending queue means nothing remains to replay.
                if (gameManager.movimientosPendientes.Size() == 0)
                {
                    gameManager.hayMovimientoPorEjecutar = false;
                }

                // Separate dice, no doubles left and no capture or home-entry bonus: the turn is
                // over, so the move buttons are hidden and the board unlocked.
                if (gameManager.numTiradasDobles == 0 && !gameManager.deathMovement && gameManager.moveType == (int)enums.moveTypes.EachDifferent && !gameManager.moveExtra10)
                {//solicitud de cambio de turno POR NO QUEDAN MOVIMIENTOS -> resetDados + cambio turno
                    Debug.Log("CAMBIO TURNO 312");
                    gameManager.btnCambiarFicha.SetActive(false);
                    gameManager.btnMoverFicha.SetActive(false);
                    gameManager.btnTirarDados.SetActive(true);
                    gameManager.bloqueado = false;
                }
                else if ((gameManager.deathMovement && !gameManager.isMyDeathMovement) || gameManager.moveExtra10)
                {//ficha matada o entrada en casa -> movimiento especial
                    // A capture not marked as mine, or a home entry, grants a bonus count. If no
                    // piece can use it, the bonus state is cleared and moves are recalculated from
                    // the dice.
                    Debug.Log("move response DEATH o entrada en casa");
                    if (gameManager.heMovidoYo)
                    {
                        gameManager.isEspecialMove = true;
                        gameManager.calculaMovimientos();
                        if (gameManager.numChipsToMove == 0)
                        {
                            Debug.Log("no podemos contar: " + gameManager.extraMoveValue);
                            gameManager.scriptInfoPartida.stopAnimaciones();
                            gameManager.isMyDeathMovement = false;
                            gameManager.deathMovement = false;
                            gameManager.isEspecialMove = false;
                            gameManager.extraMoveValue = 0;
                            gameManager.calculaMovimientos();
                            if (gameManager.moveType == (int)enums.moveTypes.EachDifferent || gameManager.numChipsToMove == 0)
                            {
                                gameManager.resetDados();
                                gameManager.bloqueado = false;
                            }
                        }
                    }
                }
                else/*MOVIMIENTO DOBLE PAR */ if ((gameManager.numTiradasDobles > 0))
                {/////////////////solicitud de volver a tirar y activar botones -> hay que sacar dados y no cambiamos de turno               
                    // Doubles keep the turn: with separate dice a coroutine resets them without
                    // changing turn, otherwise moves are recomputed.
                    Debug.Log("reset dados sin cambiar de turno");
                    if (gameManager.moveType == (int)enums.moveTypes.EachDifferent)
                    {
                        StartCoroutine(gameManager.resetDadosWithDelayWithoutCambioTurnoNoBlock());
                    }
                    else
                    {
                        gameManager.calculaMovimientos();
                    }
                }
                else
                {//SIGUE PARA MI CON MOVIMIENTOS PENDIENTES -> fin animacion - calcula movimientos
                    // Moves remain this turn: with separate dice both dice are reset and selected,
                    // otherwise moves are recomputed if the move was mine; either way the board is
                    // unlocked.
                    Debug.Log("CALCULA MOVIMIENTOS 337");
                    //calculamos los movimientos posibles y activamos botones
                    //selectDado seleccionar el que esta tirado o los dos si no estan tirados
                    if (gameManager.moveType == (int)enums.moveTypes.EachDifferent)
                    {
                        gameManager.resetDados();
                        gameManager.scriptDado1.selectDado(true);
                        gameManager.scriptDado2.selectDado(true);
                    }
                    else if (gameManager.heMovidoYo)
                    {
                        gameManager.calculaMovimientos();
                    }
                    gameManager.bloqueado = false;
                }

            }
            else
            {//es turno del rival Y ESTAMOS REPRODUCIENDO UN MOVIMIENTO DEL RIVAL
                // Rival's turn: only the separate-dice mode resets the dice here.
                Debug.Log("RESET DADOS 342 no es mi turno: estoy reproduciendo movimiento rival");
                if (gameManager.moveType == (int)enums.moveTypes.EachDifferent)
                {
                    gameManager.resetDados();
                }
            }
        }



    }

    /// <summary>
    /// Finishes a move made on this device. It clears the origin square, sets the destination flags
    /// and any capture or home-entry bonus on the manager, then records and sends the move; later
    /// moves read these square flags.
    /// </summary>
    public void finMovimientoFicha(int origen, int destino)
    {

        Debug.Log("               FIN MOVIMIENTO FICHA     ");

        gameManager.ultimaFichaMovida = gameObject;

        fichaValida = false;
        fichaValidaSeleccionada = false;

        gameManager.fichaEnMovimiento = false;
        gameManager.scriptInfoPartida.stopAnimaciones();

        string typeMovement = string.Empty;
        // Die used: 1 if die 1 is still selected, otherwise 2.
        gameManager.dado_tirada = gameManager.scriptDado1.selected ? 1 : 2;

        GameObject gameObjectCasillaDestino = GameObject.Find("Casilla" + destino.ToString());
        ParchisScriptCasilla scriptCasillaDestino = gameObjectCasillaDestino.GetComponent<ParchisScriptCasilla>();



        //determinamos si estamos saliendo de barrera        
        if (origen != 0)
        {
            //obtenemos la casilla de origen y actualizamos sus flags (no tiene sentido obtener el tablero ahora) 
            actualizarCasillaOrigen(origen);

            //COMPROBAR VALIDEZ DE MOVIMIENTO---------------------------------------------
            //Comprobamos si he llegado al final o hay barrera en destino(hay ficha y hay barrera es lo mismo)
            if (scriptCasillaDestino.esFinal)
            {
                // Final square: the slot is the number of pieces found under it, four or more wins
                // the game, and the piece earns a bonus of 10.
                Debug.Log("LLEGADA A FINAL");
                posicionCasillaDestinoFicha = gameObjectCasillaDestino.GetComponentsInChildren<ParchisScriptFicha>().Length;

                //me voy a final
                if (gameObjectCasillaDestino.GetComponentsInChildren<ParchisScriptFicha>().Length >= 4)
                {
                    Debug.Log("HAS GANADO!!!!!  FIN PARTIDA");

                    gameManager.ganas = true;
                }

                scriptCasillaDestino.hayFicha = true;
                scriptCasillaDestino.hayBarrera = false;
                scriptCasillaDestino.hayBarreraDistintoColor = false;
                gameManager.deathMovement = false;
                gameManager.isMyDeathMovement = false;
                gameManager.extraMoveValue = 10;
                gameManager.moveExtra10 = true;
                typeMovement = "NORMAL";
            }
            else
            {

                // Any landing that is not final cancels a pending home-entry bonus.
                gameManager.moveExtra10 = false;

                if (scriptCasillaDestino.hayFicha)  //Ha pisado o una barrera en la casilla destino
                {

                    // This piece was reparented last by SetParent, so the first piece found under
                    // the square is expected to be the occupant.
                    ParchisScriptFicha fichaEnCasilla = gameObjectCasillaDestino.GetComponentInChildren<ParchisScriptFicha>();


                    //HAY FICHA Y LA VA A MATAR
                    if (fichaEnCasilla.colorFicha != colorFicha && !scriptCasillaDestino.esCasa)
                    {
                        // Capture: the mover stays and the occupant goes home with a bonus of 20.
                        // isEspecialMove takes the inverse of refreshDices as it was before this
                        // move, and refreshDices is set afterwards.
                        Debug.Log("CASO 3 ****************************************** MATAMOS FICHA tipo de movimiento del que venimos: " + gameManager.moveType);
                        scriptCasillaDestino.hayFicha = true;
                        scriptCasillaDestino.hayBarrera = false;
                        scriptCasillaDestino.hayBarreraDistintoColor = false;
                        gameManager.deathMovement = true;
                        gameManager.isMyDeathMovement = false;
                        gameManager.extraMoveValue = 20;

                        if (!gameManager.refreshDices)
                        {
                            gameManager.isEspecialMove = true;
                        }
                        else
                        {
                            gameManager.isEspecialMove = false;
                        }

                        gameManager.refreshDices = true;
                        typeMovement = "NORMAL";
                        posicionCasillaDestinoFicha = 0;
                        matarFicha(fichaEnCasilla);
                    }
                    else if (fichaEnCasilla.colorFicha != colorFicha && scriptCasillaDestino.esCasa)
                    {
                        // A rival on an esCasa square is not captured; the square becomes a mixed
                        // barrier and no bonus is set.
                        Debug.Log("CASO 2 ********************************************** AHORA HAY BARRERA DE DISTINTO COLOR CON " + name + " EN " + scriptCasillaDestino.name);
                        scriptCasillaDestino.hayBarrera = false;
                        scriptCasillaDestino.hayBarreraDistintoColor = true;
                        gameManager.deathMovement = false;
                        gameManager.isMyDeathMovement = false;
                        gameManager.extraMoveValue = 0;
                        typeMovement = "NORMAL";
                    }
                    else if (fichaEnCasilla.colorFicha == colorFicha)
                    {
                        // Own colour: the square becomes a same-colour barrier.
                        Debug.Log("CASO 2 ********************************************** AHORA HAY BARRERA DE IGUAL COLOR " + name + " EN " + scriptCasillaDestino.name);
                        scriptCasillaDestino.hayBarrera = true;
                        scriptCasillaDestino.hayBarreraDistintoColor = false;

                        gameManager.deathMovement = false;
                        gameManager.isMyDeathMovement = false;
                        gameManager.extraMoveValue = 0;
                        typeMovement = "NORMAL";
                    }

                }
                else //No hay ficha ni barrera en destino, Ok movimiento
                {
                    // Empty square: the piece takes slot 0. A nonzero extraMoveValue means this
                    // move spent a bonus, so the move is flagged special before the bonus is
                    // cleared.
                    gameManager.deathMovement = false;
                    gameManager.isMyDeathMovement = false;
                    Debug.Log("CASO 1 ********************************************** AHORA HAY FICHA " + name + " EN " + scriptCasillaDestino.name);
                    scriptCasillaDestino.hayFicha = true;
                    posicionCasillaDestinoFicha = 0;
                    typeMovement = "NORMAL";
                    gameManager.deathMovement = false;
                    gameManager.isMyDeathMovement = false;

                    if (gameManager.extraMoveValue != 0)
                    {
                        gameManager.isEspecialMove = true;
                    }

                    gameManager.extraMoveValue = 0;
                }
            }

            // posicionCasillaFicha must still hold the old slot when it is copied to
            // initialPositionInCell, so it is updated only after the move has been sent.
            gameManager.refreshEstadoDados();
            currentCasilla = destino;
            gameManager.initialCellIndex = origen;
            gameManager.finalCellIndex = destino;

            gameManager.initialPositionInCell = posicionCasillaFicha;
            gameManager.finalPositionInCell = posicionCasillaDestinoFicha;

            prepareSendMovement(typeMovement);
            posicionCasillaFicha = posicionCasillaDestinoFicha;
        }
        else //Al principio, cuando la ficha esta en casa hasta que sale por 1ª vez a tablero
        {
            // Leaving home has its own flag and send logic.
            sacarFichaDeCasa();
        }

        // Clears the hover and unlocks the board so the next click can act.
        scriptCasillaDestino.resetColorHoverCasilla();
        transicionFicha = false;
        gameManager.fichaEnMovimiento = false;
        gameManager.bloqueado = false;
    }

    /// <summary>
    /// Finishes a replayed move. For board moves it skips actualizarCasillaOrigen and sends
    /// nothing, changing square flags only through matarFicha, and it sets bonus state only for
    /// captures and home entries.
    /// </summary>
    public void finMovimientoFichaReproduccion(int origen, int destino)
    {
        Debug.Log("               FIN MOVIMIENTO FICHA REPRODUCCION    ");
        gameManager.ultimaFichaMovida = gameObject;
        // The info animations keep running after a capture.
        if (!gameManager.deathMovement)
        {
            gameManager.scriptInfoPartida.stopAnimaciones();
        }
        GameObject gameObjectCasillaDestino = GameObject.Find("Casilla" + destino.ToString());
        ParchisScriptCasilla scriptCasillaDestino = gameObjectCasillaDestino.GetComponent<ParchisScriptCasilla>();

        //determinamos si estamos saliendo de barrera        
        if (origen != 0)
        {
            //COMPROBAR VALIDEZ DE MOVIMIENTO---------------------------------------------
            //Comprobamos si he llegado al final o hay barrera en destino(hay ficha y hay barrera es lo mismo)
            if (scriptCasillaDestino.esFinal)
            {
                // Exactly four pieces under a final square ends the game.
                if (gameObjectCasillaDestino.GetComponentsInChildren<ParchisScriptFicha>().Length == 4)
                {
                    Debug.Log("HAS GANADO!!!!!  FIN PARTIDA");

                    gameManager.ganas = true;
                }
                else if (gameManager.moveType == (int)enums.moveTypes.BothSame ||
                                gameManager.moveType == (int)enums.moveTypes.EachDifferent)
                {
                    // The home-entry bonus of 10 is set only on my turn; in combined-dice mode the
                    // move is also flagged special.
                    Debug.Log("FICHA ENTRADA EN CASA");

                    //si mi turno los movimientos los gestiono con typeMove, sino con la solicitud de movimiento y el scriptTablero
                    if (gameManager.isMyTurn)
                    {
                        Debug.Log("Tenemos que mover 10");
                        gameManager.moveExtra10 = true;
                        gameManager.extraMoveValue = 10;

                        if (gameManager.moveType == (int)enums.moveTypes.BothSame)
                        {
                            gameManager.isEspecialMove = true;
                        }
                    }
                }
            }
            else
            {

                if (scriptCasillaDestino.hayFicha)  //Ha pisado o una barrera en la casilla destino
                {

                    ParchisScriptFicha fichaEnCasilla = gameObjectCasillaDestino.GetComponentInChildren<ParchisScriptFicha>();


                    //HAY FICHA Y LA VA A MATAR
                    if (fichaEnCasilla.colorFicha != colorFicha && !scriptCasillaDestino.esCasa)
                    {
                        // Same capture bonus of 20 as the local path; the move is flagged special
                        // only in combined-dice mode.
                        Debug.Log("CASO 3 ****************************************** MATAMOS FICHA REPRODUCCION");

                        gameManager.deathMovement = true;
                        gameManager.isMyDeathMovement = false;
                        gameManager.extraMoveValue = 20;
                        if (gameManager.moveType == (int)enums.moveTypes.BothSame)
                        {
                            gameManager.isEspecialMove = true;
                        }
                        matarFicha(fichaEnCasilla);
                    }
                    else if (fichaEnCasilla.colorFicha != colorFicha && scriptCasillaDestino.esCasa)
                    {
                        // The non-capture cases are only logged here.
                        Debug.Log("CASO 2 ********************************************** AHORA HAY BARRERA DE DISTINTO COLOR CON " + name + " EN " + scriptCasillaDestino.name);
                    }
                    else if (fichaEnCasilla.colorFicha == colorFicha && scriptCasillaDestino.esCasa)
                    {
                        Debug.Log("CASO 2 ********************************************** AHORA HAY BARRERA DE IGUAL COLOR " + name + " EN " + scriptCasillaDestino.name);
                    }

                }
            }
        }
        else //Al principio, cuando la ficha esta en casa hasta que sale por 1ª vez a tablero
        {
            sacarFichaDeCasa();
        }

        // Same unlock as the local path; the manager calls made after this method returns decide
        // the next action.
        transicionFicha = false;
        gameManager.fichaEnMovimiento = false;
        gameManager.bloqueado = false;
        scriptCasillaDestino.resetColorHoverCasilla();
    }



    /// <summary>
    /// Sends the move unless one is queued for execution. In that case the queued move is consumed
    /// instead: its flags and lastMove are cleared and nothing is sent.
    /// </summary>
    public void prepareSendMovement(string typeMovement)
    {
        if (!gameManager.hayMovimientoPorEjecutar)
        {
            Debug.Log(typeMovement + " - prepareSendMovement: ---------------->  " + gameManager.hayMovimientoPorEjecutar);
            gameManager.dado_tirada = gameManager.scriptDado1.selected ? 1 : 2;

            switch (typeMovement)
            {
                case "NORMAL":

                    // Only NORMAL sends. When both dice are marked tirado the move goes as
                    // EachDifferent, otherwise as BothSame.
                    if (gameManager.scriptDado1.tirado && gameManager.scriptDado2.tirado)
                    {
                        gameManager.sendDiceMovement((int)enums.moveTypes.EachDifferent);
                    }
                    else
                    {
                        gameManager.sendDiceMovement((int)enums.moveTypes.BothSame);
                    }
                    break;
            }
        }
        else
        {
            gameManager.hayMovimientoPorEjecutar = false;
            gameManager.deboEjecutarUltimoMovimiento = false;
            gameManager.lastMove = null;
        }
    }

    /// <summary>
    /// Sends a captured piece back to its colour's home row and leaves its old square marked
    /// occupied by the capturer.
    /// </summary>
    public void matarFicha(ParchisScriptFicha fichaEnCasilla)
    {
        Debug.Log("MATAR FICHA FUNCTION");
        int hayNumFicha; //ficha rival decidida su color en tipo casa
        // Read before currentCasilla is reset, because it names the square where the capture
        // happened.
        int destinoMatarFicha = fichaEnCasilla.currentCasilla; //guardamos el destino al que llegamos con la ficha
        Debug.Log("DESTINO MATAR FICHA " + destinoMatarFicha);

        RectTransform rt = (RectTransform)fichaEnCasilla.transform;


        if (fichaEnCasilla.colorFicha == 1)
        {
            Debug.Log("MATAR FICHA FUNCTION: ROJA A CASA");
            // Counted before reparenting, so it is the number already home and becomes the new
            // slot. With a 20-unit-wide piece and two already home, red goes to x = -70 + 40 + 10
            // = -20.
            hayNumFicha = GameObject.Find("InicioRojo").GetComponentsInChildren<ParchisScriptFicha>().Length;
            fichaEnCasilla.transform.SetParent(GameObject.Find("InicioRojo").transform);
            fichaEnCasilla.posicionCasillaFicha = hayNumFicha;
            fichaEnCasilla.transform.localPosition = new Vector3(-70.0f + (hayNumFicha * rt.rect.width) + 10, 0.0f, 0.0f);
        }
        else
        {
            Debug.Log("MATAR FICHA FUNCTION: AMARILLA A CASA");

            hayNumFicha = GameObject.Find("InicioAmarillo").GetComponentsInChildren<ParchisScriptFicha>().Length;
            fichaEnCasilla.transform.SetParent(GameObject.Find("InicioAmarillo").transform);
            // Yellow slots are offset by 4 and the row grows leftwards: with width 20 and two
            // home, x = 70 - 40 - 10 = 20.
            fichaEnCasilla.posicionCasillaFicha = hayNumFicha + 4;
            fichaEnCasilla.transform.localPosition = new Vector3(70.0f - (hayNumFicha * rt.rect.width) - 10, 0.0f, 0.0f);

        }


        fichaEnCasilla.currentCasilla = 0;

        GameObject casillaDestinoMatarFicha = GameObject.Find("Casilla" + destinoMatarFicha.ToString());
        ParchisScriptCasilla ScriptCasillaDestinoMatarFicha = casillaDestinoMatarFicha.GetComponent<ParchisScriptCasilla>();
        // The capturer now stands on that square, so it stays occupied.
        ScriptCasillaDestinoMatarFicha.hayFicha = true;

    }

    /// <summary>
    /// Settles a piece arriving on its exit square, 5 for red and 39 otherwise. It updates the
    /// square flags, captures if a rival stands in a barrier there, records and sends the move, and
    /// refreshes dice and moves unless a queued move is being executed.
    /// </summary>
    public void sacarFichaDeCasa()
    {
        Debug.Log("SACAR FICHA DE CASA-> MOVIMIENTO PENDIENTE POR EJECUTAR: " + gameManager.hayMovimientoPorEjecutar);

        bool heMovidoDadosCon5 = false;

        int casillaSalida = 0;
        casillaSalida = colorFicha == 1 ? 5 : 39;

        GameObject casillaDestino = GameObject.Find("Casilla" + casillaSalida.ToString());
        ParchisScriptCasilla scriptCasillaDestino = casillaDestino.GetComponent<ParchisScriptCasilla>();

        // A dice total of exactly 5, such as 2 and 3, is treated as spending both dice, so both
        // are marked tirado and deselected.
        if (gameManager.scriptDado1.valor + gameManager.scriptDado2.valor == 5)
        {
            gameManager.scriptDado1.tirado = true;
            gameManager.scriptDado1.selectDado(false);
            gameManager.scriptDado2.tirado = true;
            gameManager.scriptDado2.selectDado(false);
        }


        refreshDados = true;
        if (scriptCasillaDestino.hayBarreraDistintoColor || scriptCasillaDestino.hayBarrera)
        {
            Debug.Log("HAY BARRER DISTINTO COLOR EN LA CASILLA DE SALIDA " + scriptCasillaDestino.name);
            // This piece is already a child of the square, but SetParent appended it last, so the
            // first two pieces found are the earlier occupants.
            ParchisScriptFicha fichaRival = (ParchisScriptFicha)casillaDestino.GetComponentsInChildren<ParchisScriptFicha>().GetValue(0);
            ParchisScriptFicha fichaRival2 = (ParchisScriptFicha)casillaDestino.GetComponentsInChildren<ParchisScriptFicha>().GetValue(1);

            // At least one rival means a capture. refreshDados is cleared because this branch
            // refreshes the dice itself.
            if (fichaRival.colorFicha != colorFicha || fichaRival2.colorFicha != colorFicha)
            {
                refreshDados = false;
                ParchisScriptFicha scriptFichaMatar;

                // With two rivals the first one is captured; with one rival, that one is.
                if (fichaRival.colorFicha != colorFicha && fichaRival2.colorFicha != colorFicha)
                {
                    Debug.Log("BARRERA DE COLOR CONTRARIO");
                    scriptFichaMatar = fichaRival;
                }
                else
                {
                    scriptFichaMatar = fichaRival.colorFicha != colorFicha ? fichaRival : fichaRival2;
                }

                // The mover takes the captured piece's slot, which matches the spot
                // movimientoFicha glided to.
                posicionCasillaDestinoFicha = scriptFichaMatar.posicionCasillaFicha;
                scriptCasillaDestino.hayFicha = true;
                // Two rivals leave one of them beside the piece arriving, a barrier of mixed colours.
                scriptCasillaDestino.hayBarreraDistintoColor = fichaRival.colorFicha != colorFicha && fichaRival2.colorFicha != colorFicha;
                scriptCasillaDestino.hayBarrera = !scriptCasillaDestino.hayBarreraDistintoColor;
                // Capture bonus of 20, the same as a capture on the track.
                gameManager.deathMovement = true;
                gameManager.isMyDeathMovement = false;
                gameManager.extraMoveValue = 20;
                gameManager.refreshDices = true;
                matarFicha(scriptFichaMatar);
                currentCasilla = casillaSalida;

                if (!gameManager.hayMovimientoPorEjecutar)
                {
                    gameManager.refreshEstadoDados();
                }

                // Recorded as a move from cell 0; the slot update comes after the send so
                // initialPositionInCell still gets the home slot.
                gameManager.initialCellIndex = 0;
                gameManager.finalCellIndex = casillaSalida;
                gameManager.initialPositionInCell = posicionCasillaFicha;
                gameManager.finalPositionInCell = posicionCasillaDestinoFicha;
                prepareSendMovement("NORMAL");
                posicionCasillaFicha = posicionCasillaDestinoFicha;
            }
        }
        else if (!scriptCasillaDestino.hayBarrera)
        {
            // One occupant means a barrier forms, mixed if it is a rival, and the newcomer takes
            // the other slot.
            if (scriptCasillaDestino.hayFicha)
            {
                Debug.Log("----------------------------------------------- Ahora hay barrera en la " + scriptCasillaDestino.name);
                ParchisScriptFicha fichaRival = casillaDestino.GetComponentInChildren<ParchisScriptFicha>();
                scriptCasillaDestino.hayBarreraDistintoColor = fichaRival.colorFicha != colorFicha ? true : false;
                scriptCasillaDestino.hayBarrera = !scriptCasillaDestino.hayBarreraDistintoColor;
                posicionCasillaDestinoFicha = fichaRival.posicionCasillaFicha == 0 ? 1 : 0;
            }
            else
            {
                // Empty exit square: the piece takes slot 0.
                Debug.Log("----------------------------------------------- Ahora hay ficha en la " + scriptCasillaDestino.name);
                scriptCasillaDestino.hayFicha = true;
                posicionCasillaDestinoFicha = 0;
            }

            if (gameManager.heMovidoYo)
            {
                // Only a move made here is recorded; the bonus state is cleared because this exit
                // earns nothing.
                gameManager.initialCellIndex = 0;
                gameManager.finalCellIndex = casillaSalida;
                gameManager.initialPositionInCell = posicionCasillaFicha;
                gameManager.finalPositionInCell = posicionCasillaDestinoFicha;
                gameManager.dado_tirada = gameManager.scriptDado1.selected ? 1 : 2;

                gameManager.hayBarrera = scriptCasillaDestino.hayBarrera;
                gameManager.hayBarreraDistintoColor = scriptCasillaDestino.hayBarreraDistintoColor;
                gameManager.deathMovement = false;
                gameManager.isMyDeathMovement = false;
                gameManager.extraMoveValue = 0;
                gameManager.isEspecialMove = false;
                gameManager.reordenarFichasInicio();
                heMovidoDadosCon5 = true;
            }

        }

        // Skipped after a capture, which already refreshed the dice.
        if (refreshDados)
        {
            if (!gameManager.hayMovimientoPorEjecutar)
            {
                gameManager.refreshEstadoDados();
            }

        }

        if (heMovidoDadosCon5)
        {
            // Sent only after the manager state is complete, so the send reads the final cell,
            // slot and barrier values.
            prepareSendMovement("NORMAL");
        }

        // The home row is laid out again in every case, then refreshDados is reset for the next
        // call.
        gameManager.reordenarFichasInicio();
        refreshDados = true;
        currentCasilla = scriptCasillaDestino.numeroCasilla;
        posicionCasillaFicha = posicionCasillaDestinoFicha;

        // With a queued move the next move comes from the queue, so possible moves are not
        // recalculated.
        if (!gameManager.hayMovimientoPorEjecutar)
        {
            gameManager.calculaMovimientos();
        }
    }



    /// <summary>
    /// Updates the square being left, checked in order: same-colour barrier, mixed barrier, then
    /// single piece.
    /// </summary>
    private void actualizarCasillaOrigen(int origen)
    {
        GameObject gameObjectCasillaOrigen = GameObject.Find("Casilla" + origen.ToString());
        ParchisScriptCasilla scriptCasillaOrigen = gameObjectCasillaOrigen.GetComponent<ParchisScriptCasilla>();

        // Breaking a same-colour barrier leaves one piece, which is recentred, and hayFicha stays
        // true.
        if (scriptCasillaOrigen.hayBarrera)
        { //Salimos de barrera de igual color, el objetivo es CASO 4
            Debug.Log("********************************************** SE ROMPE LA BARRERA EN " + scriptCasillaOrigen.name);
            scriptCasillaOrigen.hayBarrera = false;
            scriptCasillaOrigen.hayBarreraDistintoColor = false;
            gameObjectCasillaOrigen.GetComponentInChildren<ParchisScriptFicha>().transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        else if (scriptCasillaOrigen.hayBarreraDistintoColor)
        { //Salimos de barrera de distinto color, el objetivo es CASO 1
            // Leaving a mixed barrier also leaves one piece, so only the barrier flags are
            // cleared.
            scriptCasillaOrigen.hayBarreraDistintoColor = false;
            scriptCasillaOrigen.hayBarrera = false;
        }
        else if (scriptCasillaOrigen.hayFicha)
        { //saliendo de casilla con ficha en interior, el objetivo es CASO 5
            Debug.Log("********************************************** YA NO HAY FICHA " + name + " EN " + scriptCasillaOrigen.name);
            // The last piece left, so the square is now empty.
            scriptCasillaOrigen.hayFicha = false;
        }
    }



    /// <summary>
    /// Lays out this colour's home row in child order, one piece width apart: red from x = -60
    /// rightwards, yellow from x = 60 leftwards. With width 20, red sits at -60, -40, -20.
    /// </summary>
    public void reordenarFichasInicio()
    {
        GameObject casillaInicio;

        int num = 0;
        if (colorFicha == 1)
        {
            casillaInicio = GameObject.Find("InicioRojo");
            ParchisScriptFicha[] fichasEnCasa = casillaInicio.GetComponentsInChildren<ParchisScriptFicha>();
            foreach (ParchisScriptFicha fichaEnCasa in fichasEnCasa)
            {
                RectTransform rt = (RectTransform)fichaEnCasa.transform;
                fichaEnCasa.transform.localPosition = new Vector3(-70.0f + rt.rect.width * num + 10, 0.0f, 0.0f);
                num++;
            }
        }
        else
        {
            casillaInicio = GameObject.Find("InicioAmarillo");
            ParchisScriptFicha[] fichasEnCasa = casillaInicio.GetComponentsInChildren<ParchisScriptFicha>();
            foreach (ParchisScriptFicha fichaEnCasa in fichasEnCasa)
            {
                RectTransform rt = (RectTransform)fichaEnCasa.transform;
                fichaEnCasa.transform.localPosition = new Vector3(70.0f - rt.rect.width * num - 10, 0.0f, 0.0f);
                num++;
            }
        }

    }

    /// <summary>
    /// Two-click flow: clicking a valid unselected piece selects it and highlights its target, and
    /// clicking the selected piece starts the move. Nothing happens unless it is my turn, the piece
    /// is not animating and the board is not locked.
    /// </summary>
    public void clickFicha()
    {
        if (gameManager.isDebug)
        {
            Debug.Log("CLICK FICHA PARCHIS SCRIPT FICHA ");
            Debug.Log("gameManager es mi turno " + gameManager.isMyTurn);
            Debug.Log("gameManager.bloqueado " + gameManager.bloqueado);
            Debug.Log("transicionFicha " + transicionFicha);
        }

        if (gameManager.isMyTurn && !transicionFicha && !gameManager.bloqueado)
        {

            gameManager.scriptInfoPartida.stopAnimaciones();
            if (fichaValidaSeleccionada)
            {//-----------------------------------------------------------------------
                // The board is locked before the move starts; the finishing methods unlock it.
                gameManager.bloqueado = true;
                // The destination is recomputed at click time from the current bonus and die
                // selection.
                StartCoroutine(movimientoFicha(currentCasilla, getNumCasillaDestino()));
            }
            else
            {  //-----------------------------------------------------------------------           


                if (fichaValida)
                {

                    gameManager.resetColorHoverCasillas();
                    Debug.Log("No esta seleccionada");

                    //Deseleccionar todas las fichas
                    gameManager.resetFichasValidasSeleccionadas();

                    // Position of this piece in the manager's chipsToMove array, or -1 if it is
                    // not listed.
                    gameManager.indexSelectedChipToMove = Array.IndexOf(gameManager.chipsToMove, this);
                    fichaValidaSeleccionada = true; //Para saber que se han cogido para moverlas

                    gameManager.isThereSelectedChip = true;
                    seleccionarFicha(true);

                }
            }
        }
        else{
            Debug.Log("No es tu turno");
        }
    }

    /// <summary>
    /// Computes the target square from the current square plus either the bonus in extraMoveValue
    /// or the selected die, then applies the two remaps that movimientoFicha undoes when counting
    /// hops.
    /// </summary>
    public int getNumCasillaDestino()
    {
        int destino = currentCasilla;
        Debug.Log("----------------------------------------------getNumCasillaDestino");

        if (currentCasilla == 0) //ficha en casa, siempre va a salir de casa
        {
            Debug.Log("OJO!!! es una ficha que sale de casa!");
            destino = casillaInicial;
        }
        else
        {//no estan en casa
            if (gameManager == null)
            {
                gameManager = GameObject.Find("GameManager").GetComponent<ParchisGameManager>();
            }

            // A nonzero bonus replaces the dice entirely.
            if (gameManager.extraMoveValue != 0)
            {
                destino += gameManager.extraMoveValue;
                Debug.Log("MOVEMOS ESPECIAL " + gameManager.extraMoveValue);
            }
            else if (gameManager.scriptDado1.selected)
            {
                // Die 1 if it is selected, otherwise die 2, without checking die 2's own
                // selection.
                destino = destino + gameManager.scriptDado1.valor;
            }
            else
            {
                destino = destino + gameManager.scriptDado2.valor;
            }
        }


        // Non-red pieces on squares above 39 and at most 68 wrap: from 66 with a 5, 71 becomes 3.
        if (destino > 68 && currentCasilla <= 68 && currentCasilla > 39 && colorFicha != 1)
        {
            destino = destino - 68;
        }

        if ((currentCasilla != 0) && (destino > 34) && (currentCasilla <= 34) && (colorFicha == 2))
        {
            // Yellow pieces at or below 34 that would pass it enter the 77 lane: from 30 with a 6,
            // 36 becomes 36 - 34 + 77 - 1 = 78, so square 35 corresponds to 77.
            destino = destino - 34 + 77 - 1;
        }

        return destino;

    }
}
