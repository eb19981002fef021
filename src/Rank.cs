/// <summary>
/// Holds one local leaderboard entry: a score and a date string, which default to 0 and a
/// placeholder.
/// </summary>
public class Rank {
    public float point;
    public string dateTime = "dd/mm/yyyy";

    public Rank(float point, string dateTime) {
        this.point = point;
        this.dateTime = dateTime;
    }

    public Rank() {
        this.point = 0f;
        this.dateTime = "dd/mm/yyyy";
    }
}
