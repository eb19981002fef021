/// <summary>
/// One local high-score entry: points and a display date string.
/// </summary>
public class Rank {
    public float point;
    public string dateTime = "dd/mm/yyyy";

    public Rank(float _ra, string _dt) {
        this.point = _ra;
        this.dateTime = _dt;
    }

    public Rank() {
        this.point = 0f;
        this.dateTime = "dd/mm/yyyy";
    }
}
