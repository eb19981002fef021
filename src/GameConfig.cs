/*
 * Plain data for XmlSerializer: each public field of GameConfig is read from a child element of
 * the same name, an array from a wrapper element holding one element per entry named after the
 * entry's type, and the stats classes take their fields from XML attributes instead.
 */
using System.Xml.Serialization;

/// <summary>
/// The contents of Resources/gameconfig.xml, read by GameSetup with XmlSerializer.
/// </summary>
public class GameConfig {
	public int WeaponStatsNum;
	public WeaponStats[] WeaponStats;
	public int ItemStatsNum;
	public ItemStats[] ItemStats;
	public int EnemyStatsNum;
	public EnemyStats[] EnemyStats;
	public BossStats BossStats;
	public int StartingCoin;
	public int[] HatchlingPriceEachLevel;
}

public class WeaponStats {
	[XmlAttribute] public string Name;
	[XmlAttribute] public float BaseDamage;
	[XmlAttribute] public float DamageMod;
	[XmlAttribute] public int BasePrice;
	[XmlAttribute] public float PriceMod;
}

public class ItemStats {
	[XmlAttribute] public string Name;
	[XmlAttribute] public int BaseValue;
	[XmlAttribute] public float ModValue;
	[XmlAttribute] public int UpgradePrice;
	[XmlAttribute] public float PriceMod;
}

public class EnemyStats {
	[XmlAttribute] public string Name;
	[XmlAttribute] public float HP;
	[XmlAttribute] public float Score;
}

public class BossStats {
	[XmlAttribute] public float HP;
}
