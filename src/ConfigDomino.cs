/*
 * Lazily finds the ConfigDomino in the loaded scene on first access and caches it in the static
 * field for later calls.
 */
using UnityEngine;

public class ConfigDomino : Config
{

    private static ConfigDomino _config;


    public static ConfigDomino instance
    {
        get
        {
            if (_config == null)
            {
                _config = FindObjectOfType<ConfigDomino>();
                
            }
            return _config;
        }
    }


}
