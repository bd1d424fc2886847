/*
 * Drives the name-entry screen. It switches between the login form and an info panel as the base
 * class reports connection events, and on submit it checks the name and passes it to
 * sfm.firstLogin. On Android, _Start also attaches the JNI thread and creates a Java bridge class.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;

public class nameFormSceneManager : SceneManager 
{
	public GameObject PantallaInfo;
	public Text textInfo;
	public GameObject PantallaFormularioLogin;
	public Text inputText;
	public GameObject textErrorVacio;
	public GameObject textErrorLargo;
	public GameObject buttonEnter;
	public GameObject buttonTextEnter;
	public GameObject buttonCargando;

	private  AndroidJavaClass androidClass;
	private int myInt = -10;

	private string IDRGCM = "NOID";

	bool IDSaved = false;		
	
	// FUNCIONES DE MANEJO DE LA SALA
	protected override void _Start()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			this.myInt = -899;
			AndroidJNI.AttachCurrentThread();
			this.androidClass = new AndroidJavaClass("com.teldeno.suite.BridgeUnityAndroid");
		}
		else
		{
			this.myInt = -9000;
		
		}
		// If the connection was already made before this scene started, the form is shown now
		// instead of waiting for an event.
		if(this.sfm.smartFox.IsConnected)
		{
			this.connectedToSmartfox ();
		}
	}

	protected override void _Update()
	{
		// Either pressing or holding Escape triggers the exit, and the process is killed straight
		// after Quit.
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Escape))
		{
			Application.Quit ();
			System.Diagnostics.Process.GetCurrentProcess().Kill();
		}

	}

	// CONTROL CONEXION
	protected override void hideErrorMessages()
	{
		Debug.Log ("hideErrors");
		this.textInfo.text = "Conectando con el servidor...";
		this.PantallaInfo.SetActive(false);
		this.PantallaFormularioLogin.SetActive(true);
	}
	
	protected override void connectedToSmartfox()
	{
		this.PantallaFormularioLogin.SetActive (true);
		this.textInfo.text = "Conectado";
		this.PantallaInfo.SetActive(false);		
	}
	
	protected override void connectionLost()
	{
		this.PantallaFormularioLogin.SetActive (false);
		this.textInfo.text = "Conectando...";
		this.PantallaInfo.SetActive(true);
	}
	
	protected override void userConnexion(SFSObject datosConexion)
	{}
	
	protected override void maxReconnectTimes()
	{
		this.PantallaFormularioLogin.SetActive (false);
		this.textInfo.text = "Lo sentimos no podemos reconectar con el servidor. Entra mas tarde";
		this.PantallaInfo.SetActive(true);
	}

	protected void gameRoomJoin()
	{
		Application.LoadLevel("LobbyNewScene");
	}

	protected void gameRoomExit(string userName)
	{
		Debug.Log ("gameRoomExit");
	}

	public void onClickEnterButton()
	{
		this.textErrorVacio.SetActive (false);
		this.textErrorLargo.SetActive (false);

		// The trimmed name must be 1 to 9 characters long. For example, "  Ana " becomes "Ana" (3)
		// and is sent, ten letters show the too-long error, and blank input shows the empty error.
		if(this.inputText.text.Trim().Length > 0)
		{
			if(this.inputText.text.Trim().Length <= 9)
			{
				// The button is locked and shows its loading child before the login call, so
				// repeated clicks cannot send the name twice; no code in this class unlocks it
				// again.
				buttonTextEnter.SetActive(false);
				buttonCargando.SetActive(true);
				buttonEnter.GetComponent<Button>().interactable = false;

				this.sfm.firstLogin(this.inputText.text.Trim());
			}
			else
			{
				this.textErrorLargo.SetActive(true);
			}
		}
		else
		{
			this.textErrorVacio.SetActive (true);

		}
	}
}
