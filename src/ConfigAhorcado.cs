/*
 * Lazily finds and caches the scene's ConfigAhorcado so other code can reach it through instance.
 */
using UnityEngine;

public class ConfigAhorcado : Config
{
    private static ConfigAhorcado _config;

    public static ConfigAhorcado instance
    {
        get
        {
            // A failed search leaves the field null, so the next read searches the scene again.
            if(_config == null)
            {
                _config = FindObjectOfType<ConfigAhorcado>();
            }

            return _config;
        }
    }
}
