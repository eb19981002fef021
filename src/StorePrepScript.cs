/*
 * Fills coin shop price labels with store prices from Google Play in-app billing. Start caches the
 * labels' text meshes, subscribes to the inventory result, initializes billing and queries the
 * five coin SKUs. When the inventory arrives, the product list is kept in a static field and label
 * i gets the price of skus[i].
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class StorePrepScript : MonoBehaviour
{
	public GameObject[] coinShopPanelLabels;
	public GameObject coinConfirmPriceLabel;
	private tk2dTextMesh[] textMeshes;
	public static List<GoogleSkuInfo> _products = null;

	public static string[] skus = {
		"coins0",
		"coins1",
		"coins2",
		"coins3",
		"coins4"
	};

	void Start ()
	{
		if (textMeshes == null) {
			textMeshes = new tk2dTextMesh[coinShopPanelLabels.Length];
			for (int i = 0; i < coinShopPanelLabels.Length; i++) {
				textMeshes [i] = coinShopPanelLabels [i].GetComponent<tk2dTextMesh> ();
			}
		}
		#pragma warning disable 168
		GoogleIABManager.queryInventorySucceededEvent += (purchases, allProducts) => {
			Debug.Log ("received total products: " + allProducts.Count);
			_products = allProducts;
			
			// A label past the fifth gets an empty string, because getPriceForProductNum rejects
			// indexes outside skus.
			for (int i = 0; i < coinShopPanelLabels.Length; i++) {
				Debug.Log (_products);
				Debug.Log (textMeshes [i].text);
				textMeshes [i].text = StorePrepScript.getPriceForProductNum (i);
				textMeshes [i].Commit ();
			}
		};
		#pragma warning restore 168

		string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		GoogleIAB.init (key);
		GoogleIAB.queryInventory (skus);
	}

	/// <summary>
	/// Finds the store price text for skus[i] by a linear search of the cached products. It returns
	/// empty when inventory has not arrived, when the index is out of range or when the SKU is
	/// absent.
	/// </summary>
	public static string getPriceForProductNum (int i)
	{
		if (_products == null)
			return string.Empty;
		if (i < 0 || i >= skus.Length)
			return string.Empty;

		GoogleSkuInfo product = null;
		for (int j = 0; j < _products.Count; j++) {
			if (_products [j].productId == skus [i]) {
				product = _products [j];
				break;
			}
		}

		if (product == null) {
			return string.Empty;
		}
		return product.price;
	}

	void OnDestroy ()
	{
		// Drops the cached text mesh references when this object is destroyed.
		if (textMeshes != null) {
			for (int i = 0; i < textMeshes.Length; i++) {
				textMeshes [i] = null;
			}
				
			textMeshes = null;
		}
		
	}
}
