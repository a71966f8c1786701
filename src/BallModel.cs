
/// <summary>
/// Holds one ball's status, set by the second constructor or later.
/// </summary>
public class BallModel
{
    // 1 = owned.
    public int status;

    public BallModel()
    {
    }

    public BallModel(int status)
    {
        this.status = status;
    }
}
