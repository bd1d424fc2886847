using UnityEngine;
using UnityEngine.UI;

public class AhorcadoScriptLetraTeclado : MonoBehaviour
{
    public string valorLetra;    //Letra en el teclado

    public bool errorLetra;     //Comprueba si en algun momento la letra del teclado ha habido un error, por si acaso el servidor no lo manda en la ronda, poder mandar el error al final, 
                                //y si al mandar la ronda esta a false, el error al final se pone a true
    public bool usadaLetra;     //Comprueba si la letra ya se ha usado y por tanto el jugador, tiene que usar otra.

    private AhorcadoGameManager gameManager;        //Gestiona el juego. Nos interesa para poder enviar el movimiento (la letra pulsada)
    // Start is called before the first frame update
    void Start()
    {
        // Needs an object named exactly "GameManager" with this component in the scene at start,
        // or every click fails.
        gameManager = GameObject.Find("GameManager").GetComponent<AhorcadoGameManager>();
    }

    // Update is called once per frame
    void Update()    {   }

    //Clickando en la letra correspondiente, se permitira enviar el movimiento o por el contrario, si no es el turno del jugador, 
    //o la letra ha dado error o la letra ya se ha usado, saltara el mensaje correspondiente de error
    public void clickLetraTeclado()
    {
        Debug.Log("LETRA " + valorLetra);
        // A letter is accepted only when the turn id matches this user's id and the manager is not
        // locked; either check failing shows the rival's-turn panel.
        if ((gameManager.idTurno == gameManager._userID) && (gameManager.bloqueado == false))
        {
            // A letter that gave an error is treated like a used one, so both show the same
            // already-used message and send nothing.
            if(usadaLetra || errorLetra)
            {
                gameManager.panelLetraUsada.SetActive(true);
                gameManager.panelLetraUsada.GetComponentInChildren<Text>().text = "¡LA LETRA " + valorLetra.ToUpper() + "\nYA HA SIDO USADA!";
                Debug.Log("bloqueado=" + gameManager.bloqueado + "-----errorletra=" + errorLetra + "-----usadaletra=" + usadaLetra);
            }else{
                // Only this branch sends a move to the server.
                gameManager.enviarMovimiento(valorLetra);
            }
        }else{
            gameManager.panelNoEsTuTurno.SetActive(true);
            gameManager.panelNoEsTuTurno.GetComponentInChildren<Text>().text = "¡ES TURNO DE\n" + gameManager.sfsGame.nameRivalUser.ToUpper() + "!";
            Debug.Log("bloqueado=" + gameManager.bloqueado + "-----errorletra=" + errorLetra + "-----usadaletra=" + usadaLetra);
        }
    }
}
