/*
 * A static field holds the play mode that each level manager sets.
 */
using UnityEngine;
public class LevelMode : MonoBehaviour {
    public static MODE CurrMode;

   
}
