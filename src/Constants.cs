/// <summary>
/// PlayerPrefs keys and the bullet type ids that GameMaster.bulletType switches on.
/// </summary>
public static class Constants {
	public const string bulletType = "BulletType";
	public const int singleShotID = 0;
	public const int tripleShotID = 1;
	public const int laserID = 2;
	public const string singleShotName = "SingleShotLevel";
	public const string tripleShotName = "TripleShotLevel";
	public const string laserName = "LaserLevel";
}
