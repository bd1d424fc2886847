/*
 * Holds the session state shared between scenes: the current user, the rival, the chosen game and
 * mode, and the per-game match listings kept as received SFSObjects.
 */
using UnityEngine;
using System;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class SmartFoxGame
{
	public string password = String.Empty;
	public string googlePlayURL = String.Empty;

	public string idActualUser = String.Empty;
	public string nameActualUser = String.Empty;
	public string GCMid = "-1";

	public bool isActualUserTurn = false;
	public string idRivalUser = String.Empty;
	public bool isRivalConnected = false;
	public bool sendOpenNotification = false;
	public string nameRivalUser = String.Empty;

	public string idUserReparte = String.Empty;
	
	public string nameGame = "ajedrez";
	public string idGame = "-1";
	public string idGame2 = "-1";
	/// <summary>
	/// SearchingRivalManager expects "0" to "6" here to choose its panels.
	/// </summary>
	public string gameType = "-1";
	public string gameTypeListPartidas= "-1";
	/// <summary>
	/// Compared against "realTime" when no rival is found; any other value gets the deferred
	/// wording.
	/// </summary>
	public string gameMode = "deferred";
	public long maxTimeSearching = 86400L;

	public string lastLobbyScene = "LobbyNewScene";
	
	public SFSObject listadoPartidas;
	public SFSObject listadoPartidasAhorcado;
	public SFSObject listadoPartidasC4;
	public SFSObject listadoPartidasPPT;
	public SFSObject listadoPartidasBillar;
	public SFSObject listadoPartidasParchis;
	public SFSObject listadoPartidasDomino;
	public SFSObject listadoPartidasAjedrez;
	
	public bool lostConnexion;

	/// <summary>
	/// Uses ordinal string equality, so the two ids must be stored in exactly the same form to
	/// match.
	/// </summary>
	public bool isRepartidor()
	{
		return this.idActualUser == this.idUserReparte;
	}
}
