
/// <summary>
/// State shared by the lobby and the play scene.
/// </summary>
public class GlobalVariable
{
    // FunctionInterface shows ads only while this is on.
    public static bool adStatus = true;

    public static Player currentPlayer;
    public static Player battlePlayer;
    public static bool isBattle;

    // Seconds left of the free gift cooldown.
    public static int freeGiftTime;
    public static int todayGiftIndex;

    public static bool musicStatus = true;
    public static bool soundStatus = true;
    public static bool vibrateStatus = true;

    // Opponent names for a match found without the server.
    public static string[] localName = { "Lucas", "Emma", "Noah", "Mia", "Leo", "Zoe" };

    // Base address of the match server that MenuManager asks for an opponent.
    public static string matchServerUrl = "http://203.0.113.10:8080";
}
