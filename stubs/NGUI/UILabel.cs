// Stand-in for the NGUI add-on's label: it holds its text.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}
