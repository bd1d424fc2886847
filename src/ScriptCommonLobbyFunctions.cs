/*
 * Builds lobby game lists into a given parent. createGamesList uses the arrays and the type tag to
 * choose between rival-search boxes, a single "sin-partidas" placeholder, or one row per game.
 * createGame picks the ended or the normal row prefab from the parent's name. The static instance
 * property finds the component in the scene on first use and caches it.
 */
using UnityEngine;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities.Data;


public class ScriptCommonLobbyFunctions : MonoBehaviour {

	private static ScriptCommonLobbyFunctions _commonLobbyFunctions;

	public Transform PartidaLobby;
	public Transform PartidaLobbyEnded;
	public Transform BoxLobbySinPartidas;
	public Transform BoxLobbySearchingRival;
	
	public GameObject background;	// panel padre con el listado de partidas
	public GameObject gamesList;

	public GameObject myTurnGamesTitle	;
	public GameObject myTurnGamesList	;
	public GameObject hisTurnGamesTitle	;
	public GameObject hisTurnGamesList	;
	public GameObject conectedUsersGamesTitle	;
	public GameObject conectedUsersGamesList	;
	public GameObject endedGamesTitle	;
	public GameObject endedGamesList	;
	public GameObject publiTitle	;
	public GameObject publiList	;
	

	public GameObject t;

	public string idActualUser;
	public string gameType = string.Empty;
	private ScriptPartidaLobbyNew scriptPartidaLobby;



	/// <summary>
	/// FindObjectOfType runs only while the cache is null, so the property returns null when no
	/// such component exists and tries again on the next access.
	/// </summary>
	public static ScriptCommonLobbyFunctions instance
	{	
		
		get {
			if(_commonLobbyFunctions == null){
				_commonLobbyFunctions = GameObject.FindObjectOfType<ScriptCommonLobbyFunctions>();
			}
			return _commonLobbyFunctions;
		}
		
	}

	

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// The first array must not be null. A null second array with typePartida "waitingRivalUsers"
	/// makes search boxes from the first array, even when it is empty. Otherwise, two empty arrays
	/// give one placeholder box, and anything else gives rows for the first array followed by the
	/// second.
	/// </summary>
	public void createGamesList(GameObject trfm, ISFSArray arrayListadoCon, ISFSArray arrayListadoNotCon, string typePartida){

		t = trfm;
		int nCon = arrayListadoCon.Size();
		
		int nNotCon = 0;
		if(arrayListadoNotCon != null)
			nNotCon = arrayListadoNotCon.Size();


		if (arrayListadoNotCon == null && typePartida == "waitingRivalUsers")
        {
            for (int i = 0; i < nCon; i++)
            {
                createSearchingRival((SFSObject)arrayListadoCon.GetSFSObject(i));
            }
			


        } else if (nCon == 0 && nNotCon == 0){
            GameObject boxlobby = Instantiate(BoxLobbySinPartidas.gameObject);
			boxlobby.transform.SetParent(t.transform, false);
			boxlobby.transform.localScale = new Vector3(1f, 1f, 1f);
			boxlobby.name = "sin-partidas";

		} else {
						for (int i = 0; i < nCon; i++) { 
								createGame ((SFSObject)arrayListadoCon.GetSFSObject (i), typePartida); 
						}
						for (int i = 0; i < nNotCon; i++) { 
								createGame ((SFSObject)arrayListadoNotCon.GetSFSObject (i), typePartida); 
						}
		}
	}


	/// <summary>
	/// Search boxes always go under conectedUsersGamesList, whatever parent createGamesList
	/// received.
	/// </summary>
	public void createSearchingRival(SFSObject obj){
        GameObject partidaLobby = Instantiate(BoxLobbySearchingRival.gameObject);
        partidaLobby.transform.SetParent(conectedUsersGamesList.transform, false);

		partidaLobby.GetComponent<ScriptWaitingRival>().initRetarJugador(obj.GetUtfString("nameUser"), obj.GetUtfString("gameType"), obj.GetUtfString("idUser"));
	}

	/// <summary>
	/// A parent named EndedGamesList gets the ended-row prefab. The name counts rows already under
	/// t, so it is p-2 when two exist. SetParent with false keeps the prefab's local layout.
	/// </summary>
	public void createGame (SFSObject obj, string typePartida) { 

		Debug.Log("New game    <------------------------------------ "+t.name);


		GameObject partidaLobby;
		if(t.name != "EndedGamesList"){
			partidaLobby = Instantiate(PartidaLobby.gameObject);
		}else{
			partidaLobby = Instantiate(PartidaLobbyEnded.gameObject);
		}
		scriptPartidaLobby = partidaLobby.GetComponent<ScriptPartidaLobbyNew>();

		int numGames = t.GetComponentsInChildren<ScriptPartidaLobbyNew>().Length; 
		partidaLobby.transform.SetParent(t.transform, false); 
		partidaLobby.name = "p-" + numGames;

		scriptPartidaLobby.initInfoPartida(obj, idActualUser, typePartida);
	}

}
