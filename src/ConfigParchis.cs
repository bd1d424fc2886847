/*
 * Gives lazy global access to the scene's ConfigParchis component, looked up on first use.
 */
using UnityEngine;

public class ConfigParchis : Config
{
	private static ConfigParchis _config;
	public static ConfigParchis instance
	{
		get
		{
			if(_config == null)
			{
				_config = FindObjectOfType<ConfigParchis>();
			}
			
			return _config;
		}
	}  
}
