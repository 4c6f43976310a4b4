/*
 * Holds a player's name and score; the constructor starts the score at zero.
 */
using UnityEngine;


[RequireComponent(typeof(PhotonView))]
[RequireComponent(typeof(Rigidbody))]
public class CharacterStats {
    public string name;
    public int score;

    public CharacterStats()
    {
        score = 0;
    }
}
