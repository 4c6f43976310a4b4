/*
 * Plays a score sound and shows a centered announcement for two seconds when the PlaySoundTrigger
 * RPC arrives; OnGUI draws the box only while visible is set.
 */
using UnityEngine;
using System.Collections;

public class RPCFunctions : MonoBehaviour 
{
	class ScoreClass
	{
		public bool visible {get; set;}
		public string showMessage {get; set;}
		public AudioClip score {get;set;}
		public int calls {get;set;}
	}
    ScoreClass scores;
	void Start()
	{
		scores = new ScoreClass();
		scores.visible = false;
		scores.showMessage = " ";
		// Loads the clip named Score from a Resources folder; PlaySoundTrigger plays it at this
		// object's position.
		scores.score = (AudioClip)Resources.Load("Score");
	}
    
	[PunRPC]
	IEnumerator PlaySoundTrigger(string name, int points, int total)
	{
		AudioSource.PlayClipAtPoint(scores.score, this.transform.position);
		// A second call within two seconds replaces the text, and only the latest call's timeout
		// hides it.
		int call = ++scores.calls;
		scores.visible = true;
		scores.showMessage =  "Говнарь " + name + " заработал " + points + " очков!11  У него уже " + total + " пяней!!!";
		yield return new WaitForSeconds(2);
		if (call != scores.calls) yield break;
		scores.visible = false;
		scores.showMessage = " ";
	}
    void OnGUI()
    {
        if(scores.visible == true)
        {
		    // A 400x75 box centered horizontally, its top 125 px above mid-screen; at 1920x1080 it
		    // starts at 760, 415.
		    GUI.Box(new Rect(Screen.width/2 - 200,Screen.height/2 - 125, 400, 75), scores.showMessage);
        }
    }
}
