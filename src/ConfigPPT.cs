/*
 * Exposes a scene's ConfigPPT component through a lazily found static instance.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class ConfigPPT : Config {

	private static ConfigPPT _config = null;
	
	public static ConfigPPT instance
	{
		get
		{
			if (_config == null)
			{
				_config = FindObjectOfType<ConfigPPT>();
			}
			return _config;
		}
	}
}
