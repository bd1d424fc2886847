using UnityEngine;

public class ConfigAjedrez : Config {

	private static ConfigAjedrez _config;
	/**
	 * Retorna instancia del singleton de esta clase
	 */
	public static ConfigAjedrez instance {
		// Looked up in the scene lazily, on first access; stays null if no ConfigAjedrez exists.
		get{
			if ( _config == null ){
				_config = FindObjectOfType <ConfigAjedrez>();
			}
			return _config;
		}
	}
}
