/*
 * Runs a board game in which each seat moves four tokens along its own path, either offline
 * (GameType 1 and 2; in mode 1 seats other than 0 are played by the CPU branch) or networked
 * (GameType 3, where seat 0 is the local user). Start reads the seat count and mode from
 * PlayerPrefs, lays out the indicators, spawns tokens into players[seat][token] and then invokes
 * StartGame. A turn runs from a throw (DiceFaceGeneration, or a received throw) through
 * ApplyThrownDice, which spins the movable tokens or picks one for the CPU, into the _MovePlayerBy
 * coroutine, and then SafePositionAlgoritham, which stacks or captures tokens and schedules
 * PerformPlayersTurn to pass or repeat the turn. Static fields carry the turn index, the current
 * throw and the bonus-turn flags between these steps. Several hand-offs go through Invoke by
 * method name, so those method names must not change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameBoardManager : MonoBehaviour
{

	/// <summary>
	/// Set in Awake to the latest instance; a second board in the scene would replace the first one
	/// here.
	/// </summary>
	public static GameBoardManager instance;

	public GameObject playerPrefab;
	/// <summary>
	/// Per-seat turn markers indexed by currentPlayerTurnIndex; in two-seat offline play Start
	/// overwrites the front entries with tempTurnIndicator.
	/// </summary>
	public GameObject[] turnIndicator;
	/// <summary>
	/// Alternative two-seat layout; all of its entries are copied over turnIndicator, so it must
	/// not be longer than that array.
	/// </summary>
	public GameObject[] tempTurnIndicator;
	/// <summary>
	/// Per-seat avatar panels for networked play: child 0 holds the RawImage for the profile
	/// picture, and child 1 holds the Image handed to LudoGameTimer.StartTimer.
	/// </summary>
	public Image[] multiplayerTurnIndicater;
	/// <summary>
	/// Two-seat networked layout that Start copies over multiplayerTurnIndicater; it needs the same
	/// child order and is subject to the same length limit as the target array.
	/// </summary>
	public Image[] tempMutliplayerTurnIndicater;
	/// <summary>
	/// Per-seat timeout markers whose children SetTimeoutIndicater colours red; offline modes hide
	/// them.
	/// </summary>
	public GameObject[] timeoutIndicater;
	public GameObject[] tempTimeoutIndicater;

	/// <summary>
	/// Fallback texture used when a profile picture download returns null.
	/// </summary>
	public Texture2D _gauestDP;

	public PlayerDiceTapHandler PlayerDiceTapHandlerRef;

	[Header("TIMOUT MSG")]
	public GameObject _timoutPrefab;
	/// <summary>
	/// Canvas transform under which ShowTimeOutMessage parents each timeout message.
	/// </summary>
	public Transform _parentForPrefab;

	/// <summary>
	/// Seat count read from PlayerPrefs; it sizes the first dimension of players and bounds every
	/// loop over seats.
	/// </summary>
	private int noOfPlayer;
	/// <summary>
	/// Mode read from PlayerPrefs: 1 and 2 run offline and 3 runs networked; only mode 1 lets seats
	/// other than 0 throw and choose on their own.
	/// </summary>
	private int gameType;
	/// <summary>
	/// Jagged [seat][token] table built by InitializePlayerOnBoard; every board scan here walks it,
	/// so none of them may run before Start has filled it.
	/// </summary>
	private GameObject[][] players;
	/// <summary>
	/// Seat holding the turn. It is static so that coroutines and Invoke calls share it, and Awake
	/// resets it to 0 because statics keep their values across scene loads.
	/// </summary>
	public static int currentPlayerTurnIndex;
	/// <summary>
	/// Latest throw. TalbeNoUtilities.GetCountOfCowryFromIntArrays turns it into a step count, and
	/// a count of 4 or 8 keeps the turn in PerformPlayersTurn.
	/// </summary>
	public static int[] currentCowryFaceArray;
	/// <summary>
	/// Cleared once a move finishes and when a turn times out.
	/// </summary>
	public static bool isAnyPlayerTapped = false;
	/// <summary>
	/// Gate for dice taps: set when a seat may throw, and cleared as soon as a throw starts or
	/// input is locked by PlayerTimeOut.
	/// </summary>
	public static bool isPlayerDiceTappable = false;
	// GameData
	private int noOfKookri = 4;
	/// <summary>
	/// Bonus-turn flags: set when the mover captures a token or reaches the final square.
	/// PerformPlayersTurn reads them before choosing the next seat and then clears them.
	/// </summary>
	private static bool isBeatByCurrentPlayer = false;
	private static bool isReachedOnFinalPosition = false;
	private static int[] faceSixCounter = new int[4];
	/// <summary>
	/// Token the CPU chose in ApplyThrownDice; it is overwritten on every CPU decision.
	/// </summary>
	private static GameObject highPosGo;
	/// <summary>
	/// Set by WinChecking once a seat has every token on the final square; Awake clears it for a
	/// new scene.
	/// </summary>
	public static bool isUserWon;
	/// <summary>
	/// Tokens that may move with the current throw. ApplyThrownDice fills it, turn changes clear
	/// it, and CanMoveOnSafePosition removes entries from it when it is passed in.
	/// </summary>
	private List<GameObject> tempGO = new List<GameObject>();
	private int[] randomDiceCounter = new int[] { 1, 2, 3, 1, 2, 3, 1, 2, 3, 1, 2, 3, 4, 8 };
	/// <summary>
	/// Per-seat runs of consecutive throws counting 8 and counting 4; DiceFaceGeneration swaps in a
	/// fixed throw on the second throw in a row. Indexing by seat limits these arrays to four
	/// seats.
	/// </summary>
	private static int[] diceEight = new int[4];
	private static int[] diceFour = new int[4];

	#region INITIALIZATION

	/// <summary>
	/// Resets every static that describes a running game, because statics outlive the previous
	/// scene. Unity runs Awake before any Start, so instance is set before Start uses it.
	/// </summary>
	void Awake ()
	{
		currentPlayerTurnIndex = 0;
		instance = this;
		isPlayerDiceTappable = false;
		isAnyPlayerTapped = false;
		isUserWon = false;
	}

	void Start ()
	{
		// Both keys are read once. A seat count other than 2, 3 or 4 skips the offline indicator
		// setup below.
		noOfPlayer = PlayerPrefs.GetInt ("NoOfPlayers");
		gameType = PlayerPrefs.GetInt ("GameType");

		if (noOfPlayer == 2) {

			if (gameType == 2 || gameType == 1) {

				// Two-seat offline play swaps in the alternative marker layout before the avatar
				// panels and timeout markers are hidden.
				System.Array.Copy (tempTurnIndicator, turnIndicator, tempTurnIndicator.Length);
				for (int i = 0; i < multiplayerTurnIndicater.Length; i++) {
					multiplayerTurnIndicater [i].gameObject.SetActive (false);
					timeoutIndicater [i].SetActive (false);
				}
			}

		} else if (noOfPlayer == 4) {

			if (gameType == 2 || gameType == 1) {

				for (int i = 0; i < multiplayerTurnIndicater.Length; i++) {
					multiplayerTurnIndicater [i].gameObject.SetActive (false);
					timeoutIndicater [i].SetActive (false);
				}
			}
		} else if (noOfPlayer == 3) {

			if (gameType == 2 || gameType == 1) {
				for (int i = 0; i < multiplayerTurnIndicater.Length; i++) {
					multiplayerTurnIndicater [i].gameObject.SetActive (false);
					timeoutIndicater [i].SetActive (false);
				}
			}
		}

		// Multiplayer
		if (noOfPlayer == 2 && gameType == 3) {

			// Two-seat networked play uses the alternative avatar and timeout layouts; seats 2 and
			// 3 are then hidden because nobody occupies them.
			System.Array.Copy (tempMutliplayerTurnIndicater, multiplayerTurnIndicater, tempMutliplayerTurnIndicater.Length);
			System.Array.Copy (tempTimeoutIndicater, timeoutIndicater, tempTimeoutIndicater.Length);

			for (int i = 0; i < turnIndicator.Length; i++) {
				turnIndicator [i].SetActive (false);
			}
			multiplayerTurnIndicater [2].gameObject.SetActive (false);
			multiplayerTurnIndicater [3].gameObject.SetActive (false);
			// MultiplayerManager.instance must already hold roomPlayers and currentPlayerTurnMap
			// when this Start runs.
			LoadRoomPlayersDP (MultiplayerManager.instance.roomPlayers);
			timeoutIndicater [2].SetActive (false);
			timeoutIndicater [3].SetActive (false);


		} else if (noOfPlayer == 4 && gameType == 3) {
			
			for (int i = 0; i < turnIndicator.Length; i++) {
				turnIndicator [i].SetActive (false);
			}
			LoadRoomPlayersDP (MultiplayerManager.instance.roomPlayers);
		} 

		// Tokens must exist before StartGame runs, because StartGame opens the first turn on them.
		InitializePlayerOnBoard ();

		// Invoke finds StartGame by name one second later; renaming the method would silently stop
		// the game from starting.
		Invoke ("StartGame", 1f);

	}

	/// <summary>
	/// Hides every seat's turn marker and leaves avatars and timers as they are.
	/// </summary>
	public void HideAllIndicators ()
	{
		for (int i = 0; i < turnIndicator.Length; i++) {
			turnIndicator [i].SetActive (false);
		}
	}

	/// <summary>
	/// Matches each room player to a local seat. currentPlayerTurnMap holds room indices by seat,
	/// so the seat is the position of i in that array; for example, the map {2,0,1} puts room
	/// player 0 in seat 1. Every room index must appear in the map, because IndexOf returns -1 for
	/// a missing one. Only players with the Facebook login type get a downloaded picture; the
	/// others keep what the panel already shows.
	/// </summary>
	public void LoadRoomPlayersDP (List<RoomPlayers> _roomPlayers)
	{
		Debug.Log ("Load DP = count = " + _roomPlayers.Count);
		for (int i = 0; i < _roomPlayers.Count; i++) {

			Debug.Log ("Login Type of " + _roomPlayers [i].userName + "=" + _roomPlayers [i].loginType);
			int index = System.Array.IndexOf (MultiplayerManager.instance.currentPlayerTurnMap, i);
			if (_roomPlayers [i].loginType == "Facebook") {
				Debug.Log ("Load FB DP = " + _roomPlayers [i].userName);
				LoadFBDP (_roomPlayers [i].userID, multiplayerTurnIndicater [index].gameObject.transform.GetChild (0).GetComponent<RawImage> ());
			}
		}
	}

	/// <summary>
	/// Builds the request from GraphUtil.GetPictureQuery for a 128 by 128 picture and loads it
	/// asynchronously. The callback writes to dpRawImage later, after this method has returned, and
	/// uses _gauestDP when the texture is null.
	/// </summary>
	public void LoadFBDP (string userID, RawImage dpRawImage)
	{
		var picture = GraphUtil.GetPictureQuery (userID, 128, 128, null, false);
		string url = "https://graph.facebook.com/" + picture;
		Debug.Log ("URL " + url);

		GraphUtil.LoadImgFromURL (url, (Texture pictureTexture) => {
			// Set texture on UI Raw Image if loaded.
			if (pictureTexture != null) {
				
				dpRawImage.texture = pictureTexture;

			} else {
				// Fall back to the guest picture.
				dpRawImage.texture = _gauestDP;
			}
		});
	}

	/// <summary>
	/// Returns whatever texture the seat's avatar currently shows, which may be downloaded, the
	/// fallback or the panel's own; the index is a local seat, not a room index.
	/// </summary>
	public Texture GetLocalPlayerDP (int playerIndex)
	{
		return multiplayerTurnIndicater [playerIndex].gameObject.transform.GetChild (0).GetComponent<RawImage> ().texture;
	}

	/// <summary>
	/// Opens the first turn. Offline modes open the dice for currentPlayerTurnIndex, which is 0
	/// after Awake, so even in mode 1 a human seat starts. Networked play asks MultiplayerManager
	/// whose turn it is and passes that seat to MultiplayerTurnSetup.
	/// </summary>
	public void StartGame ()
	{
		if (gameType == 1 || gameType == 2) {	
			isPlayerDiceTappable = true;
			UIManager.instance.PlayerHighlighter (currentPlayerTurnIndex);
			turnIndicator [currentPlayerTurnIndex].SetActive (true);

			// Vibration happens only when the vibration key in PlayerPrefs is 1.
			if (PlayerPrefs.GetInt ("vibration") == 1) {
				Debug.Log ("Vibrate");
				Handheld.Vibrate ();
			}

		} else if (gameType == 3) {

			MultiplayerTurnSetup (MultiplayerManager.instance.GetLocalTurn ());
		}



	}

	#endregion

	/// <summary>
	/// Spawns noOfKookri tokens per seat at GlobalStorage.playerPositions and tags each one with
	/// its colour, its seat (playerClass) and its index within the seat (playerId). Names follow
	/// the pattern P, seat, K, token, so seat 2 token 3 becomes P2K3. The board scans tell tokens
	/// apart by name, so names must stay unique.
	/// </summary>
	public void InitializePlayerOnBoard ()
	{
		players = new GameObject[noOfPlayer][];
		for (int i = 0; i < noOfPlayer; i++) {
			players [i] = new GameObject[noOfKookri];
			for (int j = 0; j < noOfKookri; j++) {
				players [i][j] = Instantiate (playerPrefab, GlobalStorage.instance.playerPositions [i][j], Quaternion.identity);
				players [i] [j].GetComponent<Player> ().SetColor (GlobalStorage.instance.playerColors [i]);
				players [i] [j].GetComponent<Player> ().SetIntialPosition (GlobalStorage.instance.playerPositions [i] [j]);
				players [i] [j].GetComponent<Player> ().playerClass = i;
				players [i] [j].GetComponent<Player> ().playerId = j;
				players [i] [j].name = "P" + i + "K" + j;
			}
		}
	}

	/// <summary>
	/// Decides who moves next after a move or a throw with no movable token. A count of 4 or 8, a
	/// capture, or reaching the final square keeps the turn; otherwise offline play advances the
	/// seat and networked play asks the server to pass the turn. The flags are read before they are
	/// cleared, so swapping these steps would lose bonus turns.
	/// </summary>
	public void PerformPlayersTurn ()
	{
		tempGO.Clear ();
		if (gameType == 1 || gameType == 2) {
			// Offline Mode	
			if (TalbeNoUtilities.GetCountOfCowryFromIntArrays (currentCowryFaceArray) != 4
			                       && TalbeNoUtilities.GetCountOfCowryFromIntArrays (currentCowryFaceArray) != 8
			                       && !isBeatByCurrentPlayer
			                       && !isReachedOnFinalPosition) {
				// ManagePlayerCounter also skips seats that have already brought every token home.
				ManagePlayerCounter ();
			}

			// Bonus flags apply to one turn only, so they are cleared whether or not they were
			// used.
			if (isBeatByCurrentPlayer) {
				isBeatByCurrentPlayer = false;
			}

			if (isReachedOnFinalPosition) {
				isReachedOnFinalPosition = false;
			}

			// In mode 1 a CPU seat throws on its own. Human seats, and every seat in mode 2, get
			// the dice opened instead.
			if (currentPlayerTurnIndex != 0 && gameType == 1) {
				
				StartCoroutine (DiceFaceGeneration ());

			} else {

				isPlayerDiceTappable = true;
				UIManager.instance.PlayerHighlighter (currentPlayerTurnIndex);
				turnIndicator [0].SetActive (true);

				if (currentPlayerTurnIndex == 0 && PlayerPrefs.GetInt ("vibration") == 1) {
					Debug.Log ("Vibrate");
					Handheld.Vibrate ();
				}

			}

		} else if (gameType == 3 && currentPlayerTurnIndex == 0) {

			// Only the local seat decides here. Turn changes for remote seats arrive through
			// MultiplayerTurnSetup.
			if (TalbeNoUtilities.GetCountOfCowryFromIntArrays (currentCowryFaceArray) != 4
			                       && TalbeNoUtilities.GetCountOfCowryFromIntArrays (currentCowryFaceArray) != 8
			                       && !isBeatByCurrentPlayer
			                       && !isReachedOnFinalPosition) {
				
				// No bonus: the local timer stops and the server is asked to pass the turn.
				LudoGameTimer.instance.ResetTimer ();
				MultiplayerManager.instance.SendTurnChangeRequest (false);
			} else {
				
				// Bonus turn: the dice reopen and the 20-second timer restarts on the local
				// avatar.
				isPlayerDiceTappable = true;
				UIManager.instance.PlayerHighlighter (currentPlayerTurnIndex);
				turnIndicator [currentPlayerTurnIndex].SetActive (true);
				LudoGameTimer.instance.StartTimer (20f, multiplayerTurnIndicater [currentPlayerTurnIndex].gameObject.transform.GetChild (1).GetComponent<Image> ());
			}

			if (isBeatByCurrentPlayer) {
				isBeatByCurrentPlayer = false;
			}

			if (isReachedOnFinalPosition) {
				isReachedOnFinalPosition = false;
			}

		}
	}


	// MULTIPLAYER TURN SETUP
	public void MultiplayerTurnSetup (int localTurnIndex)
	{
		// Receives the seat that now holds the turn. Seat 0 is the local user: it gets vibration,
		// its turn marker and the dice, and the timer images of the other seats are disabled. For
		// any other seat the timer runs on that seat's avatar while PlayerTimeOut locks local
		// input, because that move arrives over the network.
		Debug.Log ("LOCAL_TURN = " + localTurnIndex);
		currentPlayerTurnIndex = localTurnIndex;
		// Drops candidates left over from the previous turn so that stale tokens cannot be moved.
		tempGO.Clear ();
		isPlayerDiceTappable = true;
		UIManager.instance.PlayerHighlighter (currentPlayerTurnIndex);
		if (currentPlayerTurnIndex == 0) {
			if (PlayerPrefs.GetInt ("vibration") == 1) {
				Handheld.Vibrate ();
			}
			// Every seat gets the same 20-second limit; LudoGameTimer receives the child-1 Image
			// of that seat's avatar.
			LudoGameTimer.instance.StartTimer (20f, multiplayerTurnIndicater [currentPlayerTurnIndex].gameObject.transform.GetChild (1).GetComponent<Image> ());
			turnIndicator [0].SetActive (true);
			turnIndicator [1].SetActive (false);
			turnIndicator [2].SetActive (false);
			turnIndicator [3].SetActive (false);
			multiplayerTurnIndicater [1].gameObject.transform.GetChild (1).GetComponent<Image> ().enabled = false;
			multiplayerTurnIndicater [2].gameObject.transform.GetChild (1).GetComponent<Image> ().enabled = false;
			multiplayerTurnIndicater [3].gameObject.transform.GetChild (1).GetComponent<Image> ().enabled = false;
		} else if (currentPlayerTurnIndex == 1) {
			LudoGameTimer.instance.StartTimer (20f, multiplayerTurnIndicater [currentPlayerTurnIndex].gameObject.transform.GetChild (1).GetComponent<Image> ());
			// Clears isPlayerDiceTappable, which was set above, so the local user cannot throw
			// during a remote turn.
			PlayerTimeOut ();
			turnIndicator [0].SetActive (false);
			turnIndicator [2].SetActive (false);
			turnIndicator [3].SetActive (false);
			multiplayerTurnIndicater [0].gameObject.transform.GetChild (1).GetComponent<Image> ().enabled = false;
			multiplayerTurnIndicater [2].gameObject.transform.GetChild (1).GetComponent<Image> ().enabled = false;
			multiplayerTurnIndicater [3].gameObject.transform.GetChild (1).GetComponent<Image> ().enabled = false;
		} else if (currentPlayerTurnIndex == 2) {
			LudoGameTimer.instance.StartTimer (20f, multiplayerTurnIndicater [currentPlayerTurnIndex].gameObject.transform.GetChild (1).GetComponent<Image> ());
			PlayerTimeOut ();
			turnIndicator [0].SetActive (false);
			turnIndicator [1].SetActive (false);
			turnIndicator [3].SetActive (false);
			multiplayerTurnIndicater [0].gameObject.transform.GetChild (1).GetComponent<Image> ().enabled = false;
			multiplayerTurnIndicater [1].gameObject.transform.GetChild (1).GetComponent<Image> ().enabled = false;
			multiplayerTurnIndicater [3].gameObject.transform.GetChild (1).GetComponent<Image> ().enabled = false;
		} else if (currentPlayerTurnIndex == 3) {
			LudoGameTimer.instance.StartTimer (20f, multiplayerTurnIndicater [currentPlayerTurnIndex].gameObject.transform.GetChild (1).GetComponent<Image> ());
			PlayerTimeOut ();
			turnIndicator [0].SetActive (false);
			turnIndicator [2].SetActive (false);
			turnIndicator [1].SetActive (false);
			multiplayerTurnIndicater [0].gameObject.transform.GetChild (1).GetComponent<Image> ().enabled = false;
			multiplayerTurnIndicater [2].gameObject.transform.GetChild (1).GetComponent<Image> ().enabled = false;
			multiplayerTurnIndicater [1].gameObject.transform.GetChild (1).GetComponent<Image> ().enabled = false;
		}
	}

	// FOR OFFLINE AND ONLINE DICE THROW, PASSING THE PLAYER INDEX OF WHOM TURN IS NOW, DICE RESPONCE FOR CURRENT PLAYER TURN ONLY
	public void PerformDiceThrowForPlayer1 (int _index)
	{
		// Taps from a seat that does not hold the turn are ignored. A valid tap closes the dice
		// before the throw coroutine starts, so a second tap during the animation does nothing.
		if (_index == currentPlayerTurnIndex) {
			isPlayerDiceTappable = false;
			if (gameType == 1 || gameType == 2) {
				turnIndicator [0].SetActive (false);
			} else if (gameType == 3) {
				turnIndicator [0].SetActive (false);
			}
			StartCoroutine (DiceFaceGeneration ());
		}
	}

	// FOR OFFLINE AND ONLINE DICE THROW, PASSING THE PLAYER INDEX OF WHOM TURN IS NOW, DICE RESPONCE FOR ALL PLAYERS (CPU and Others)
	public void PerformDiceThrowForMultiplayer (int _index, int[] multiplayerCowryFace)
	{
		// Stores a throw made elsewhere and only animates it. The matching token move arrives
		// separately through MultiplayerTokenDataRecived.
		currentCowryFaceArray = multiplayerCowryFace;
		isPlayerDiceTappable = false;
		StartCoroutine (ApplyMplayerThrownDice (multiplayerCowryFace, _index));
	}

	/// <summary>
	/// Offline round robin: with three seats, seat 1 goes to 2 and seat 2 wraps to 0. The new
	/// seat's tap handler is reset, and the method then recurses while the chosen seat already has
	/// every token on the final square.
	/// </summary>
	public void ManagePlayerCounter ()
	{
		if (gameType == 2 || gameType == 1) {
			if (currentPlayerTurnIndex < noOfPlayer - 1) {

				currentPlayerTurnIndex++;
				PlayerDiceTapHandlerRef.ResetPlayerDiceIndex (currentPlayerTurnIndex);

			} else if (currentPlayerTurnIndex == noOfPlayer - 1) {

				currentPlayerTurnIndex = 0;
				PlayerDiceTapHandlerRef.ResetPlayerDiceIndex (currentPlayerTurnIndex);

			}

			if (CheckIfAnyPlayerWon (currentPlayerTurnIndex)) {
				ManagePlayerCounter ();
			}
		}
	}



	/// <summary>
	/// Throws for the current seat and tracks runs: a count of 8 or 4 increases that seat's
	/// counter, and any other count sets it to zero. For example, 8 then 8 gives diceEight 2, so
	/// the throw is replaced by TalbeNoUtilities.GetFixedArrayOfCowry and both counters reset. By
	/// contrast, 8 then 4 gives diceEight 0 and diceFour 1, and the throw is not replaced.
	/// </summary>
	IEnumerator DiceFaceGeneration ()
	{
		currentCowryFaceArray = TalbeNoUtilities.GetRandomArrayOfCowry ();

		if (TalbeNoUtilities.GetCountOfCowryFromIntArrays (currentCowryFaceArray) == 8) {
			diceEight [currentPlayerTurnIndex]++;
		} else {
			diceEight [currentPlayerTurnIndex] = 0;
		}

		if (TalbeNoUtilities.GetCountOfCowryFromIntArrays (currentCowryFaceArray) == 4) {
			diceFour [currentPlayerTurnIndex]++;
		} else {
			diceFour [currentPlayerTurnIndex] = 0;
		}

		if (diceEight [currentPlayerTurnIndex] == 2 || diceFour [currentPlayerTurnIndex] == 2) {
			currentCowryFaceArray = TalbeNoUtilities.GetFixedArrayOfCowry ();
			// Short pause before the replaced throw is applied; the counters reset only after it.
			yield return new WaitForSeconds (0.1f);
			diceEight [currentPlayerTurnIndex] = 0;
			diceFour [currentPlayerTurnIndex] = 0;
			StartCoroutine (ApplyThrownDice (currentCowryFaceArray, currentPlayerTurnIndex));
		} else {
			StartCoroutine (ApplyThrownDice (currentCowryFaceArray, currentPlayerTurnIndex));
		}
	}

	/// <summary>
	/// Only plays the animation for a received throw and then waits; nothing moves here.
	/// </summary>
	IEnumerator ApplyMplayerThrownDice (int[] cowryFaceArray, int playerTurnIndex)
	{
		UIManager.instance.PlayDiceAnimation (playerTurnIndex, cowryFaceArray);
		yield return new WaitForSeconds (0.7f);
	}

	// Apply thrown dice .........
	IEnumerator ApplyThrownDice (int[] cowryFaceArray, int playerTurnIndex)
	{
		// Once the game is over, a throw is dropped. Otherwise the throw is animated, with an
		// extra 0.7 s for mode 1 CPU seats so the highlight shows first. After 1 s the tokens that
		// can move are collected and start spinning. One candidate moves on its own and none
		// passes the turn. Several candidates wait for a tap, except on a mode 1 CPU seat, which
		// picks one here.
		if (UIManager.instance.gameOver) {
			yield return new WaitForSeconds (0.1f);

		} else {
			if (playerTurnIndex != 0 && gameType == 1) {
				UIManager.instance.PlayerHighlighter (playerTurnIndex);
				Debug.Log ("----------DELAY-----------");
				yield return new WaitForSeconds (0.7f);
			} else {
				UIManager.instance.PlayerHighlighter (playerTurnIndex);
			}
				
			UIManager.instance.PlayDiceAnimation (playerTurnIndex, cowryFaceArray);
			yield return new WaitForSeconds (1f);

			tempGO.Clear ();
			// Stops the chips an earlier throw set spinning before this throw's candidates are
			// marked.
			StopRotatingAllChips ();

			for (int i = 0; i < noOfKookri; i++) {
				// A token is a candidate only if it is out of its start box and
				// Player.GetMovableStatus accepts the count.
				if (players [playerTurnIndex] [i].GetComponent<Player> ().isOutOfStartBox
				                       && players [playerTurnIndex] [i].GetComponent<Player> ().GetMovableStatus (TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray))) {
					players [playerTurnIndex] [i].GetComponent<Player> ().StartRotatingChip ();
					tempGO.Add (players [playerTurnIndex] [i]);
				}
			}

			// A single candidate moves on its own offline. Online it does so only for the local
			// seat; for remote seats the move arrives as token data.
			if (tempGO.Count == 1) {
				
				if (gameType == 1 || gameType == 2) {
					// Offline Mode
					StartCoroutine (_MovePlayerBy (tempGO [0], TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray), playerTurnIndex, 58));
				} else if (gameType == 3 && playerTurnIndex == 0) {
					// Multiplayer Mode
					if (tempGO [0].GetComponent<Player> ().isOutOfStartBox) {
						// The local seat reports the token and its target index, which is the
						// count plus the current index; for example, a count of 3 from index 7
						// sends 10. Remote clients replay it through MultiplayerTokenDataRecived.
						MultiplayerManager.instance.SendTokenData (tempGO [0].GetComponent<Player> ().playerId, TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray) + tempGO [0].GetComponent<Player> ().GetPositionIndex ());
					}
					// The last argument limits steps only for networked seat 1 inside
					// _MovePlayerBy; local moves pass 58.
					StartCoroutine (_MovePlayerBy (tempGO [0], TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray), playerTurnIndex, 58));
				}


			} else if (tempGO.Count == 0) {
				// No candidate: PerformPlayersTurn runs after a short delay, and it still grants a
				// bonus throw for a count of 4 or 8. Remote seats in networked play schedule
				// nothing here.
				if (gameType == 3 && playerTurnIndex == 0) {
					Invoke ("PerformPlayersTurn", 0.05f);
				} else if (gameType == 1 || gameType == 2) {
					Invoke ("PerformPlayersTurn", 0.2f);
				}	
			
			} else if (tempGO.Count >= 2 && playerTurnIndex != 0 && gameType == 1) {
				// Logic for CPU only


				if (tempGO.Count == 2) {
					// CPU choice with two candidates: a token whose forecast lands on an opposing
					// token wins first. Otherwise the token with the strictly higher path index is
					// taken, and a tie goes to the first. If that token sits on square 4, 8, 12,
					// 17, 19, 21 or 23, or at index 52 or beyond, CanMoveOnSafePosition may pick
					// the other one. For example, candidates at 10 and 17 with a count of 3 and no
					// forecast hit pick 17, then switch to the token on 10, because 13 is none of
					// those squares and 10 is not one either.
					if (EnemyForecasting (tempGO [0], TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray))) {
						highPosGo = tempGO [0];
					} else if (EnemyForecasting (tempGO [1], TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray))) {
						highPosGo = tempGO [1];
					} else {
						if (tempGO [0].GetComponent<Player> ().GetPositionIndex () > tempGO [1].GetComponent<Player> ().GetPositionIndex ()) {
							highPosGo = tempGO [0];
						} else if (tempGO [1].GetComponent<Player> ().GetPositionIndex () > tempGO [0].GetComponent<Player> ().GetPositionIndex ()) {
							highPosGo = tempGO [1];
						} else {
							highPosGo = tempGO [0];
						}

						// Prefer a token that is still inside the start box
						for (int i = 0; i < tempGO.Count; i++) {
							if (!tempGO [i].GetComponent<Player> ().isOutOfStartBox) {
								highPosGo = tempGO [i];
							}
						}

						if (highPosGo.GetComponent<Player> ().GetPositionIndex () == 4
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 8
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 12
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 17
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 19
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 21
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 23
						    || IsOnGoalPositions (highPosGo)) {

							// CanMoveOnSafePosition removes highPosGo from tempGO, so after this
							// call the list no longer holds every candidate.
							highPosGo = CanMoveOnSafePosition (highPosGo, tempGO, TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray));
						}

					}
				} else if (tempGO.Count == 3) {
					// Three candidates follow the same order. Only a strict maximum index wins, so
					// positions 5, 9 and 9 fall back to tempGO[0], the token at 5.
					if (EnemyForecasting (tempGO [0], TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray))) {
						highPosGo = tempGO [0];
					} else if (EnemyForecasting (tempGO [1], TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray))) {
						highPosGo = tempGO [1];
					} else if (EnemyForecasting (tempGO [2], TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray))) {
						highPosGo = tempGO [2];
					} else {
						if (tempGO [0].GetComponent<Player> ().GetPositionIndex () > tempGO [1].GetComponent<Player> ().GetPositionIndex ()
						    && tempGO [0].GetComponent<Player> ().GetPositionIndex () > tempGO [2].GetComponent<Player> ().GetPositionIndex ()) {
							highPosGo = tempGO [0];
						} else if (tempGO [1].GetComponent<Player> ().GetPositionIndex () > tempGO [0].GetComponent<Player> ().GetPositionIndex ()
						           && tempGO [1].GetComponent<Player> ().GetPositionIndex () > tempGO [2].GetComponent<Player> ().GetPositionIndex ()) {
							highPosGo = tempGO [1];
						} else if (tempGO [2].GetComponent<Player> ().GetPositionIndex () > tempGO [0].GetComponent<Player> ().GetPositionIndex ()
						           && tempGO [2].GetComponent<Player> ().GetPositionIndex () > tempGO [1].GetComponent<Player> ().GetPositionIndex ()) {
							highPosGo = tempGO [2];
						} else {
							highPosGo = tempGO [0];
						}
						// Logic if high pos is off and on the same position
						for (int i = 0; i < tempGO.Count; i++) {
							if (!tempGO [i].GetComponent<Player> ().isOutOfStartBox) {
								highPosGo = tempGO [i];
							}
						}

						if (highPosGo.GetComponent<Player> ().GetPositionIndex () == 4
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 8
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 12
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 17
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 19
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 21
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 23
						    || IsOnGoalPositions (highPosGo)) {
							
							highPosGo = CanMoveOnSafePosition (highPosGo, tempGO, TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray));
						}
					}
				} else if (tempGO.Count == 4) {
					// Four candidates use the same order, with the strict maximum taken over all
					// four.
					if (EnemyForecasting (tempGO [0], TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray))) {
						highPosGo = tempGO [0];
					} else if (EnemyForecasting (tempGO [1], TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray))) {
						highPosGo = tempGO [1];
					} else if (EnemyForecasting (tempGO [2], TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray))) {
						highPosGo = tempGO [2];
					} else if (EnemyForecasting (tempGO [3], TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray))) {
						highPosGo = tempGO [3];
					} else {
						if (tempGO [0].GetComponent<Player> ().GetPositionIndex () > tempGO [1].GetComponent<Player> ().GetPositionIndex ()
						    && tempGO [0].GetComponent<Player> ().GetPositionIndex () > tempGO [2].GetComponent<Player> ().GetPositionIndex ()
						    && tempGO [0].GetComponent<Player> ().GetPositionIndex () > tempGO [3].GetComponent<Player> ().GetPositionIndex ()) {
							highPosGo = tempGO [0];
						} else if (tempGO [1].GetComponent<Player> ().GetPositionIndex () > tempGO [0].GetComponent<Player> ().GetPositionIndex ()
						           && tempGO [1].GetComponent<Player> ().GetPositionIndex () > tempGO [2].GetComponent<Player> ().GetPositionIndex ()
						           && tempGO [1].GetComponent<Player> ().GetPositionIndex () > tempGO [3].GetComponent<Player> ().GetPositionIndex ()) {
							highPosGo = tempGO [1];
						} else if (tempGO [2].GetComponent<Player> ().GetPositionIndex () > tempGO [0].GetComponent<Player> ().GetPositionIndex ()
						           && tempGO [2].GetComponent<Player> ().GetPositionIndex () > tempGO [1].GetComponent<Player> ().GetPositionIndex ()
						           && tempGO [2].GetComponent<Player> ().GetPositionIndex () > tempGO [3].GetComponent<Player> ().GetPositionIndex ()) {
							highPosGo = tempGO [2];
						} else if (tempGO [3].GetComponent<Player> ().GetPositionIndex () > tempGO [0].GetComponent<Player> ().GetPositionIndex ()
						           && tempGO [3].GetComponent<Player> ().GetPositionIndex () > tempGO [1].GetComponent<Player> ().GetPositionIndex ()
						           && tempGO [3].GetComponent<Player> ().GetPositionIndex () > tempGO [2].GetComponent<Player> ().GetPositionIndex ()) {
							highPosGo = tempGO [3];
						} else {
							highPosGo = tempGO [0];
						}
						// Logic if high pos is off and on the same position
						for (int i = 0; i < tempGO.Count; i++) {
							if (!tempGO [i].GetComponent<Player> ().isOutOfStartBox) {
								highPosGo = tempGO [i];
							}
						}

						if (highPosGo.GetComponent<Player> ().GetPositionIndex () == 4
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 8
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 12
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 17
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 19
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 21
						    || highPosGo.GetComponent<Player> ().GetPositionIndex () == 23
						    || IsOnGoalPositions (highPosGo)) {
							
							highPosGo = CanMoveOnSafePosition (highPosGo, tempGO, TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray));
						}
					}
				}
				// Each seat has four tokens, so the counts 2 to 4 above cover every case in which
				// this line runs.
				StartCoroutine (_MovePlayerBy (highPosGo, TalbeNoUtilities.GetCountOfCowryFromIntArrays (cowryFaceArray), playerTurnIndex, 58));
			}
		}
	}

	/// <summary>
	/// Moves a tapped token by the stored throw for the seat holding the turn, so it must run only
	/// while that throw is still current.
	/// </summary>
	public void PerformMyTurn (GameObject callingGO)
	{ // for player only. Called by Player Class script using SendMessageUpwards
		StartCoroutine (_MovePlayerBy (callingGO, TalbeNoUtilities.GetCountOfCowryFromIntArrays (currentCowryFaceArray), currentPlayerTurnIndex, 58));
	}

	/// <summary>
	/// Replays a remote move; both the step count and the target index come from the message.
	/// </summary>
	public void PerformMultiplayerTurn (GameObject callingGO, int multiplayerDiceFace, int playerTurnIndex, int recivedPosIndex)
	{
		StartCoroutine (_MovePlayerBy (callingGO, multiplayerDiceFace, playerTurnIndex, recivedPosIndex));
	}

	/// <summary>
	/// Walks a token one square per iteration: each step tweens it to
	/// playersPathPositions[seat][index] over 0.2 s and only then increases the index, so index n
	/// sits on path entry n-1. For example, from index 0 a count of 3 visits entries 0, 1 and 2 and
	/// ends at index 3. Each step waits 0.3 s, which is longer than both the tween and the hop in
	/// Anim, so scaling done after the loop is not overwritten.
	/// </summary>
	IEnumerator _MovePlayerBy (GameObject _gameObject, int _positionCount, int playerTurnIndex, int finalRecievedPosIndex)
	{
		StopRotatingAllChips ();

		for (int i = 0; i < _positionCount; i++) {
			// For networked seat 1 the loop stops stepping once the index reaches
			// finalRecievedPosIndex, and leftover iterations pass without waiting. For example,
			// from 7 toward 10 with a count of 5, the last two iterations do nothing.
			if (gameType == 3 && playerTurnIndex == 1) {
				if (finalRecievedPosIndex > _gameObject.GetComponent<Player> ().GetPositionIndex ()) {
					LeanTween.move (_gameObject, GlobalStorage.instance.playersPathPositions [playerTurnIndex] [_gameObject.GetComponent<Player> ().GetPositionIndex ()], 0.2f).setEase (LeanTweenType.easeInOutSine);
					// SOUND AND VIBRATION *******
					Anim (_gameObject);
					SoundsManager.instance.PlayPlayerStepSound ();
					// The step effect marks the square the token just left; at index 0 there is no
					// such square.
					if (_gameObject.GetComponent<Player> ().GetPositionIndex () != 0) {
						EffectsManager.instance.PlayPlayerStepEffect (GlobalStorage.instance.playerColors [playerTurnIndex], GlobalStorage.instance.playersPathPositions [playerTurnIndex] [_gameObject.GetComponent<Player> ().GetPositionIndex () - 1]);
					}
					// SOUND AND VIBRATION *******
					_gameObject.GetComponent<Player> ().SetPositionIndex (_gameObject.GetComponent<Player> ().GetPositionIndex () + 1);
					yield return new WaitForSeconds (0.3f);
				}
			} else {
				LeanTween.move (_gameObject, GlobalStorage.instance.playersPathPositions [playerTurnIndex] [_gameObject.GetComponent<Player> ().GetPositionIndex ()], 0.2f).setEase (LeanTweenType.easeInOutSine);
				// SOUND AND VIBRATION *******
				Anim (_gameObject);
				SoundsManager.instance.PlayPlayerStepSound ();
				if (_gameObject.GetComponent<Player> ().GetPositionIndex () != 0) {
					EffectsManager.instance.PlayPlayerStepEffect (GlobalStorage.instance.playerColors [playerTurnIndex], GlobalStorage.instance.playersPathPositions [playerTurnIndex] [_gameObject.GetComponent<Player> ().GetPositionIndex () - 1]);
				}
				// SOUND AND VIBRATION *******
				_gameObject.GetComponent<Player> ().SetPositionIndex (_gameObject.GetComponent<Player> ().GetPositionIndex () + 1);
				yield return new WaitForSeconds (0.3f);
			}
		}


		// Records where the token came to rest. ResetScaleOfAlonePlayers then undoes the shrinking
		// for tokens that no longer share a square.
		_gameObject.GetComponent<Player> ().SetBasePosition ();
		ResetScaleOfAlonePlayers ();

		// Index 24 is the final square. Networked local play always earns a bonus turn here.
		// Offline play earns one only if the seat still has tokens left, so a seat that has just
		// finished passes the turn.
		if (_gameObject.GetComponent<Player> ().GetPositionIndex () == 24) {
			EffectsManager.instance.PlayPlayerWinEffect (_gameObject.transform.position);
			SoundsManager.instance.PlayTokenEnterSound ();
			_gameObject.GetComponent<Player> ().isOnFinalPos = true;

			if (gameType == 3 && playerTurnIndex == 0) {
				isReachedOnFinalPosition = true;
			} else if (gameType == 2 || gameType == 1) {
				if (CheckIfAnyPlayerWon (playerTurnIndex)) {
					isReachedOnFinalPosition = false;
				} else {
					isReachedOnFinalPosition = true;
				}
			}

			// Counts the finished tokens of currentPlayerTurnIndex and announces a win.
			WinChecking ();
		}

		// Stacking or capture comes last, and SafePositionAlgoritham also schedules the next turn;
		// the tap flag is cleared only after that.
		SafePositionAlgoritham (_gameObject, _gameObject.GetComponent<Player> ().GetPositionIndex (), playerTurnIndex);
		isAnyPlayerTapped = false;
	}

	/// <summary>
	/// Locks local input during a turn that belongs to someone else or has timed out: chips stop
	/// spinning and both tap flags are cleared.
	/// </summary>
	public void PlayerTimeOut ()
	{
		StopRotatingAllChips ();
		isAnyPlayerTapped = false;
		isPlayerDiceTappable = false;
	}

	// RESET CHIP BASE ROTATION
	public void StopRotatingAllChips ()
	{
		// Covers every token of every seat, not just the current seat.
		for (int i = 0; i < noOfPlayer; i++) {
			for (int j = 0; j < noOfKookri; j++) {
				players [i] [j].GetComponent<Player> ().StopRotatingChip ();
			}
		}
	}


	/// <summary>
	/// Builds a new legacy clip on each call that scales the token's x and y from 0.8 to 1.1 and
	/// back over 0.2 s, matching the length of the step tween. The token needs an Animation
	/// component; the clip is added under its own name and played at once.
	/// </summary>
	public void Anim (GameObject goAnim)
	{
		Animation thisObject = goAnim.GetComponent<Animation> ();
		AnimationCurve toVerticalCurve;
		AnimationClip verticalClip = new AnimationClip ();
		verticalClip.legacy = true;
		Keyframe[] verticalKeys = new Keyframe[3];
		verticalKeys [0] = new Keyframe (0f, 0.8f);
		verticalKeys [1] = new Keyframe (0.1f, 1.1f);
		verticalKeys [2] = new Keyframe (0.2f, 0.8f);
		toVerticalCurve = new AnimationCurve (verticalKeys);
		verticalClip.SetCurve (string.Empty, typeof(Transform), "localScale.x", toVerticalCurve);
		verticalClip.SetCurve (string.Empty, typeof(Transform), "localScale.y", toVerticalCurve);
		thisObject.AddClip (verticalClip, verticalClip.name);
		thisObject.Play (verticalClip.name);
	}

	/// <summary>
	/// Resolves a finished move. On squares 4, 8, 12, 17, 19, 21 and 23, tokens of any seat with
	/// the same base position are stacked and nobody is captured. On other squares, opposing tokens
	/// there are sent home and same-seat tokens are stacked. Finally it schedules
	/// PerformPlayersTurn for offline play and for the local seat online; moves by remote seats
	/// schedule nothing.
	/// </summary>
	public void SafePositionAlgoritham (GameObject currentGO, int currentPositionIndex, int playerTurnIndex)
	{
		// At this point count <= 4
		List<GameObject> gameObjList = new List<GameObject> ();
		// Captured before any token is offset, so every placement below is relative to the
		// square's centre.
		Vector3 _posVector = currentGO.transform.position;
		float enemyKookriResetDelay = 0f;

		// Position checks use Unity's Vector3 ==, which tolerates tiny float differences.
		if (currentPositionIndex == 4 || currentPositionIndex == 8 || currentPositionIndex == 12 || currentPositionIndex == 17 || currentPositionIndex == 19 || currentPositionIndex == 21 || currentPositionIndex == 23) {
			for (int i = 0; i < noOfPlayer; i++) {
				for (int j = 0; j < noOfKookri; j++) {
					if (players [i] [j].name != currentGO.name
					    && players [i] [j].GetComponent<Player> ().isOutOfStartBox
					    && players [i] [j].GetComponent<Player> ().basePosition == currentGO.transform.position) {
						gameObjList.Add (players [i] [j]);
					}
				}
			}
			// Counts only the other tokens, so case n lays out n+1 tokens. Case 1 shrinks both
			// tokens to 0.5 and places them 0.07 to the right and left. Case 4 shrinks five tokens
			// to 0.4 at offsets 0, plus or minus 0.07 and plus or minus 0.17.
			// SetBasePositionBeforeChange runs before each offset. With no other token, or with
			// more than four, nothing is rearranged.
			switch (gameObjList.Count) {
			case 1:
				gameObjList [0].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				currentGO.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [0].GetComponent<Player> ().SetBasePositionBeforeChange ();
				currentGO.GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [0].transform.position = new Vector3 (_posVector.x + 0.07f, _posVector.y, _posVector.z);
				currentGO.transform.position = new Vector3 (_posVector.x - 0.07f, _posVector.y, _posVector.z);
				break;
			case 2:
				gameObjList [0].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [1].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				currentGO.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [0].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [1].GetComponent<Player> ().SetBasePositionBeforeChange ();
				currentGO.GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [0].transform.position = new Vector3 (_posVector.x + 0.1f, _posVector.y, _posVector.z);
				gameObjList [1].transform.position = new Vector3 (_posVector.x - 0.1f, _posVector.y, _posVector.z);
				currentGO.transform.position = new Vector3 (_posVector.x, _posVector.y, _posVector.z);
				break;
			case 3:
				gameObjList [0].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [1].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [2].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				currentGO.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [0].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [1].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [2].GetComponent<Player> ().SetBasePositionBeforeChange ();
				currentGO.GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [0].transform.position = new Vector3 (_posVector.x + 0.05f, _posVector.y, _posVector.z);
				gameObjList [1].transform.position = new Vector3 (_posVector.x - 0.05f, _posVector.y, _posVector.z);
				gameObjList [2].transform.position = new Vector3 (_posVector.x + 0.14f, _posVector.y, _posVector.z);
				currentGO.transform.position = new Vector3 (_posVector.x - 0.14f, _posVector.y, _posVector.z);
				break;
			case 4:
				gameObjList [0].transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				gameObjList [1].transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				gameObjList [2].transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				gameObjList [3].transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				currentGO.transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				gameObjList [0].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [1].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [2].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [3].GetComponent<Player> ().SetBasePositionBeforeChange ();
				currentGO.GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [0].transform.position = new Vector3 (_posVector.x + 0.07f, _posVector.y, _posVector.z);
				gameObjList [1].transform.position = new Vector3 (_posVector.x - 0.07f, _posVector.y, _posVector.z);
				gameObjList [2].transform.position = new Vector3 (_posVector.x + 0.17f, _posVector.y, _posVector.z);
				gameObjList [3].transform.position = new Vector3 (_posVector.x - 0.17f, _posVector.y, _posVector.z);
				currentGO.transform.position = new Vector3 (_posVector.x, _posVector.y, _posVector.z);
				break;
			}

		} else {
			
			for (int i = 0; i < noOfPlayer; i++) {
				for (int j = 0; j < noOfKookri; j++) {
					if (players [i] [j].name != currentGO.name) {
						//Enemy kookri kill logic
						if (players [i] [j].GetComponent<Player> ().basePosition == _posVector
						    && players [i] [j].GetComponent<Player> ().playerClass != currentGO.GetComponent<Player> ().playerClass) {

							// Gives the captured token time to travel home: half of 0.3 s per
							// square, so a token at index 10 gives 1.5 s. With several captures,
							// the last one scanned sets the delay.
							enemyKookriResetDelay = players [i] [j].GetComponent<Player> ().GetPositionIndex () * 0.3f * 0.5f;

							// ResetPlayer receives the captured token's seat and the capturing
							// seat.
							players [i] [j].GetComponent<Player> ().ResetPlayer (i, currentGO.GetComponent<Player> ().playerClass);
							// Online, only a capture made by the local seat earns a bonus turn;
							// offline every capture does.
							if (gameType == 3 && playerTurnIndex == 0) {
								isBeatByCurrentPlayer = true;
							} else if (gameType == 1 || gameType == 2) {
								isBeatByCurrentPlayer = true;
							}
						} else if (players [i] [j].GetComponent<Player> ().playerClass == currentGO.GetComponent<Player> ().playerClass
						           && players [i] [j].GetComponent<Player> ().isOutOfStartBox
						           && players [i] [j].GetComponent<Player> ().basePosition == currentGO.transform.position) {
							// On ordinary squares only tokens of the same seat are stacked.
							gameObjList.Add (players [i] [j]);
						}
					}
				}
			}
			// Uses the same layout table as the shared squares above.
			switch (gameObjList.Count) {
			case 1:
				gameObjList [0].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				currentGO.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [0].GetComponent<Player> ().SetBasePositionBeforeChange ();
				currentGO.GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [0].transform.position = new Vector3 (_posVector.x + 0.07f, _posVector.y, _posVector.z);
				currentGO.transform.position = new Vector3 (_posVector.x - 0.07f, _posVector.y, _posVector.z);
				break;
			case 2:
				gameObjList [0].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [1].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				currentGO.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [0].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [1].GetComponent<Player> ().SetBasePositionBeforeChange ();
				currentGO.GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [0].transform.position = new Vector3 (_posVector.x + 0.1f, _posVector.y, _posVector.z);
				gameObjList [1].transform.position = new Vector3 (_posVector.x - 0.1f, _posVector.y, _posVector.z);
				currentGO.transform.position = new Vector3 (_posVector.x, _posVector.y, _posVector.z);
				break;
			case 3:
				gameObjList [0].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [1].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [2].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				currentGO.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [0].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [1].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [2].GetComponent<Player> ().SetBasePositionBeforeChange ();
				currentGO.GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [0].transform.position = new Vector3 (_posVector.x + 0.05f, _posVector.y, _posVector.z);
				gameObjList [1].transform.position = new Vector3 (_posVector.x - 0.05f, _posVector.y, _posVector.z);
				gameObjList [2].transform.position = new Vector3 (_posVector.x + 0.14f, _posVector.y, _posVector.z);
				currentGO.transform.position = new Vector3 (_posVector.x - 0.14f, _posVector.y, _posVector.z);
				break;
			case 4:
				gameObjList [0].transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				gameObjList [1].transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				gameObjList [2].transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				gameObjList [3].transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				currentGO.transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				gameObjList [0].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [1].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [2].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [3].GetComponent<Player> ().SetBasePositionBeforeChange ();
				currentGO.GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [0].transform.position = new Vector3 (_posVector.x + 0.07f, _posVector.y, _posVector.z);
				gameObjList [1].transform.position = new Vector3 (_posVector.x - 0.07f, _posVector.y, _posVector.z);
				gameObjList [2].transform.position = new Vector3 (_posVector.x + 0.17f, _posVector.y, _posVector.z);
				gameObjList [3].transform.position = new Vector3 (_posVector.x - 0.17f, _posVector.y, _posVector.z);
				currentGO.transform.position = new Vector3 (_posVector.x, _posVector.y, _posVector.z);
				break;
			}
		}

		// A delay of exactly 0 means no capture, or a captured token at index 0, so the default
		// gap applies: 0.1 s online and 0.2 s offline. Invoke again depends on the method name
		// PerformPlayersTurn.
		if (gameType == 3 && playerTurnIndex == 0) {
			if (enemyKookriResetDelay == 0f) {
				Invoke ("PerformPlayersTurn", 0.1f);
			} else {
				Invoke ("PerformPlayersTurn", enemyKookriResetDelay);
			}
		} else if (gameType == 1 || gameType == 2) {
			if (enemyKookriResetDelay == 0f) {
				Invoke ("PerformPlayersTurn", 0.2f);
			} else {
				Invoke ("PerformPlayersTurn", enemyKookriResetDelay);
			}
		}

	}
		

	/// <summary>
	/// A seat wins when all noOfKookri tokens are flagged final. A local online winner is reported
	/// to the server, has its timer reset and sets isLiveUserWon. A remote online seat reaching
	/// this point sets only isUserWon, while offline modes show the win for any seat.
	/// </summary>
	public void WinChecking ()
	{
		int i = 0;
		for (int j = 0; j < noOfKookri; j++) {
			if (players [currentPlayerTurnIndex] [j].GetComponent<Player> ().isOnFinalPos) {
				i++;
			}
		}

		if (i == noOfKookri) {
			if (gameType == 3 && currentPlayerTurnIndex == 0) {// Multiplayer
				MultiplayerManager.instance.WinUserDataUpdateToServer (currentPlayerTurnIndex);
				LudoGameTimer.instance.ResetTimer ();
				UIManager.instance.Win (currentPlayerTurnIndex);
				UIManager.instance.isLiveUserWon = true; // Multiplayer win

			} else if (gameType != 3) {
				UIManager.instance.Win (currentPlayerTurnIndex);
			}
			isUserWon = true;
		}
	}

	/// <summary>
	/// True when every token of the seat is on the final square. ManagePlayerCounter uses it to
	/// skip finished seats, and _MovePlayerBy uses it to deny the finishing bonus.
	/// </summary>
	public bool CheckIfAnyPlayerWon (int playerIndex)
	{
		int _count = 0;
		for (int j = 0; j < noOfKookri; j++) {
			if (players [playerIndex] [j].GetComponent<Player> ().isOnFinalPos) {
				_count++;
			}
		}

		if (_count == noOfKookri) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// True when none of the seat's tokens has left its start box.
	/// </summary>
	public bool CheckIfAnyPlayersKookriIsInsideBlock (int playerIndex)
	{
		int _count = 0;
		for (int j = 0; j < noOfKookri; j++) {
			if (!players [playerIndex] [j].GetComponent<Player> ().isOutOfStartBox) {
				_count++;
			}
		}

		if (_count == noOfKookri) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Runs ScaleBackGameObjects on every token after each move so that tokens which left a stack
	/// return to full size.
	/// </summary>
	public void ResetScaleOfAlonePlayers ()
	{
		for (int i = 0; i < noOfPlayer; i++) {
			for (int j = 0; j < noOfKookri; j++) {
				ScaleBackGameObjects (players [i] [j], players [i] [j].GetComponent<Player> ().GetPositionIndex ());
			}
		}
	}

	/// <summary>
	/// Restores a token to scale 0.8 and to its base position when nothing else shares its square.
	/// On squares 4, 8, 12, 17, 19, 21 and 23 a token of any seat counts as sharing; elsewhere only
	/// a token of the same seat does. Only an x scale of exactly 0.5 is restored.
	/// </summary>
	public void ScaleBackGameObjects (GameObject currentGO, int currentPositionIndex)
	{
		List<GameObject> gameObjList = new List<GameObject> ();

		// For special positions ex "4, 8, 12, 17, 19, 21, 23".
		Vector3 _posVector = currentGO.transform.position;


		if (currentPositionIndex == 4 || currentPositionIndex == 8 || currentPositionIndex == 12 || currentPositionIndex == 17 || currentPositionIndex == 19 || currentPositionIndex == 21 || currentPositionIndex == 23) {
			for (int i = 0; i < noOfPlayer; i++) {
				for (int j = 0; j < noOfKookri; j++) {
					if (players [i] [j].name != currentGO.name
					    && players [i] [j].GetComponent<Player> ().isOutOfStartBox
					    && players [i] [j].GetComponent<Player> ().basePosition == currentGO.GetComponent<Player> ().basePosition) {
						gameObjList.Add (players [i] [j]);
					}
				}
			}
			if (gameObjList.Count == 0) {
				if (currentGO.transform.localScale.x == 0.5f) {
					currentGO.transform.localScale = new Vector3 (0.8f, 0.8f, 0f);
					currentGO.transform.position = currentGO.GetComponent<Player> ().basePosition;
				}
			}
		} else {

			for (int i = 0; i < noOfPlayer; i++) {
				for (int j = 0; j < noOfKookri; j++) {
					
					if (players [i] [j].name != currentGO.name
					    && players [i] [j].GetComponent<Player> ().playerClass == currentGO.GetComponent<Player> ().playerClass
					    && players [i] [j].GetComponent<Player> ().isOutOfStartBox
					    && players [i] [j].GetComponent<Player> ().basePosition == currentGO.GetComponent<Player> ().basePosition) {
						gameObjList.Add (players [i] [j]);
					}
				}
			}
			if (gameObjList.Count == 0) {

				if (currentGO.transform.localScale.x == 0.5f) {
					currentGO.transform.localScale = new Vector3 (0.8f, 0.8f, 0f);
					currentGO.transform.position = currentGO.GetComponent<Player> ().basePosition;
				}
			}
		}

	}

	/// <summary>
	/// CPU look-ahead: returns true when Player.ForecastPlayerPosition for the given count equals
	/// the current world position of an opposing token that is not on square 4, 8, 12, 17, 19, 21
	/// or 23. The mover itself is skipped by comparing names.
	/// </summary>
	public bool EnemyForecasting (GameObject _gameObject, int diceFace)
	{
		for (int i = 0; i < noOfPlayer; i++) {
			for (int j = 0; j < noOfKookri; j++) {
				if (players [i] [j].name != _gameObject.name &&
				    players [i] [j].GetComponent<Player> ().playerClass != _gameObject.GetComponent<Player> ().playerClass) {

					if (players [i] [j].GetComponent<Player> ().GetPositionIndex () == 4
					    || players [i] [j].GetComponent<Player> ().GetPositionIndex () == 8
					    || players [i] [j].GetComponent<Player> ().GetPositionIndex () == 12
					    || players [i] [j].GetComponent<Player> ().GetPositionIndex () == 17
					    || players [i] [j].GetComponent<Player> ().GetPositionIndex () == 19
					    || players [i] [j].GetComponent<Player> ().GetPositionIndex () == 21
					    || players [i] [j].GetComponent<Player> ().GetPositionIndex () == 23) {
						continue;
					} else {

						if (_gameObject.GetComponent<Player> ().ForecastPlayerPosition (diceFace) == players [i] [j].transform.position) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Revises the CPU pick when it sits on a shared square or in the goal (index 52 or more).
	/// First, any other candidate whose index plus the count lands on 4, 8, 12, 17, 19, 21 or 23 is
	/// returned; for example, index 13 with a count of 4 reaches 17. Otherwise _highPosGO is
	/// removed from goList, and the highest remaining candidate that is not itself on such a square
	/// or in the goal is taken, trying the others in list order next. If every remaining candidate
	/// is protected, _highPosGO stays.
	/// </summary>
	public GameObject CanMoveOnSafePosition (GameObject _highPosGO, List<GameObject> goList, int diceFace)
	{
		for (int i = 0; i < goList.Count; i++) {
			if (_highPosGO.name != goList [i].name) {
				if (goList [i].GetComponent<Player> ().GetPositionIndex () + diceFace == 4
				    || goList [i].GetComponent<Player> ().GetPositionIndex () + diceFace == 8
				    || goList [i].GetComponent<Player> ().GetPositionIndex () + diceFace == 12
				    || goList [i].GetComponent<Player> ().GetPositionIndex () + diceFace == 17
				    || goList [i].GetComponent<Player> ().GetPositionIndex () + diceFace == 19
				    || goList [i].GetComponent<Player> ().GetPositionIndex () + diceFace == 21
				    || goList [i].GetComponent<Player> ().GetPositionIndex () + diceFace == 23

				    ) {
					return goList [i];
				}
			}
		}

		if (goList.Count == 2) {

			// Removes the pick from the caller's list; ApplyThrownDice passes tempGO itself.
			goList.Remove (_highPosGO);

			if (goList [0].GetComponent<Player> ().GetPositionIndex () == 4
			    || goList [0].GetComponent<Player> ().GetPositionIndex () == 8
			    || goList [0].GetComponent<Player> ().GetPositionIndex () == 12
			    || goList [0].GetComponent<Player> ().GetPositionIndex () == 17
			    || goList [0].GetComponent<Player> ().GetPositionIndex () == 19
			    || goList [0].GetComponent<Player> ().GetPositionIndex () == 21
			    || goList [0].GetComponent<Player> ().GetPositionIndex () == 23
			    || IsOnGoalPositions (goList [0])) {
				return _highPosGO;
			} else {
				return goList [0];
			}
		} else if (goList.Count == 3) {
			goList.Remove (_highPosGO);
			// Equal indices match neither branch and fall through to the final return of
			// _highPosGO.
			if (goList [0].GetComponent<Player> ().GetPositionIndex () > goList [1].GetComponent<Player> ().GetPositionIndex ()) {
				if (goList [0].GetComponent<Player> ().GetPositionIndex () == 4
				    || goList [0].GetComponent<Player> ().GetPositionIndex () == 8
				    || goList [0].GetComponent<Player> ().GetPositionIndex () == 12
				    || goList [0].GetComponent<Player> ().GetPositionIndex () == 17
				    || goList [0].GetComponent<Player> ().GetPositionIndex () == 19
				    || goList [0].GetComponent<Player> ().GetPositionIndex () == 21
				    || goList [0].GetComponent<Player> ().GetPositionIndex () == 23
				    || IsOnGoalPositions (goList [0])) {
					if (goList [1].GetComponent<Player> ().GetPositionIndex () == 4
					    || goList [1].GetComponent<Player> ().GetPositionIndex () == 8
					    || goList [1].GetComponent<Player> ().GetPositionIndex () == 12
					    || goList [1].GetComponent<Player> ().GetPositionIndex () == 17
					    || goList [1].GetComponent<Player> ().GetPositionIndex () == 19
					    || goList [1].GetComponent<Player> ().GetPositionIndex () == 21
					    || goList [1].GetComponent<Player> ().GetPositionIndex () == 23
					    || IsOnGoalPositions (goList [1])) {
						return _highPosGO;
					} else {
						return goList [1];
					}
				} else {
					return goList [0];
				}
			} else if (goList [1].GetComponent<Player> ().GetPositionIndex () > goList [0].GetComponent<Player> ().GetPositionIndex ()) {
				if (goList [1].GetComponent<Player> ().GetPositionIndex () == 4
				    || goList [1].GetComponent<Player> ().GetPositionIndex () == 8
				    || goList [1].GetComponent<Player> ().GetPositionIndex () == 12
				    || goList [1].GetComponent<Player> ().GetPositionIndex () == 17
				    || goList [1].GetComponent<Player> ().GetPositionIndex () == 19
				    || goList [1].GetComponent<Player> ().GetPositionIndex () == 21
				    || goList [1].GetComponent<Player> ().GetPositionIndex () == 23
				    || IsOnGoalPositions (goList [1])) {
					if (goList [0].GetComponent<Player> ().GetPositionIndex () == 4
					    || goList [0].GetComponent<Player> ().GetPositionIndex () == 8
					    || goList [0].GetComponent<Player> ().GetPositionIndex () == 12
					    || goList [0].GetComponent<Player> ().GetPositionIndex () == 17
					    || goList [0].GetComponent<Player> ().GetPositionIndex () == 19
					    || goList [0].GetComponent<Player> ().GetPositionIndex () == 21
					    || goList [0].GetComponent<Player> ().GetPositionIndex () == 23
					    || IsOnGoalPositions (goList [0])) {
						return _highPosGO;
					} else {
						return goList [0];
					}
				} else {
					return goList [1];
				}
			}
		} else if (goList.Count == 4) {
			goList.Remove (_highPosGO);
			// Among the three remaining candidates only a strict maximum starts the search;
			// without one, the original pick is kept.
			if (goList [0].GetComponent<Player> ().GetPositionIndex () > goList [1].GetComponent<Player> ().GetPositionIndex ()
			    && goList [0].GetComponent<Player> ().GetPositionIndex () > goList [2].GetComponent<Player> ().GetPositionIndex ()) {

				if (goList [0].GetComponent<Player> ().GetPositionIndex () == 4
				    || goList [0].GetComponent<Player> ().GetPositionIndex () == 8
				    || goList [0].GetComponent<Player> ().GetPositionIndex () == 12
				    || goList [0].GetComponent<Player> ().GetPositionIndex () == 17
				    || goList [0].GetComponent<Player> ().GetPositionIndex () == 19
				    || goList [0].GetComponent<Player> ().GetPositionIndex () == 21
				    || goList [0].GetComponent<Player> ().GetPositionIndex () == 23
				    || IsOnGoalPositions (goList [0])) {
					if (goList [1].GetComponent<Player> ().GetPositionIndex () == 4
					    || goList [1].GetComponent<Player> ().GetPositionIndex () == 8
					    || goList [1].GetComponent<Player> ().GetPositionIndex () == 12
					    || goList [1].GetComponent<Player> ().GetPositionIndex () == 17
					    || goList [1].GetComponent<Player> ().GetPositionIndex () == 19
					    || goList [1].GetComponent<Player> ().GetPositionIndex () == 21
					    || goList [1].GetComponent<Player> ().GetPositionIndex () == 23
					    || IsOnGoalPositions (goList [1])) {
						if (goList [2].GetComponent<Player> ().GetPositionIndex () == 4
						    || goList [2].GetComponent<Player> ().GetPositionIndex () == 8
						    || goList [2].GetComponent<Player> ().GetPositionIndex () == 12
						    || goList [2].GetComponent<Player> ().GetPositionIndex () == 17
						    || goList [2].GetComponent<Player> ().GetPositionIndex () == 19
						    || goList [2].GetComponent<Player> ().GetPositionIndex () == 21
						    || goList [2].GetComponent<Player> ().GetPositionIndex () == 23
						    || IsOnGoalPositions (goList [2])) {
							return _highPosGO;
						} else {
							return goList [2];
						}
					} else {
						return goList [1];
					}
				} else {
					return goList [0];
				}

			} else if (goList [1].GetComponent<Player> ().GetPositionIndex () > goList [0].GetComponent<Player> ().GetPositionIndex ()
			           && goList [1].GetComponent<Player> ().GetPositionIndex () > goList [2].GetComponent<Player> ().GetPositionIndex ()) {

				if (goList [1].GetComponent<Player> ().GetPositionIndex () == 4
				    || goList [1].GetComponent<Player> ().GetPositionIndex () == 8
				    || goList [1].GetComponent<Player> ().GetPositionIndex () == 12
				    || goList [1].GetComponent<Player> ().GetPositionIndex () == 17
				    || goList [1].GetComponent<Player> ().GetPositionIndex () == 19
				    || goList [1].GetComponent<Player> ().GetPositionIndex () == 21
				    || goList [1].GetComponent<Player> ().GetPositionIndex () == 23
				    || IsOnGoalPositions (goList [1])) {
					if (goList [2].GetComponent<Player> ().GetPositionIndex () == 4
					    || goList [2].GetComponent<Player> ().GetPositionIndex () == 8
					    || goList [2].GetComponent<Player> ().GetPositionIndex () == 12
					    || goList [2].GetComponent<Player> ().GetPositionIndex () == 17
					    || goList [2].GetComponent<Player> ().GetPositionIndex () == 19
					    || goList [2].GetComponent<Player> ().GetPositionIndex () == 21
					    || goList [2].GetComponent<Player> ().GetPositionIndex () == 23
					    || IsOnGoalPositions (goList [2])) {
						if (goList [0].GetComponent<Player> ().GetPositionIndex () == 4
						    || goList [0].GetComponent<Player> ().GetPositionIndex () == 8
						    || goList [0].GetComponent<Player> ().GetPositionIndex () == 12
						    || goList [0].GetComponent<Player> ().GetPositionIndex () == 17
						    || goList [0].GetComponent<Player> ().GetPositionIndex () == 19
						    || goList [0].GetComponent<Player> ().GetPositionIndex () == 21
						    || goList [0].GetComponent<Player> ().GetPositionIndex () == 23
						    || IsOnGoalPositions (goList [0])) {
							return _highPosGO;
						} else {
							return goList [0];
						}
					} else {
						return goList [2];
					}
				} else {
					return goList [1];
				}

			} else if (goList [2].GetComponent<Player> ().GetPositionIndex () > goList [0].GetComponent<Player> ().GetPositionIndex ()
			           && goList [2].GetComponent<Player> ().GetPositionIndex () > goList [1].GetComponent<Player> ().GetPositionIndex ()) {

				if (goList [2].GetComponent<Player> ().GetPositionIndex () == 4
				    || goList [2].GetComponent<Player> ().GetPositionIndex () == 8
				    || goList [2].GetComponent<Player> ().GetPositionIndex () == 12
				    || goList [2].GetComponent<Player> ().GetPositionIndex () == 17
				    || goList [2].GetComponent<Player> ().GetPositionIndex () == 19
				    || goList [2].GetComponent<Player> ().GetPositionIndex () == 21
				    || goList [2].GetComponent<Player> ().GetPositionIndex () == 23
				    || IsOnGoalPositions (goList [2])) {
					if (goList [0].GetComponent<Player> ().GetPositionIndex () == 4
					    || goList [0].GetComponent<Player> ().GetPositionIndex () == 8
					    || goList [0].GetComponent<Player> ().GetPositionIndex () == 12
					    || goList [0].GetComponent<Player> ().GetPositionIndex () == 17
					    || goList [0].GetComponent<Player> ().GetPositionIndex () == 19
					    || goList [0].GetComponent<Player> ().GetPositionIndex () == 21
					    || goList [0].GetComponent<Player> ().GetPositionIndex () == 23
					    || IsOnGoalPositions (goList [0])) {
						if (goList [1].GetComponent<Player> ().GetPositionIndex () == 4
						    || goList [1].GetComponent<Player> ().GetPositionIndex () == 8
						    || goList [1].GetComponent<Player> ().GetPositionIndex () == 12
						    || goList [1].GetComponent<Player> ().GetPositionIndex () == 17
						    || goList [1].GetComponent<Player> ().GetPositionIndex () == 19
						    || goList [1].GetComponent<Player> ().GetPositionIndex () == 21
						    || goList [1].GetComponent<Player> ().GetPositionIndex () == 23
						    || IsOnGoalPositions (goList [1])) {
							return _highPosGO;
						} else {
							return goList [1];
						}
					} else {
						return goList [0];
					}
				} else {
					return goList [2];
				}

			} else {
				return _highPosGO;
			}
		}

		return _highPosGO;
	}

	/// <summary>
	/// Indices 52 and above count as goal squares for the CPU choice.
	/// </summary>
	public bool IsOnGoalPositions (GameObject _go)
	{
		if (_go.GetComponent<Player> ().GetPositionIndex () >= 52) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Counts the seat's tokens at index 0 and only writes a log line when all of them are there;
	/// no token is moved.
	/// </summary>
	public void ResetPlayerToInitialBasePosition (int playerID)
	{
		int _count = 0;
		for (int j = 0; j < noOfKookri; j++) {
			if (players [playerID] [j].GetComponent<Player> ().GetPositionIndex () == 0) {
				_count++;
			}
		}
		if (_count == noOfKookri) {
			Debug.Log (playerID + "All  at base pos");
		}
	}

	/// <summary>
	/// Rebuilds stacks for one token without capturing anyone or scheduling a turn;
	/// RecoverPlayersPosition uses it after restoring the board. Opposing tokens on an ordinary
	/// square are skipped rather than sent home.
	/// </summary>
	public void MultiplayerSafePositionAlgoritham (GameObject currentGO, int currentPositionIndex)
	{
		// At this point count <= 4
		List<GameObject> gameObjList = new List<GameObject> ();
		Vector3 _posVector = currentGO.transform.position;

		if (currentPositionIndex == 4 || currentPositionIndex == 8 || currentPositionIndex == 12 || currentPositionIndex == 17 || currentPositionIndex == 19 || currentPositionIndex == 21 || currentPositionIndex == 23) {
			for (int i = 0; i < noOfPlayer; i++) {
				for (int j = 0; j < noOfKookri; j++) {
					if (players [i] [j].name != currentGO.name
					    && players [i] [j].GetComponent<Player> ().isOutOfStartBox
					    && players [i] [j].GetComponent<Player> ().basePosition == currentGO.transform.position) {
						gameObjList.Add (players [i] [j]);
					}
				}
			}
			// Same layout table as in SafePositionAlgoritham.
			switch (gameObjList.Count) {
			case 1:
				gameObjList [0].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				currentGO.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [0].GetComponent<Player> ().SetBasePositionBeforeChange ();
				currentGO.GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [0].transform.position = new Vector3 (_posVector.x + 0.07f, _posVector.y, _posVector.z);
				currentGO.transform.position = new Vector3 (_posVector.x - 0.07f, _posVector.y, _posVector.z);
				break;
			case 2:
				gameObjList [0].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [1].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				currentGO.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [0].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [1].GetComponent<Player> ().SetBasePositionBeforeChange ();
				currentGO.GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [0].transform.position = new Vector3 (_posVector.x + 0.1f, _posVector.y, _posVector.z);
				gameObjList [1].transform.position = new Vector3 (_posVector.x - 0.1f, _posVector.y, _posVector.z);
				currentGO.transform.position = new Vector3 (_posVector.x, _posVector.y, _posVector.z);
				break;
			case 3:
				gameObjList [0].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [1].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [2].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				currentGO.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [0].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [1].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [2].GetComponent<Player> ().SetBasePositionBeforeChange ();
				currentGO.GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [0].transform.position = new Vector3 (_posVector.x + 0.05f, _posVector.y, _posVector.z);
				gameObjList [1].transform.position = new Vector3 (_posVector.x - 0.05f, _posVector.y, _posVector.z);
				gameObjList [2].transform.position = new Vector3 (_posVector.x + 0.14f, _posVector.y, _posVector.z);
				currentGO.transform.position = new Vector3 (_posVector.x - 0.14f, _posVector.y, _posVector.z);
				break;
			case 4:
				gameObjList [0].transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				gameObjList [1].transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				gameObjList [2].transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				gameObjList [3].transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				currentGO.transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				gameObjList [0].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [1].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [2].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [3].GetComponent<Player> ().SetBasePositionBeforeChange ();
				currentGO.GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [0].transform.position = new Vector3 (_posVector.x + 0.07f, _posVector.y, _posVector.z);
				gameObjList [1].transform.position = new Vector3 (_posVector.x - 0.07f, _posVector.y, _posVector.z);
				gameObjList [2].transform.position = new Vector3 (_posVector.x + 0.17f, _posVector.y, _posVector.z);
				gameObjList [3].transform.position = new Vector3 (_posVector.x - 0.17f, _posVector.y, _posVector.z);
				currentGO.transform.position = new Vector3 (_posVector.x, _posVector.y, _posVector.z);
				break;
			}

		} else {

			for (int i = 0; i < noOfPlayer; i++) {
				for (int j = 0; j < noOfKookri; j++) {
					if (players [i] [j].name != currentGO.name) {
						// Enemy kookri on the same square is left alone here
						if (players [i] [j].GetComponent<Player> ().basePosition == _posVector 
						    && players [i] [j].GetComponent<Player> ().playerClass != currentGO.GetComponent<Player> ().playerClass) {
							continue;
						} else if (players [i] [j].GetComponent<Player> ().playerClass == currentGO.GetComponent<Player> ().playerClass
						           && players [i] [j].GetComponent<Player> ().isOutOfStartBox
						           && players [i] [j].GetComponent<Player> ().basePosition == currentGO.transform.position) {
							gameObjList.Add (players [i] [j]);
						}
					}
				}
			}
			switch (gameObjList.Count) {
			case 1:
				gameObjList [0].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				currentGO.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [0].GetComponent<Player> ().SetBasePositionBeforeChange ();
				currentGO.GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [0].transform.position = new Vector3 (_posVector.x + 0.07f, _posVector.y, _posVector.z);
				currentGO.transform.position = new Vector3 (_posVector.x - 0.07f, _posVector.y, _posVector.z);
				break;
			case 2:
				gameObjList [0].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [1].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				currentGO.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [0].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [1].GetComponent<Player> ().SetBasePositionBeforeChange ();
				currentGO.GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [0].transform.position = new Vector3 (_posVector.x + 0.1f, _posVector.y, _posVector.z);
				gameObjList [1].transform.position = new Vector3 (_posVector.x - 0.1f, _posVector.y, _posVector.z);
				currentGO.transform.position = new Vector3 (_posVector.x, _posVector.y, _posVector.z);
				break;
			case 3:
				gameObjList [0].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [1].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [2].transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				currentGO.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				gameObjList [0].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [1].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [2].GetComponent<Player> ().SetBasePositionBeforeChange ();
				currentGO.GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [0].transform.position = new Vector3 (_posVector.x + 0.05f, _posVector.y, _posVector.z);
				gameObjList [1].transform.position = new Vector3 (_posVector.x - 0.05f, _posVector.y, _posVector.z);
				gameObjList [2].transform.position = new Vector3 (_posVector.x + 0.14f, _posVector.y, _posVector.z);
				currentGO.transform.position = new Vector3 (_posVector.x - 0.14f, _posVector.y, _posVector.z);
				break;
			case 4:
				gameObjList [0].transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				gameObjList [1].transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				gameObjList [2].transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				gameObjList [3].transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				currentGO.transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				gameObjList [0].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [1].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [2].GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [3].GetComponent<Player> ().SetBasePositionBeforeChange ();
				currentGO.GetComponent<Player> ().SetBasePositionBeforeChange ();
				gameObjList [0].transform.position = new Vector3 (_posVector.x + 0.07f, _posVector.y, _posVector.z);
				gameObjList [1].transform.position = new Vector3 (_posVector.x - 0.07f, _posVector.y, _posVector.z);
				gameObjList [2].transform.position = new Vector3 (_posVector.x + 0.17f, _posVector.y, _posVector.z);
				gameObjList [3].transform.position = new Vector3 (_posVector.x - 0.17f, _posVector.y, _posVector.z);
				currentGO.transform.position = new Vector3 (_posVector.x, _posVector.y, _posVector.z);
				break;
			}
		}
	}

	/// <summary>
	/// Returns four independent values, each 0 or 1, because Random.Range with ints excludes the
	/// upper bound.
	/// </summary>
	public int[] ThrowCowry ()
	{
		int[] throwCountArray = new int[4];
		for (int i = 0; i < throwCountArray.Length; i++) {
			throwCountArray [i] = Random.Range (0, 2);
		}
		return throwCountArray;
	}

	/// <summary>
	/// The count is the number of zeros, except that four ones count as 8. For example, {0,1,0,1}
	/// gives 2, {0,0,0,0} gives 4 and {1,1,1,1} gives 8. Each call writes the result to the log.
	/// </summary>
	public int GetCountOfCowry (int[] thrownCowry)
	{
		int count = 0;
		int count8 = 0;
		for (int i = 0; i < thrownCowry.Length; i++) {
			if (thrownCowry [i] == 0) {
				count++;
			} else {
				count8++;
			}
		}
		if (count8 == 4) {
			Debug.Log ("COUNT = " + "8");
			return 8;
		} else {
			Debug.Log ("COUNT = " + count);
			return count;
		}
	}

	/// <summary>
	/// Visits every token, and each call rescans the whole seat, so each seat is processed once per
	/// token. Later passes change nothing, because the scale is already 1 after the first.
	/// </summary>
	public void ResetScalePlayerAtInitialPosition ()
	{
		for (int i = 0; i < noOfPlayer; i++) {
			for (int j = 0; j < noOfKookri; j++) {
				ResetScaledPlayerAtInitialPosition (players [i] [j].GetComponent<Player> ().playerClass, players [i] [j].GetComponent<Player> ().playerId);
			}
		}
	}

	/// <summary>
	/// Tokens at index 0 that are still shrunk get Player.ResetPosition and a scale of 1; the scan
	/// does not use playerId.
	/// </summary>
	public void ResetScaledPlayerAtInitialPosition (int playerClass, int playerId)
	{
		for (int i = 0; i < noOfKookri; i++) {
			if (players [playerClass] [i].GetComponent<Player> ().GetPositionIndex () == 0) {
				if (players [playerClass] [i].transform.localScale.x < 1f) {
					Debug.Log ("CALTEFEN " + players [playerClass] [i].name);
					players [playerClass] [i].GetComponent<Player> ().ResetPosition ();
					players [playerClass] [i].transform.localScale = new Vector3 (1f, 1f, 1f);
				}
			}
		}
	}

	/// <summary>
	/// Applies a remote token move. The timer restarts, and the token with the matching playerId in
	/// seat turnIndex moves by tokenValue minus its index; for example, index 7 and tokenValue 10
	/// give 3 steps ending at 10.
	/// </summary>
	public void MultiplayerTokenDataRecived (int turnIndex, int tokenId, int diceFace, int tokenValue)
	{
		LudoGameTimer.instance.RestartTimer ();

		for (int i = 0; i < noOfKookri; i++) {
			if (players [turnIndex] [i].GetComponent<Player> ().playerId == tokenId) {
				PerformMultiplayerTurn (players [turnIndex] [i], (tokenValue - players [turnIndex] [i].GetComponent<Player> ().GetPositionIndex ()), turnIndex, tokenValue);
			}
		}
	}

	/// <summary>
	/// Rebuilds the whole board from a snapshot indexed by room player, which currentPlayerTurnMap
	/// maps to local seats as in LoadRoomPlayersDP. Each value is -1 for a token at home or a path
	/// index of 1 or more. Index n is placed on path entry n-1, so 5 goes to entry 4, and 24 also
	/// marks the token final. updatedPos needs noOfPlayer rows of noOfKookri values each.
	/// </summary>
	public void RecoverPlayersPosition (int[][] updatedPos, int peerID)
	{
		for (int i = 0; i < noOfPlayer; i++) {
			int index = System.Array.IndexOf (MultiplayerManager.instance.currentPlayerTurnMap, i);
			Debug.Log ("INDEX_SIZE =" + index);
			Debug.Log ("NO._OF_PLAYERS =" + noOfPlayer);
			Debug.Log ("NO._OF_KOOKRI =" + noOfKookri);
			for (int j = 0; j < noOfKookri; j++) {
				if (updatedPos [i] [j] == -1) {
					players [index] [j].transform.position = GlobalStorage.instance.playerPositions [index] [j];
					players [index] [j].GetComponent<Player> ().SetPositionIndex (0);
					players [index] [j].GetComponent<Player> ().isOnSafePosition = false;
					players [index] [j].GetComponent<Player> ().isOutOfStartBox = true;
				} else {
					players [index] [j].transform.position = GlobalStorage.instance.playersPathPositions [index] [updatedPos [i] [j] - 1];
					players [index] [j].GetComponent<Player> ().SetPositionIndex (updatedPos [i] [j]);
					if (updatedPos [i] [j] == 24) {
						players [index] [j].GetComponent<Player> ().isOnFinalPos = true;
					}
				}
				// Base positions are set before the stacks are rebuilt, because both stacking
				// passes compare base positions.
				players [index] [j].GetComponent<Player> ().SetBasePosition ();
			}
		}
		// Undoes old shrinking first, then re-stacks every token against the restored board.
		ResetScaleOfAlonePlayers ();
		for (int i = 0; i < noOfPlayer; i++) {
			for (int j = 0; j < noOfKookri; j++) {
				MultiplayerSafePositionAlgoritham (players [i] [j], players [i] [j].GetComponent<Player> ().GetPositionIndex ());
			}
		}
	}

	// To make Timout cowry
	public void SetTimeoutIndicater (int index, int value)
	{
		// Colours the first value markers red. value must not exceed the marker's child count, and
		// this method never turns markers back.
		for (int i = 0; i < value; i++) {
			timeoutIndicater [index].transform.GetChild (i).gameObject.GetComponent<Image> ().color = Color.red;
		}
	}

	public void ShowTimeOutMessage (int index)
	{
		// Only the local seat sees the message. It is created under _parentForPrefab without
		// keeping its world position, springs to scale one over 1 s, and is destroyed after 1.5 s.
		if (index == 0) {
			GameObject _timeoutMsg = Instantiate (_timoutPrefab, Vector3.zero, Quaternion.identity);
			_timeoutMsg.transform.SetParent (_parentForPrefab, false);
			LeanTween.scale (_timeoutMsg.GetComponent<RectTransform> (), Vector3.one, 1f).setEase (LeanTweenType.easeOutElastic);
			Destroy (_timeoutMsg, 1.5f);
		}
	}

	/// <summary>
	/// Shows the leave notice first, then resets every token of that seat through
	/// Player.ResetPlayerOnLeft.
	/// </summary>
	public void UserLeft (int playerIndex, bool isManuallyLeft, int peerID)
	{
		UIManager.instance.Left (playerIndex, isManuallyLeft);
		ResetLeftPlayer (playerIndex);
	}

	public void ResetLeftPlayer (int playerIndex)
	{
		for (int i = 0; i < noOfKookri; i++) {
			players [playerIndex] [i].GetComponent<Player> ().ResetPlayerOnLeft ();
		}
	}

}
