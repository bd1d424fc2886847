/*
 * Holds the scene objects for one hangman match: a marker and six figure pieces for each player,
 * two name backgrounds, and an end-of-game panel with three result texts. Start and Update do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AhorcadoScriptInformacionPartida : MonoBehaviour
{
   //######################################## VARIABLES RELATIVAS A LOS AVATARES ########################################
    public GameObject marcadorUser;
    /// <summary>
    /// The six objects from base to legs make up the user's figure, and the rival set below mirrors
    /// them one for one.
    /// </summary>
    public GameObject baseUser;
    public GameObject headUser;
    public GameObject bodyUser;
    public GameObject armLeftUser;
    public GameObject armRightUser;
    public GameObject legsUser;

    public GameObject marcadorRival;
    public GameObject baseRival;
    public GameObject headRival;
    public GameObject bodyRival;
    public GameObject armLeftRival;
    public GameObject armRightRival;
    public GameObject legsRival;

    public GameObject bgNombreUser;
    public GameObject bgNombreRival;
    public GameObject panelFinJuego;
    public GameObject textoHasGanado;
    public GameObject textoHasPerdido;
    public GameObject textoRivalDesconectado;

    private GameObject anim;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
