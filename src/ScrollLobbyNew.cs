using UnityEngine;

/// <summary>
/// Drag scrolling of a lobby list, on the "Canvas" object: while enabled it moves the scene
/// manager's background with the user's drag (SceneManager.controlScroll), hands each move to the
/// manager's changeScroll, and on release refreshes the list when the manager raised
/// refrescaPartidas (pull to refresh).
/// </summary>
public class ScrollLobbyNew : MonoBehaviour
{
	public SceneManager sceneManager;

	void Update()
	{
		if (Input.touchCount == 0)
			return;

		RectTransform content = background().GetComponent<RectTransform>();
		Vector3 pos = content.localPosition;
		float y = sceneManager.controlScroll(new Vector2(pos.x, pos.y));

		if (y != pos.y)
		{
			content.localPosition = new Vector3(pos.x, y, pos.z);
			sceneManager.SendMessage("changeScroll", new Vector2(pos.x, y));
		}

		// The finger is lifted once no touch owns the scroll.
		if (sceneManager.ScrollTouchID == -1 && refrescaPartidas())
			sceneManager.SendMessage("refreshPartidas");
	}

	private GameObject background()
	{
		if (sceneManager is LobbyNewSceneManager)
			return ((LobbyNewSceneManager)sceneManager).background;
		if (sceneManager is GameLobbyManager)
			return ((GameLobbyManager)sceneManager).background;
		return ((PartidasTerminadasNewManager)sceneManager).background;
	}

	private bool refrescaPartidas()
	{
		if (sceneManager is LobbyNewSceneManager)
			return ((LobbyNewSceneManager)sceneManager).refrescaPartidas;
		if (sceneManager is GameLobbyManager)
			return ((GameLobbyManager)sceneManager).refrescaPartidas;
		return ((PartidasTerminadasNewManager)sceneManager).refrescaPartidas;
	}
}
