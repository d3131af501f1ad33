/*
 * Holds the board layout and each seat's colour set-up, and exposes itself through the static
 * instance. On Awake it reads the chosen colour letter from PlayerPrefs. That letter picks which
 * colour array is copied into playerColors and which seat rotation goes into cowryTableColorIndex.
 * When NoOfPlayers is 2, the start and path tables are overwritten with variants whose seats 1 and
 * 2 are swapped. The colour set-up is then redone from the two-player arrays, so the four-player
 * selection always runs first and is overwritten.
 */
using UnityEngine;

public class GlobalStorage : MonoBehaviour {
    /// <summary>
    /// Colour set read elsewhere. It starts with the inspector values and is then overwritten in
    /// place by the selection methods, so it must be at least as long as whichever source array is
    /// copied in, or Array.Copy throws.
    /// </summary>
    public Color[] playerColors;
    /// <summary>
    /// Two-player colour source used when the chosen letter is "R".
    /// </summary>
    public Color[] tempplayerColors;

    /// <summary>
    /// Colour sources for the "B", "G" and "Y" letters: the plain ones serve four-player mode and
    /// the temp ones further down serve two-player mode.
    /// </summary>
    public Color[] BplayerColors;
    public Color[] GplayerColors;
    public Color[] YplayerColors;
    public Color[] BtempplayerColors;
    public Color[] GtempplayerColors;
    public Color[] YtempplayerColors;

    /// <summary>
    /// Holds the GlobalStorage whose Awake ran last; code reading it before then gets whatever it
    /// held earlier.
    /// </summary>
    public static GlobalStorage instance;

    // player starting position
    public Vector3[][] playerPositions =
{
	new Vector3[]
	{
		new Vector3(-0.249f,-1.459f,0f),
		new Vector3(0.002f,-1.212f,0f),
		new Vector3(0.252f,-1.459f,0f),
		new Vector3(0.001f,-1.716f,0f),
	},
	new Vector3[]
	{
		new Vector3(1.221f,0.01399997f,0f),
		new Vector3(1.472f,0.261f,0f),
		new Vector3(1.722f,0.01399997f,0f),
		new Vector3(1.471f,-0.243f,0f),
	},
	new Vector3[]
	{
		new Vector3(-0.2509999f,1.474f,0f),
		new Vector3(0f,1.721f,0f),
		new Vector3(0.25f,1.474f,0f),
		new Vector3(-0.0009999373f,1.217f,0f),
	},
	new Vector3[]
	{
		new Vector3(-1.724f,0.001000077f,0f),
		new Vector3(-1.473f,0.248f,0f),
		new Vector3(-1.223f,0.001000077f,0f),
		new Vector3(-1.474f,-0.2559999f,0f),
	}
 };

    // player path positions
    public Vector3[][] playersPathPositions =
{
	new Vector3[]
	{
		new Vector3(0.738f,-1.455f,0f),
		new Vector3(1.478f,-1.455f,0),
		new Vector3(1.478f,-0.731f,0),
		new Vector3(1.472f,0.023f,0),
		new Vector3(1.472f,0.743f,0),
		new Vector3(1.472f,1.455f,0),
		new Vector3(0.735f,1.455f,0),
		new Vector3(-0.009f,1.455f,0),
		new Vector3(-0.72f,1.455f,0),
		new Vector3(-1.465f,1.455f,0),
		new Vector3(-1.465f,0.73f,0),
		new Vector3(-1.465f,0.004f,0),
		new Vector3(-1.465f,-0.731f,0),
		new Vector3(-1.465f,-1.459f,0),
		new Vector3(-0.743f,-1.459f,0),
		new Vector3(-0.743f,-0.735f,0),
		new Vector3(-0.743f,0.005f,0),
		new Vector3(-0.743f,0.737f,0),
		new Vector3(0.007f,0.737f,0),
		new Vector3(0.743f,0.737f,0),
		new Vector3(0.743f,-0.002f,0),
		new Vector3(0.743f,-0.716f,0),
		new Vector3(0.003f,-0.716f,0),
		new Vector3(0.003f,-0.201f,0),
	},
	new Vector3[]
	{
		new Vector3(1.472f,0.743f,0.0f),
		new Vector3(1.472f,1.455f,0),
		new Vector3(0.735f,1.455f,0),
		new Vector3(-0.009f,1.455f,0),
		new Vector3(-0.72f,1.455f,0),
		new Vector3(-1.465f,1.455f,0),
		new Vector3(-1.465f,0.73f,0),
		new Vector3(-1.465f,0.004f,0),
		new Vector3(-1.465f,-0.731f,0),
		new Vector3(-1.465f,-1.459f,0),
		new Vector3(-0.743f,-1.459f,0),
		new Vector3(-0.011f,-1.449f,0),
		new Vector3(0.738f,-1.455f,0),
		new Vector3(1.478f,-1.455f,0),
		new Vector3(1.478f,-0.731f,0),
		new Vector3(0.743f,-0.716f,0),
		new Vector3(0.003f,-0.716f,0),
		new Vector3(-0.743f,-0.735f,0),
		new Vector3(-0.743f,0.005f,0),
		new Vector3(-0.743f,0.737f,0),
		new Vector3(0.007f,0.737f,0),
		new Vector3(0.743f,0.737f,0),
		new Vector3(0.743f,-0.002f,0),
		new Vector3(0.236f,-0.004f,0),
	},
	new Vector3[]
	{
		new Vector3(-0.72f,1.455f,0),
		new Vector3(-1.465f,1.455f,0),
		new Vector3(-1.465f,0.73f,0),
		new Vector3(-1.465f,0.004f,0),
		new Vector3(-1.465f,-0.731f,0),
		new Vector3(-1.465f,-1.459f,0),
		new Vector3(-0.743f,-1.459f,0),
		new Vector3(-0.011f,-1.449f,0),
		new Vector3(0.738f,-1.455f,0),
		new Vector3(1.478f,-1.455f,0),
		new Vector3(1.478f,-0.731f,0),
		new Vector3(1.472f,0.023f,0),
		new Vector3(1.472f,0.743f,0),
		new Vector3(1.472f,1.455f,0),
		new Vector3(0.735f,1.455f,0),
		new Vector3(0.743f,0.737f,0),
		new Vector3(0.743f,-0.002f,0),
		new Vector3(0.743f,-0.716f,0),
		new Vector3(0.003f,-0.716f,0),
		new Vector3(-0.743f,-0.735f,0),
		new Vector3(-0.743f,0.005f,0),
		new Vector3(-0.743f,0.737f,0),
		new Vector3(0.007f,0.737f,0),
		new Vector3(-0.003f,0.237f,0),
	},
	new Vector3[]
	{
		new Vector3(-1.465f,-0.731f,0f),
		new Vector3(-1.465f,-1.459f,0),
		new Vector3(-0.743f,-1.459f,0),
		new Vector3(-0.011f,-1.449f,0),
		new Vector3(0.738f,-1.455f,0),
		new Vector3(1.478f,-1.455f,0),
		new Vector3(1.478f,-0.731f,0),
		new Vector3(1.472f,0.023f,0),
		new Vector3(1.472f,0.743f,0),
		new Vector3(1.472f,1.455f,0),
		new Vector3(0.735f,1.455f,0),
		new Vector3(-0.009f,1.455f,0),
		new Vector3(-0.72f,1.455f,0),
		new Vector3(-1.465f,1.455f,0),
		new Vector3(-1.465f,0.73f,0),
		new Vector3(-0.743f,0.737f,0),
		new Vector3(0.007f,0.737f,0),
		new Vector3(0.743f,0.737f,0),
		new Vector3(0.743f,-0.002f,0),
		new Vector3(0.743f,-0.716f,0),
		new Vector3(0.003f,-0.716f,0),
		new Vector3(-0.743f,-0.735f,0),
		new Vector3(-0.743f,0.005f,0),
		new Vector3(-0.251f,-0.003f,0),
	},
};

    /// <summary>
    /// Two-player start table: the same four clusters as playerPositions, but with entries 1 and 2
    /// swapped, so seat 1 gets the top cluster (y about 1.47) instead of the right one. Seats 0 and
    /// 3 are unchanged. Each cluster is four points in a diamond about 0.25 from its centre, e.g.
    /// seat 0 around (0, -1.46).
    /// </summary>
    public Vector3[][] _tempInitial =
    {
	new Vector3[]
	{
		new Vector3(-0.249f,-1.459f,0f),
		new Vector3(0.002f,-1.212f,0f),
		new Vector3(0.252f,-1.459f,0f),
		new Vector3(0.001f,-1.716f,0f),
	},
	new Vector3[]
	{
		new Vector3(-0.2509999f,1.474f,0f),
		new Vector3(0f,1.721f,0f),
		new Vector3(0.25f,1.474f,0f),
		new Vector3(-0.0009999373f,1.217f,0f),
	},
	new Vector3[]
	{
		new Vector3(1.221f,0.01399997f,0f),
		new Vector3(1.472f,0.261f,0f),
		new Vector3(1.722f,0.01399997f,0f),
		new Vector3(1.471f,-0.243f,0f),
	},
	new Vector3[]
	{
		new Vector3(-1.724f,0.001000077f,0f),
		new Vector3(-1.473f,0.248f,0f),
		new Vector3(-1.223f,0.001000077f,0f),
		new Vector3(-1.474f,-0.2559999f,0f),
	}
     };

    /// <summary>
    /// Two-player path table: playersPathPositions with entries 1 and 2 swapped the same way. Every
    /// path has 24 points: 15 moving counter-clockwise on the outer ring, 8 moving clockwise on the
    /// inner ring, and a last point about 0.2 to 0.25 from the centre on the seat's side. For
    /// example, seat 0 starts at (0.738, -1.455) and ends at (0.003, -0.201).
    /// </summary>
    public Vector3[][] _tempPath =
    {
	new Vector3[]
	{
		new Vector3(0.738f,-1.455f,0f),
		new Vector3(1.478f,-1.455f,0),
		new Vector3(1.478f,-0.731f,0),
		new Vector3(1.472f,0.023f,0),
		new Vector3(1.472f,0.743f,0),
		new Vector3(1.472f,1.455f,0),
		new Vector3(0.735f,1.455f,0),
		new Vector3(-0.009f,1.455f,0),
		new Vector3(-0.72f,1.455f,0),
		new Vector3(-1.465f,1.455f,0),
		new Vector3(-1.465f,0.73f,0),
		new Vector3(-1.465f,0.004f,0),
		new Vector3(-1.465f,-0.731f,0),
		new Vector3(-1.465f,-1.459f,0),
		new Vector3(-0.743f,-1.459f,0),
		new Vector3(-0.743f,-0.735f,0),
		new Vector3(-0.743f,0.005f,0),
		new Vector3(-0.743f,0.737f,0),
		new Vector3(0.007f,0.737f,0),
		new Vector3(0.743f,0.737f,0),
		new Vector3(0.743f,-0.002f,0),
		new Vector3(0.743f,-0.716f,0),
		new Vector3(0.003f,-0.716f,0),
		new Vector3(0.003f,-0.201f,0),
	},
	new Vector3[]
	{
		new Vector3(-0.72f,1.455f,0),
		new Vector3(-1.465f,1.455f,0),
		new Vector3(-1.465f,0.73f,0),
		new Vector3(-1.465f,0.004f,0),
		new Vector3(-1.465f,-0.731f,0),
		new Vector3(-1.465f,-1.459f,0),
		new Vector3(-0.743f,-1.459f,0),
		new Vector3(-0.011f,-1.449f,0),
		new Vector3(0.738f,-1.455f,0),
		new Vector3(1.478f,-1.455f,0),
		new Vector3(1.478f,-0.731f,0),
		new Vector3(1.472f,0.023f,0),
		new Vector3(1.472f,0.743f,0),
		new Vector3(1.472f,1.455f,0),
		new Vector3(0.735f,1.455f,0),
		new Vector3(0.743f,0.737f,0),
		new Vector3(0.743f,-0.002f,0),
		new Vector3(0.743f,-0.716f,0),
		new Vector3(0.003f,-0.716f,0),
		new Vector3(-0.743f,-0.735f,0),
		new Vector3(-0.743f,0.005f,0),
		new Vector3(-0.743f,0.737f,0),
		new Vector3(0.007f,0.737f,0),
		new Vector3(-0.003f,0.237f,0),
	},
	new Vector3[]
	{
		new Vector3(1.472f,0.743f,0.0f),
		new Vector3(1.472f,1.455f,0),
		new Vector3(0.735f,1.455f,0),
		new Vector3(-0.009f,1.455f,0),
		new Vector3(-0.72f,1.455f,0),
		new Vector3(-1.465f,1.455f,0),
		new Vector3(-1.465f,0.73f,0),
		new Vector3(-1.465f,0.004f,0),
		new Vector3(-1.465f,-0.731f,0),
		new Vector3(-1.465f,-1.459f,0),
		new Vector3(-0.743f,-1.459f,0),
		new Vector3(-0.011f,-1.449f,0),
		new Vector3(0.738f,-1.455f,0),
		new Vector3(1.478f,-1.455f,0),
		new Vector3(1.478f,-0.731f,0),
		new Vector3(0.743f,-0.716f,0),
		new Vector3(0.003f,-0.716f,0),
		new Vector3(-0.743f,-0.735f,0),
		new Vector3(-0.743f,0.005f,0),
		new Vector3(-0.743f,0.737f,0),
		new Vector3(0.007f,0.737f,0),
		new Vector3(0.743f,0.737f,0),
		new Vector3(0.743f,-0.002f,0),
		new Vector3(0.236f,-0.004f,0),
	},
	new Vector3[]
	{
		new Vector3(-1.465f,-0.731f,0f),
		new Vector3(-1.465f,-1.459f,0),
		new Vector3(-0.743f,-1.459f,0),
		new Vector3(-0.011f,-1.449f,0),
		new Vector3(0.738f,-1.455f,0),
		new Vector3(1.478f,-1.455f,0),
		new Vector3(1.478f,-0.731f,0),
		new Vector3(1.472f,0.023f,0),
		new Vector3(1.472f,0.743f,0),
		new Vector3(1.472f,1.455f,0),
		new Vector3(0.735f,1.455f,0),
		new Vector3(-0.009f,1.455f,0),
		new Vector3(-0.72f,1.455f,0),
		new Vector3(-1.465f,1.455f,0),
		new Vector3(-1.465f,0.73f,0),
		new Vector3(-0.743f,0.737f,0),
		new Vector3(0.007f,0.737f,0),
		new Vector3(0.743f,0.737f,0),
		new Vector3(0.743f,-0.002f,0),
		new Vector3(0.743f,-0.716f,0),
		new Vector3(0.003f,-0.716f,0),
		new Vector3(-0.743f,-0.735f,0),
		new Vector3(-0.743f,0.005f,0),
		new Vector3(-0.251f,-0.003f,0),
	},
     };



    /// <summary>
    /// Maps each seat to a colour table slot; it is the identity until a selection method
    /// overwrites all four entries. This class writes into the existing array rather than replacing
    /// it.
    /// </summary>
    public int[] cowryTableColorIndex = { 0, 1, 2, 3 };

    /// <summary>
    /// Four-player rotations: each starts at the chosen colour's index and continues in order. For
    /// example, blueIndex maps seat 0 to 1 and seat 1 to 2, and wraps seat 3 round to 0.
    /// </summary>
    int[] redIndex = { 0, 1, 2, 3 };
    int[] blueIndex = { 1, 2, 3, 0 };
    int[] greenIndex = { 2, 3, 0, 1 };
    int[] yellowIndex = { 3, 0, 1, 2 };

    /// <summary>
    /// Two-player variants: each is the matching rotation with entries 1 and 2 swapped, mirroring
    /// the seat swap in _tempInitial and _tempPath. For example, blue {1,2,3,0} becomes {1,3,2,0}.
    /// </summary>
    int[] tredIndex = { 0, 2, 1, 3 };
    int[] tblueIndex = { 1, 3, 2, 0 };
    int[] tgreenIndex = { 2, 0, 3, 1 };
    int[] tyellowIndex = { 3, 1, 0, 2 };

    /// <summary>
    /// A missing NoOfPlayers key reads as 0, which keeps the four-player set-up.
    /// </summary>
    void Awake() {
        instance = this;
        PlayerColorSelction();

        if (PlayerPrefs.GetInt("NoOfPlayers") == 2) {

            // Array.Copy on jagged arrays copies the inner array references. Afterwards
            // playerPositions[i] and _tempInitial[i] are the same objects, so editing a point
            // through one changes the other.
            System.Array.Copy(_tempInitial, playerPositions, _tempInitial.Length);
            System.Array.Copy(_tempPath, playersPathPositions, _tempPath.Length);

            // Must follow PlayerColorSelction, since it overwrites both playerColors and all four
            // cowryTableColorIndex entries.
            PlayerColorSelctionForTwoPlayer();

        }
    }

    /// <summary>
    /// Chooses the seat colour layout from the saved colour letter; any other value leaves both
    /// arrays as they were.
    /// </summary>
    public void PlayerColorSelction() {
        switch (PlayerPrefs.GetString("PlayerColor")) {
            // Red copies only the index rotation, leaving playerColors with its inspector values.
            case "R":
                System.Array.Copy(redIndex, cowryTableColorIndex, redIndex.Length);
                break;
            case "B":
                System.Array.Copy(BplayerColors, playerColors, BplayerColors.Length);
                // Copies exactly four entries, the length of redIndex, which every index array
                // shares.
                System.Array.Copy(blueIndex, cowryTableColorIndex, redIndex.Length);
                break;
            case "G":
                System.Array.Copy(GplayerColors, playerColors, GplayerColors.Length);
                System.Array.Copy(greenIndex, cowryTableColorIndex, redIndex.Length);
                break;
            case "Y":
                System.Array.Copy(YplayerColors, playerColors, YplayerColors.Length);
                System.Array.Copy(yellowIndex, cowryTableColorIndex, redIndex.Length);
                break;
        }
    }
    /// <summary>
    /// Same letters as the four-player version, but the colours come from the temp arrays and the
    /// indices from the swapped t tables. An unmatched letter changes nothing and leaves the
    /// four-player results in place.
    /// </summary>
    public void PlayerColorSelctionForTwoPlayer() {
        switch (PlayerPrefs.GetString("PlayerColor")) {
            case "R":
                Debug.Log("Red");
                // Unlike the four-player case, red also replaces the colours here, from
                // tempplayerColors.
                System.Array.Copy(tempplayerColors, playerColors, tempplayerColors.Length);
                System.Array.Copy(tredIndex, cowryTableColorIndex, redIndex.Length);
                break;
            case "B":
                Debug.Log("Blue");
                System.Array.Copy(BtempplayerColors, playerColors, BtempplayerColors.Length);
                // Writes the full four-entry rotation, so nothing from the earlier four-player
                // pass survives in cowryTableColorIndex.
                System.Array.Copy(tblueIndex, cowryTableColorIndex, redIndex.Length);
                break;
            case "G":
                Debug.Log("Green");
                System.Array.Copy(GtempplayerColors, playerColors, GtempplayerColors.Length);
                System.Array.Copy(tgreenIndex, cowryTableColorIndex, redIndex.Length);
                break;
            case "Y":
                Debug.Log("Yellow");
                System.Array.Copy(YtempplayerColors, playerColors, YtempplayerColors.Length);
                System.Array.Copy(tyellowIndex, cowryTableColorIndex, redIndex.Length);
                break;
        }
    }
}
