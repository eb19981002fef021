/*
 * Loads the gameconfig XML from Resources into GameMaster.gameConfig on Awake. It then copies
 * weapon damage and item duration pairs into GameMaster.Instance by matching each entry's name,
 * and ignores names it does not know. It also seeds stored money with the config's starting coin
 * on the first run. Code that reads gameConfig, such as HatchlingController.Start or the boss HP
 * loop, depends on this Awake having run.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
public class GameSetup : MonoBehaviour {

	private static Dictionary<string, int> weaponLookup;
	private static Dictionary<string, int> itemLookup;
	
	void Awake () {
		ReadingGameConfig();
		int weaponNum = GameMaster.gameConfig.WeaponStatsNum;
		// Loops WeaponStatsNum times, so that count must not exceed the WeaponStats array length;
		// ItemStatsNum below has the same rule.
		for(int i=0; i < weaponNum; i++) {
			WeaponStats w = GameMaster.gameConfig.WeaponStats[i];
			// Names must match exactly, and a repeated name overwrites the earlier values.
			switch(w.Name) {
			case "SingleShot":
				this.SetWeaponStats(ref GameMaster.Instance.damageModSingle, ref GameMaster.Instance.damageBaseSingle, w);
				break;
			case "TripleShot":
				this.SetWeaponStats(ref GameMaster.Instance.damageModTriple, ref GameMaster.Instance.damageBaseTriple, w);
				break;
			case "Laser":
				this.SetWeaponStats(ref GameMaster.Instance.damageModLaser, ref GameMaster.Instance.damageBaseLaser, w);
				break;
			case "RabbitBullet":
				this.SetWeaponStats(ref GameMaster.Instance.damageModRabbit, ref GameMaster.Instance.damageBaseRabbit, w);
				break;
			default:
				break;
			}
		}

		int itemNum = GameMaster.gameConfig.ItemStatsNum;
		for(int j=0; j < itemNum; j++) {
			ItemStats item = GameMaster.gameConfig.ItemStats[j];
			switch(item.Name) {
			case "Power Shot":
				this.SetItemStats(ref GameMaster.Instance.powerShotDurationMod, ref GameMaster.Instance.powerShotDurationBase, item);
				break;
			case "Hyper Flight":
				this.SetItemStats(ref GameMaster.Instance.hyperflightDurationMod, ref GameMaster.Instance.hyperflightDurationBase, item);
				break;
			case "Magnet":
				this.SetItemStats(ref GameMaster.Instance.magnetDurationMod, ref GameMaster.Instance.magnetDurationBase, item);
				break;
			case "Dual Shot":
				this.SetItemStats(ref GameMaster.Instance.dualshotDurationMod, ref GameMaster.Instance.dualshotDurationBase, item);
				break;
			case "Final Flight":
				this.SetItemStats(ref GameMaster.Instance.finalFlightDurationMod, ref GameMaster.Instance.finalFlightDurationBase, item);
				break;
			default:
				break;
			}
		}
		// The first run gets StartingCoin; writing it back means later reads find a stored value
		// and no longer use the config.
		GameMaster.Instance.moneyStored = PlayerPrefs.GetInt("MoneyStored", GameMaster.gameConfig.StartingCoin);
		PlayerPrefs.SetInt("MoneyStored", GameMaster.Instance.moneyStored);
	}

	private void SetWeaponStats(ref float damageMod, ref float damageBase, WeaponStats stat) {
		damageMod = stat.DamageMod;
		damageBase = stat.BaseDamage;
	}

	private void SetItemStats(ref float valueMod, ref float valueBase, ItemStats stat) {
		valueMod = stat.ModValue;
		valueBase = stat.BaseValue;
	}

	private void ReadingGameConfig()
	{
		// Resources.Load returns null if the asset is missing, and xmlFile.text then throws.
		TextAsset xmlFile = Resources.Load("gameconfig") as TextAsset;
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(GameConfig));
		
		using (StringReader stringReader = new StringReader(xmlFile.text))
		{
			GameMaster.gameConfig = xmlSerializer.Deserialize(stringReader) as GameConfig;
		}
	}
}
