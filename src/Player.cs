
/// <summary>
/// Holds a player's name and four integer values for icon, whistle, ball and wins, filled either
/// field by field through the empty constructor or all at once by the second.
/// </summary>
public class Player
{
    public string playerName;
    public int playerIcon;
    public int playerWhistle;
    public int playerBall;
    public int playerWins;

    // LitJson builds a saved player through this constructor.
    public Player()
    {
    }

    public Player(string playerName, int playerIcon, int playerWhistle, int playerBall, int playerWins)
    {
        this.playerName = playerName;
        this.playerIcon = playerIcon;
        this.playerWhistle = playerWhistle;
        this.playerBall = playerBall;
        this.playerWins = playerWins;
    }
}
