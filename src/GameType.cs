/// <summary>
/// Values of the "GameType" preference: 1 against the computer, 2 pass-and-play, 3 online.
/// </summary>
public enum GameType
{
    MultiPlayer = 3
}
