/*
 * Updates a rival's info panel: it writes the rival's name into a Text and swaps a status Image's
 * sprite.
 */
using UnityEngine;

public class PanelInfoRival : MonoBehaviour
{
	public UnityEngine.UI.Text nameRival;
	public UnityEngine.UI.Text infoRival;
	public UnityEngine.UI.Image statusRival;
	private bool rivalIsWebUser;

	public void setNameRival (string name)
	{
		this.nameRival.text =name;
	}

	/// <summary>
	/// Loads the online or offline sprite from a Resources path on each call, so both textures must
	/// exist under Resources/Textures/Main.
	/// </summary>
	public void updateStatusRivalOnline (bool isRivalConected)
	{
		if (isRivalConected)
			statusRival.sprite = Resources.Load<Sprite>("Textures/Main/statusRivalOnline");
		else
			statusRival.sprite = Resources.Load<Sprite>("Textures/Main/statusRivalOffline");
	}

}
