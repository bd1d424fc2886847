/*
 * Holds one compile-time constant, NUMBER_OF_ZOOMS, whose value is 1.
 */
using UnityEngine;

public class Constants
    {

        public const int NUMBER_OF_ZOOMS= 1;
    }
