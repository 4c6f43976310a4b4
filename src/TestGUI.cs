/*
 * Runs the pre-game menu and room flow. It connects to Photon at start and, while not in a game,
 * draws a header with three tabs and the chosen panel. The Host and Lobby panels create or join
 * rooms. Once Photon reports the room joined, it spawns the networked player prefab near the spawn
 * point and names it. Escape leaves the room and brings the menu back.
 */
using UnityEngine;

public class TestGUI : Photon.MonoBehaviour 
{
	public GameObject playerPrefab;
	public Transform spawn;
	public GUISkin skin;

	enum MenuState
	{
		PlayerOptions,Lobby,Host
	}

    /// <summary>
    /// Chooses the panel drawn under the header; only the header buttons change it.
    /// </summary>
    MenuState state = MenuState.PlayerOptions;
    /// <summary>
    /// Set true as soon as a create or join is requested, before Photon confirms it, which hides
    /// the menu; Escape sets it back to false.
    /// </summary>
    private bool inGame = false;
	/// <summary>
	/// Kept as text for the TextField and parsed only when Host is clicked.
	/// </summary>
	private string players = "5";
	private string RoomName = "Her";  
	private string playerName = "Пгидулак";

	void Start()
	{
		// The version string separates players: only clients connected with the same version see
		// each other's rooms.
		PhotonNetwork.ConnectUsingSettings("1.0");
	}

	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			PhotonNetwork.LeaveRoom();
			inGame = false;
		}
	}
    void OnJoinedRoom()
    {
        print("Connected to room : " + PhotonNetwork.room.name + " Total Rooms " + PhotonNetwork.GetRoomList().Length);

        // Integer Random.Range excludes its maximum, so the x and z offsets each run from -2 to 1,
        // one of 16 spots; the object is created in group 0.
        GameObject playerObj = PhotonNetwork.Instantiate( playerPrefab.name, spawn.transform.position + new Vector3(Random.Range(-2, 2), 0, Random.Range(-2,2)), Quaternion.identity, 0);

        playerObj.name = playerName;
        // Player.Start on the new object runs after this method returns, so it reads the name set
        // here.
        PhotonNetwork.player.name = playerName;
    }
    void OnGUI()
    {
        GUI.skin = skin;
        if(!inGame)
        {
            DrawHeader();

	        switch(state)
	        {
		        case MenuState.PlayerOptions:
			        DrawPlayerOptions();
			        break;
		        case MenuState.Lobby:
			        DrawLobby();
			        break;
		        case MenuState.Host:
			        DrawHost();
			        break;
	        }
        }
    }
	void DrawPlayerOptions()
	{
		// At 1920x1080 the area starts at 470, 270 and is 640 wide.
		GUILayout.BeginArea(new Rect(Screen.width/4 - 10, Screen.height/4, Screen.width/3, Screen.height));

		GUILayout.BeginHorizontal();
		GUILayout.Label("Player name:");
		playerName = GUILayout.TextField(playerName);
		GUILayout.EndHorizontal();

		GUILayout.Space(20);

		GUILayout.Label("Пока все, блядь :D ");

		GUILayout.EndArea();
	}
	void DrawHost()
	{
		GUILayout.BeginArea(new Rect(Screen.width/4 - 10, Screen.height/4, Screen.width/3, Screen.height));
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Room name:",GUILayout.Width(200));
		RoomName = GUILayout.TextField(RoomName, GUILayout.Width(300));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Максимум игроков",GUILayout.Width(200));
		players = GUILayout.TextField(players, GUILayout.Width(300));
		GUILayout.EndHorizontal();
		
		GUILayout.Space(45);
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(45);
		if(GUILayout.Button("Host dat fukin game",GUILayout.Width(150), GUILayout.Height(75)))
		{
			RoomOptions opt = new RoomOptions();
			// A number that doesn't fit a byte, such as "300", throws as "abc" does.
			opt.MaxPlayers = System.Convert.ToByte(players);
			// When the room is created Photon calls OnJoinedRoom, which spawns the player.
			PhotonNetwork.CreateRoom(RoomName, opt, TypedLobby.Default);
            inGame = true;
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
    void DrawHeader()
    {
        GUILayout.BeginArea(new Rect((Screen.width/4) - 100, 40, 400, 25));

        GUILayout.BeginHorizontal();
        if(GUILayout.Button("Customize character", GUILayout.Width(140)))
        {
            state = MenuState.PlayerOptions;
        }
        if(GUILayout.Button("Lobby", GUILayout.Width(90)))
        {
            state = MenuState.Lobby;
        }
        if(GUILayout.Button("Host Game", GUILayout.Width(90)))
        {
            state = MenuState.Host;
        }
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }
    void DrawLobby()
    {
        GUILayout.BeginArea(new Rect(Screen.width/2 - 100, Screen.height/4 + 50, Screen.width/2, Screen.height));
        // Fetched on every GUI pass so the list follows lobby updates; rooms flagged as removed
        // are skipped below.
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        GUILayout.BeginHorizontal();
			GUILayout.Label("Map Name :",GUILayout.Width(80));
	        GUILayout.Label("Players :");
        GUILayout.EndHorizontal();

        for(int i = 0; i < rooms.Length; i++){
          	RoomInfo info = rooms[i];
          	if (info.removedFromList) continue;
		  	GUILayout.BeginHorizontal();
			GUILayout.Label(info.name,GUILayout.Width(100));
			// Shows occupancy as current/maximum, e.g. 3/5.
			GUILayout.Label(info.playerCount + "/" + info.maxPlayers, GUILayout.Width(40));
			if(GUILayout.Button("Join", GUILayout.Width(75)))
			{
				PhotonNetwork.JoinRoom(info.name);
			    inGame = true;
			}
			GUILayout.EndHorizontal();
        }

        GUILayout.EndArea();
    }
}
