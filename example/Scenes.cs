// The scenes as the Unity editor's scene files would build them: objects, components and their
// inspector values. Art is blank placeholders named after what they stand for.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds each scene in code by creating GameObjects, adding components and filling their fields,
/// and is registered with the engine, which runs a builder on a scene load before waking the new
/// objects. The small helpers make named one-pixel textures, positioned transforms and box
/// colliders, and the scene builders combine them. MenuScene sets up the GameManager object whose
/// components the menu pages share, and LobbyScene builds on it. MainScene lays out the table,
/// balls and cups along x. Cup makes a prefab that is taken out of the scene before it is returned.
/// </summary>
public static class Scenes {
	/// <summary>
	/// A blank 1×1 texture whose only content is its name, so drawn output can be told apart by
	/// name.
	/// </summary>
	static Texture2D Tex (string name) { return new Texture2D(1, 1) { name = name }; }
	static Texture2D[] Texes (string name, int count) {
		Texture2D[] t = new Texture2D[count];
		// Names are numbered from zero: Texes("htp", 3) gives htp0, htp1 and htp2.
		for (int i = 0; i < count; i++) t[i] = Tex(name + i);
		return t;
	}
	static Transform Point (string name, float x, float y, float z, Transform parent = null) {
		GameObject go = new GameObject(name);
		// With a null parent the object is a root, and the engine's Load destroys root objects
		// that are not kept on load, along with their children.
		go.transform.parent = parent;
		go.transform.position = new Vector3(x, y, z);
		return go.transform;
	}
	/// <summary>
	/// Each call adds a new collider, so calling it several times on one object gives a compound
	/// shape; cx and cz default to 0, which centres the box on the object in x and z.
	/// </summary>
	static Collider Box (GameObject go, float cy, float sx, float sy, float sz, bool trigger, float cx = 0f, float cz = 0f) {
		Collider c = go.AddComponent<Collider>();
		c.center = new Vector3(cx, cy, cz);
		c.size = new Vector3(sx, sy, sz);
		c.isTrigger = trigger;
		return c;
	}

	public static void MenuScene () {
		GameObject g = new GameObject("GameManager");
		g.tag = "GameManager";
		GameManager gm = g.AddComponent<GameManager>();
		g.AddComponent<AdManager>();
		TournamentManager tm = g.AddComponent<TournamentManager>();
		// NetworkLobby and HighScores find the GameManager with GetComponent, so they must sit on
		// this object; disabled, they get no Start and draw nothing until something enables them.
		g.AddComponent<NetworkLobby>().enabled = false;
		g.AddComponent<HighScores>().enabled = false;
		g.AddComponent<SoundManager>();
		g.AddComponent<AudioSource>();

		// Copies the host's options, which Program.Start sets before it loads the first scene.
		gm.debugMode = Program.debugMode;
		gm.url = Program.server;
		// The menu pages draw textures[0] as the background and textures[1] as the header, so at
		// least two are needed.
		gm.textures = Texes("texture", 32);
		gm.loadingTextures = Texes("loading", 8);
		string[,] venues = {
			{ "The Tap Room", "100000000000001", "12 Harbour Street\nPort Ellis" },
			{ "Bounce Bar", "100000000000002", "4 Mill Lane\nPort Ellis" },
			{ "Cup and Anchor", "100000000000003", "88 Quay Road\nPort Ellis" },
		};
		// The lists are appended together, so index i means the same venue in barNames,
		// barPageIDs, address, barLogos and SkyboxTextures; GetLength(0) is the row count, 3.
		for (int i = 0; i < venues.GetLength(0); i++) {
			gm.barNames.Add(venues[i, 0]);
			gm.barPageIDs.Add(venues[i, 1]);
			gm.address.Add(venues[i, 2]);
			gm.barLogos.Add(Tex("logo" + i));
			gm.SkyboxTextures.Add(new Material { name = "skybox" + i });
		}
		// Table designs and table skins are likewise paired by index.
		for (int i = 0; i < 2; i++) {
			gm.tableDesign.Add(Tex("table" + i));
			gm.TableSkin.Add(new Material { name = "tableskin" + i });
		}
		gm.ruleSets.AddRange(new[] { "LANVITOR", "WSOBP" });
		tm.teamNames.AddRange(new[] { "Cup Crushers", "Ping Kings", "Rack Attack", "Splash Bros", "Arc Angels", "Dart Vaders",
			"Bounce Squad", "Last Cup Standing", "Rebuttal Crew", "Foam Fighters", "Table Titans", "Sink Masters" });

		// NetworkLobby reads myPlayer1's friend list and turns myPlayer2 into the downloaded
		// game's opponent.
		gm.myPlayer1 = new GameObject("Player1").AddComponent<LANVITORPlayer>();
		gm.myPlayer2 = new GameObject("Player2").AddComponent<LANVITORPlayer>();
		new GameObject("ECPN").AddComponent<ECPNManager>();
	}

	/// <summary>The table runs along x at height 1.13, player one at -x shooting at the "Cup2" rack at +x.</summary>
	public static void MainScene () {
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		LevelManager lm = cam.AddComponent<LevelManager>();
		cam.AddComponent<NetworkView>();
		lm.returnpos = Point("returnpos", 0f, 3f, -3f);
		lm.midtable = Point("midtable", 0f, 1.13f, 0f);
		// Player and ball positions mirror each other about midtable at x = 0: ±2.6 for players,
		// ±1.354 for balls.
		lm.playerpos1 = Point("playerpos1", -2.6f, 1.3f, 0f);
		lm.playerpos2 = Point("playerpos2", 2.6f, 1.3f, 0f);
		lm.ballpos1 = Point("ballpos1", -1.354f, 1.3f, 0f);
		lm.ballpos2 = Point("ballpos2", 1.354f, 1.3f, 0f);
		cam.transform.position = lm.returnpos.position;
		// Ball copies the position of a point, so the points have to exist first.
		lm.ball1 = Ball("Ball1", lm.ballpos1);
		lm.ball2 = Ball("Ball2", lm.ballpos2);

		lm.lanvitorTable = new GameObject("Table");
		lm.lanvitorTable.transform.position = new Vector3(0f, 1.08f, 0f);
		lm.lanvitorTable.AddComponent<MeshRenderer>();
		// The box is 4.4 long in x, 0.1 high and 0.9 wide; centred at the object's height of 1.08,
		// its top is at 1.08 + 0.05 = 1.13, level with midtable.
		Box(lm.lanvitorTable, 0f, 4.4f, 0.1f, 0.9f, false);
		GameObject surface = Point("Surface", 0f, 1.145f, 0f, lm.lanvitorTable.transform).gameObject;
		// A trigger 0.03 high centred at 1.145 spans 1.13 to 1.16, lying on top of the solid box.
		Box(surface, 0f, 4.4f, 0.03f, 0.9f, true);
		surface.AddComponent<BounceScript>();

		// The two racks differ only in name and tag.
		lm.cupPrefab1 = Cup("Cup");
		lm.cupPrefab2 = Cup("Cup2");
		lm.htp_textures.AddRange(Texes("htp", 7));
		lm.trans = Tex("trans");
		lm.trans_r = Tex("trans_r");
		lm.trans_g = Tex("trans_g");
		lm.line = Tex("line");
	}

	static Transform Ball (string name, Transform at) {
		GameObject b = new GameObject(name);
		b.tag = "Ball";
		b.transform.position = at.position;
		// The ball starts kinematic and rests at its ball position.
		b.AddComponent<Rigidbody>().mass = 0.0965f;
		b.rigidbody.isKinematic = true;
		Box(b, 0f, 0.04f, 0.04f, 0.04f, false);
		b.AddComponent<BallScript>();
		return b.transform;
	}

	/// <summary>A cup: a solid bottom and walls on the root, the trigger inside it with CupScript, and the splash.</summary>
	static GameObject Cup (string tag) {
		GameObject root = new GameObject(tag);
		root.tag = tag;
		// The bottom is 0.09 square and 0.03 high, centred at 0.015, so it spans heights 0 to
		// 0.03.
		Box(root, 0.015f, 0.09f, 0.03f, 0.09f, false);
		// Two sides give four walls, each 0.13 high and spanning 0 to 0.13: thin in x at x =
		// ±0.045 and thin in z at z = ±0.045, closing a 0.09 square open at the top.
		foreach (float side in new[] { -0.045f, 0.045f }) {
			Box(root, 0.065f, 0.006f, 0.13f, 0.096f, false, side, 0f);
			Box(root, 0.065f, 0.096f, 0.13f, 0.006f, false, 0f, side);
		}
		GameObject inside = Point("GameObject", 0f, 0f, 0f, root.transform).gameObject;
		inside.AddComponent<CupScript>();
		inside.AddComponent<AudioSource>();
		// The trigger fills the inside from 0.03, just above the bottom, up to 0.14.
		Box(inside, 0.085f, 0.09f, 0.11f, 0.09f, true);
		GameObject splash = Point("Particle System", 0f, 0f, 0f, root.transform).gameObject;
		splash.AddComponent<ParticleSystem>();
		// The splash starts inactive.
		splash.SetActive(false);
		// Removes the cup and its children from the engine's object list, so they get no messages,
		// are not destroyed by scene loads and are never woken; only copies made by Instantiate
		// take part in the scene.
		Engine.MakePrefab(root);
		return root;
	}

	/// <summary>The menu scene with the library components: the map browser and the lobby chat.</summary>
	public static void LobbyScene () {
		// The lobby scene has everything the menu scene has, plus the objects added below.
		MenuScene();
		GameObject lobby = new GameObject("Lobby");
		lobby.AddComponent<Lobby>();
		lobby.AddComponent<FileIO>().enabled = false;
		GameObject chat = new GameObject("Chat");
		chat.AddComponent<LobbyChat>();
		chat.AddComponent<NetworkView>();
	}
}
