/// <summary>
/// Serializable result row for one room player: name, id, coins won, finishing rank and a status
/// value, all set by the constructor.
/// </summary>
[System.Serializable]
public class RoomRank
{
    public string user_name;
    public string user_id;
    public int winning_coin;
    public int player_rank;
    public int player_status;

    public RoomRank(string _user_name, string _user_id, int _winning_coin, int _player_rank, int player_status)
    {
        user_name = _user_name;
        user_id = _user_id;
        winning_coin = _winning_coin;
        player_rank = _player_rank;
        this.player_status = player_status;
    }
}
