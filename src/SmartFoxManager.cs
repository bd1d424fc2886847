using System.Collections;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

/// <summary>
/// Owns the server connection for the whole app: it connects, logs the player in, joins
/// _roomToJoin, reconnects, and routes every server notification to the scene object registered
/// in SceneActualGameObject by SendMessage. It survives scene loads.
/// </summary>
public class SmartFoxManager : MonoBehaviour
{
	static private SmartFoxManager _manager;

	/// <summary>
	/// Finds the manager, or creates it on first use, before any scene's _Start reads it.
	/// </summary>
	static public SmartFoxManager instance
	{
		get
		{
			if (_manager == null)
			{
				_manager = FindObjectOfType<SmartFoxManager>();
				if (_manager == null)
					_manager = new GameObject("SmartFoxManager").AddComponent<SmartFoxManager>();
				DontDestroyOnLoad(_manager.gameObject);
			}
			return _manager;
		}
	}

	public string serverHost = "localhost";
	public int serverPort = 9933;
	public string zoneName = "Suite";

	public SmartFox smartFox;
	public SmartFoxGame sfsGame = new SmartFoxGame();
	public GameObject SceneActualGameObject;

	/// <summary>
	/// The room joined after every (re)login; scenes point it at their own room.
	/// </summary>
	public string _roomToJoin = "game";

	public int numReconnectedTimes = 3;
	public int reconnectTimes;
	/// <summary>
	/// Seconds before each reconnect attempt.
	/// </summary>
	public float reconnectDelay = 3f;
	/// <summary>
	/// Set true to start one delayed connect attempt on the next Update.
	/// </summary>
	public bool executeConnectTimer;

	void Awake()
	{
		smartFox = new SmartFox();
		smartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
		smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
		smartFox.AddEventListener(SFSEvent.LOGIN, OnLogin);
		smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
		smartFox.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
		smartFox.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
		smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);

		Debug.Log("SmartFoxManager: connecting to " + serverHost + ":" + serverPort);
		smartFox.Connect(serverHost, serverPort);
	}

	void Update()
	{
		if (executeConnectTimer)
		{
			executeConnectTimer = false;
			StartCoroutine(connectTimer());
		}

		smartFox.ProcessEvents();
	}

	IEnumerator connectTimer()
	{
		yield return new WaitForSeconds(reconnectDelay);
		reconnectTimes++;
		Debug.Log("SmartFoxManager: reconnect attempt " + reconnectTimes + " of " + numReconnectedTimes);
		smartFox.Connect(serverHost, serverPort);
	}

	/// <summary>
	/// The first login of this run, with the name typed in the name form.
	/// </summary>
	public void firstLogin(string playerName)
	{
		Debug.Log("SmartFoxManager: first login " + playerName);
		smartFox.Send(new LoginRequest(playerName, "", zoneName));
	}

	/// <summary>
	/// Sends an extension request; null data goes as an empty object.
	/// </summary>
	public void sendSFSMessage(string cmd, ISFSObject data, Room room = null)
	{
		if (data == null)
			data = new SFSObject();
		smartFox.Send(new ExtensionRequest(cmd, data, room));
	}

	private void tellScene(string message)
	{
		if (SceneActualGameObject != null)
			SceneActualGameObject.SendMessage(message);
	}

	private void tellScene(string message, object value)
	{
		if (SceneActualGameObject != null)
			SceneActualGameObject.SendMessage(message, value);
	}

	/// <summary>
	/// Another attempt while the count is under the limit, else the scene is told to give up.
	/// </summary>
	private void nextAttempt()
	{
		if (reconnectTimes < numReconnectedTimes)
			executeConnectTimer = true;
		else
			tellScene("maxReconnectTimes");
	}

	private void OnConnection(BaseEvent evt)
	{
		if (!(bool)evt.Params["success"])
		{
			Debug.Log("SmartFoxManager: connection failed");
			nextAttempt();
			return;
		}

		Debug.Log("SmartFoxManager: connected");
		reconnectTimes = 0;

		// With no account yet in this run the player chooses a name first; with one, the same
		// account logs in again.
		if (sfsGame.nameActualUser == string.Empty)
		{
			if (Application.loadedLevelName == "nameFormScene")
				tellScene("connectedToSmartfox");
			else
				Application.LoadLevel("nameFormScene");
		}
		else
		{
			smartFox.Send(new LoginRequest(sfsGame.nameActualUser, sfsGame.password, zoneName));
		}
	}

	private void OnConnectionLost(BaseEvent evt)
	{
		Debug.Log("SmartFoxManager: connection lost " + evt.Params["reason"]);
		tellScene("connectionLost");
		nextAttempt();
	}

	private void OnLogin(BaseEvent evt)
	{
		User user = (User)evt.Params["user"];
		SFSObject data = (SFSObject)evt.Params["data"];

		sfsGame.idActualUser = data.GetUtfString("idUser");
		sfsGame.nameActualUser = user.Name;
		sfsGame.password = data.GetUtfString("password");
		Debug.Log("SmartFoxManager: logged in " + sfsGame.nameActualUser + " id " + sfsGame.idActualUser);

		if (data.GetBool("updateRequired"))
		{
			sfsGame.googlePlayURL = data.GetUtfString("googlePlayURL");
			Application.LoadLevel("UploadVersionScene");
			return;
		}

		smartFox.Send(new JoinRoomRequest(_roomToJoin));
	}

	private void OnLoginError(BaseEvent evt)
	{
		Debug.Log("SmartFoxManager: login error " + evt.Params["errorMessage"]);
	}

	private void OnRoomJoin(BaseEvent evt)
	{
		Room room = (Room)evt.Params["room"];
		Debug.Log("SmartFoxManager: joined room " + room.Name);
		tellScene(room.Name + "RoomJoin");
	}

	private void OnUserExitRoom(BaseEvent evt)
	{
		User user = (User)evt.Params["user"];
		Room room = (Room)evt.Params["room"];
		tellScene(room.Name + "RoomExit", user.Name);
	}

	private void OnExtensionResponse(BaseEvent evt)
	{
		string cmd = (string)evt.Params["cmd"];
		Debug.Log("SmartFoxManager: extension response " + cmd);
		tellScene(cmd, evt.Params["params"]);
	}
}
