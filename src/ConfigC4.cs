/*
 * Lazily finds and caches the scene's ConfigC4; instance returns null if no such component exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfigC4 : Config
{
    static private ConfigC4 _config;

    static public ConfigC4 instance
    {
        get
        {
            if (_config == null)
            {
                _config = FindObjectOfType<ConfigC4>();
            }
            return _config;
        }
    }
}
