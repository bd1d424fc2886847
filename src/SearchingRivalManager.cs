/*
 * Runs the waiting screen shown while the server looks for an opponent. _Start uses gameType to
 * pick one game's three panels (container, searching view, error view), shows the searching view
 * with the user's name and sends the game request. A 10-second countdown coroutine and a 10-second
 * timer then run side by side. If a rival response arrives first, hayRival becomes true and the
 * label reads VS, which freezes the count and keeps comprobarRival from showing the error. A
 * per-game room-join handler then waits two seconds and loads the scene named by sceneToLoad.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Requests;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Util;
using Sfs2X.Entities.Data;

public class SearchingRivalManager : SceneManager {
	/// <summary>
	/// Set only by newUserGameResponse; comprobarRival reads it when the 10-second timer fires.
	/// </summary>
	private bool hayRival = false;

	/// <summary>
	/// Chosen in _Start from the public per-game panels; every later method works through these
	/// three.
	/// </summary>
	private GameObject panelGameSearchingRival;
	private GameObject panelSearching;
	private GameObject panelErrorRival;

	public GameObject panelAhorcado;
	public GameObject panelSearchingAhorcado;
	public GameObject panelErrorRivalAhorcado;

	public GameObject panelC4;      
	public GameObject panelSearchingC4;
	public GameObject panelErrorRivalC4;

	public GameObject panelPPT;     
	public GameObject panelSearchingPPT;
	public GameObject panelErrorRivalPPT;

	public GameObject panelDomino;  
	public GameObject panelSearchingDomino;
	public GameObject panelErrorRivalDomino;

	public GameObject panelBillar;  
	public GameObject panelSearchingBillar;
	public GameObject panelErrorRivalBillar;

	public GameObject panelParchis; 
	public GameObject panelSearchingParchis;
	public GameObject panelErrorRivalParchis;

	public GameObject panelAjedrez; 
	public GameObject panelSearchingAjedrez;
	public GameObject panelErrorRivalAjedrez;

	private Text textoTimer;

	protected override void _Start ()
	{
		Debug.Log ("******************************************************************************");
		Debug.Log ("******************************************************************************");
		Debug.Log ("**********************   _Start SearchingRivalManager  ***********************");
		Debug.Log ("******************************************************************************");
		Debug.Log ("******************************************************************************");
		Debug.Log ("--this.sfm "+this.sfm);
		Debug.Log ("--this.sfm.sfsGame "+this.sfm.sfsGame);

		panelAhorcado.SetActive (false);     
		panelC4.SetActive (false);           
		panelPPT.SetActive (false);          
		panelDomino.SetActive (false);       
		panelBillar.SetActive (false);      
		panelParchis.SetActive (false);     
		panelAjedrez.SetActive (false);      
		
		// gameType must be one of "0" to "6"; any other value leaves the three panel fields
		// unassigned, and the SetActive calls below would then throw.
		switch(this.sfsGame.gameType)
		{
		case "0":

			this.panelGameSearchingRival = panelAhorcado;
			this.panelSearching = panelSearchingAhorcado;
			this.panelErrorRival = panelErrorRivalAhorcado;
		
			break;
			
		case "1":

			this.panelGameSearchingRival = panelC4;
			this.panelSearching = panelSearchingC4;
			this.panelErrorRival = panelErrorRivalC4;

			break;
			
		case "2":

			this.panelGameSearchingRival = panelPPT;
			this.panelSearching = panelSearchingPPT;
			this.panelErrorRival = panelErrorRivalPPT;

			break;
			
		case "3":

			this.panelGameSearchingRival = panelDomino;
			this.panelSearching = panelSearchingDomino;
			this.panelErrorRival = panelErrorRivalDomino;

			break;
			
		case "4":

			this.panelGameSearchingRival = panelBillar;
			this.panelSearching = panelSearchingBillar;
			this.panelErrorRival = panelErrorRivalBillar;

			break;
			
		case "5":

			this.panelGameSearchingRival = panelParchis;
			this.panelSearching = panelSearchingParchis;
			this.panelErrorRival = panelErrorRivalParchis;

			break;
			
		case "6":

			this.panelGameSearchingRival = panelAjedrez;
			this.panelSearching = panelSearchingAjedrez;
			this.panelErrorRival = panelErrorRivalAjedrez;
			
			break;
		}

		this.panelGameSearchingRival.SetActive(true);
		this.panelSearching.SetActive(true);
		this.panelErrorRival.SetActive(false);

		// Countdown and NameUser must be direct children of the chosen searching panel, since Find
		// with a plain name looks one level down and the results are used unchecked.
		this.textoTimer = this.panelSearching.transform.Find ("Countdown").GetComponent<Text>();
		Text textoNameUser = this.panelSearching.transform.Find ("NameUser").GetComponent<Text>();
		textoNameUser.text = this.sfsGame.nameActualUser;

		// The request is sent only after textoTimer is assigned, because the countdown it starts
		// reads that label at once.
		newUserGameRequest();                     

		Cursor.SetCursor (null, Vector2.zero, CursorMode.ForceSoftware);
	}


	protected override void hideErrorMessages ()
	{}

	protected override void _Update ()
	{}

	protected override void connectedToSmartfox ()
	{}

	protected override void connectionLost ()
	{}

	protected override void userConnexion (SFSObject datosConexion)
	{}

	protected override void maxReconnectTimes ()
	{}

	protected void gamesUserListResponse (SFSObject listado)
	{
	}

	protected void gameRoomJoin()
	{
		Application.LoadLevel ("PantallaInicialScene");
	}

	protected void ahorcadoGameRoomJoin()
	{
		// Each game's join handler waits two seconds before switching scenes, so the VS screen and
		// the rival name stay on view.
		this.setTimer (2f, "loadGameScene");
	}

	protected void conecta4GameRoomJoin()
	{
		this.setTimer (2f, "loadGameScene");
	}
	
	protected void pptGameRoomJoin()
	{
		this.setTimer (2f, "loadGameScene");
	}
	
	protected void parchisGameRoomJoin()
	{
		this.setTimer (2f, "loadGameScene");
	}
	
	protected void dominoGameRoomJoin()
	{
		this.setTimer (2f, "loadGameScene");
	}
	
	protected void ajedrezGameRoomJoin()
	{
		this.setTimer (2f, "loadGameScene");
	}

	protected void gameRoomExit(string userName)
	{
		Debug.Log ("gameRoomExit");
	}

	protected void ahorcadoGameRoomExit(string userName)
	{
		Debug.Log ("ahorcadoGameRoomExit");
	}
	
	protected void conecta4GameRoomExit()
	{
		Debug.Log ("conecta4GameRoomExit");
	}
	
	protected void pptGameRoomExit(string userName)
	{
		Debug.Log ("pptGameRoomExit");
	}
	
	protected void parchisGameRoomExit(string userName)
	{
		Debug.Log ("parchisGameRoomExit");
	}
	
	protected void dominoGameRoomExit(string userName)
	{
		Debug.Log ("dominoGameRoomExit");
	}
	
	protected void ajedrezGameRoomExit(string userName)
	{
		Debug.Log ("ajedrezGameRoomExit");
	}

	protected void newUserGameRequest()
	{
		newUserGameRequestCommon ();
		
		// ------- CUENTA ATRÁS --------
		StartCoroutine (countdown (10));
		// Both use 10 seconds, so the rival check fires just as the visible count reaches 0.
		this.setTimer (10, "comprobarRival");
	}
	
	protected void newUserGameResponse (SFSObject resp)
	{ 
		Debug.Log ("**********newUserGameResponse");
		
		hayRival = true; 
		// Writing VS here stops countdown from overwriting the label, because it only writes while
		// the text differs from VS.
		textoTimer.text = "VS"; 

		// The response must carry a UTF string under nameRival; it is shown under the NameRival
		// child before the shared handling runs.
		string nameRival = resp.GetUtfString("nameRival");
		
		Text textoNameRival = this.panelSearching.transform.Find ("NameRival").transform.GetComponent<Text>();
		textoNameRival.text = nameRival;
		
		newUserGameResponseCommon (resp);
	}
	
	protected void newUserGameInfoResponse (SFSObject resp)
	{
		// An info response is handled exactly like a direct match response.
		newUserGameResponse (resp);
	}

	private void loadGameScene()
	{
		Application.LoadLevel (this.sceneToLoad);
	}
	
	public void clickVolver()
	{
		Debug.Log ("clickVolver");
		Application.LoadLevel ("GameLobbyScene");
	}

	private void comprobarRival()
	{
		if(hayRival == false)
		{
			// The error panel appears over the searching view, which stays active. Only the
			// "realTime" mode gets the online wording; any other mode, such as the default
			// "deferred", is told it will be notified later.
			panelErrorRival.SetActive(true);
			if(this.sfsGame.gameMode == "realTime")
			{
				panelErrorRival.GetComponentInChildren<Text>().text = "No hemos encontrado rival online";
			}
			else
			{
				panelErrorRival.GetComponentInChildren<Text>().text = "No hemos encontrado rival, te avisaremos cuando lo encontremos";
			}
		}
	}

	public IEnumerator countdown(int timeLeft)
	{
		Debug.Log ("++++++++++++++++++++++++++++++++++++++++++++++++ CUENTA ATRAS ++++++++++++++++++++++++++++++++++++");

		// Example with 10: the label shows 10, then 9 down to 0 once per second, and the loop ends
		// after ten waits. Once VS is set the numbers stop showing, but the loop still runs out.
		if(textoTimer.text != "VS")
		{
			textoTimer.text = timeLeft.ToString();
		}
		
		while(timeLeft > 0)
		{
			// WaitForSeconds counts scaled time, so timeScale is forced to 1 around each wait; at
			// 0 the wait would never finish.
			Time.timeScale = 1;
			yield return new WaitForSeconds(1);
			Time.timeScale = 1;
			timeLeft--;
			
			Debug.Log ("timeLeft "+timeLeft);
			
			if(textoTimer.text != "VS")
			{
				textoTimer.text = timeLeft.ToString();
			}
		}
	}

	private void inGame()
	{
	}

	private void moveResponse()
	{}
 
} 
