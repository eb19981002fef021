/*
 * Shows either the start or the end confirmation, plus the don't-use option, whenever this object
 * is enabled, and hides all three when it is disabled. IsStart must be set before enabling to
 * choose which confirmation appears.
 */
using UnityEngine;

public class UseItemConfirmController : MonoBehaviour
{
    [SerializeField]
    private GameObject useItemStartConfirm;

    [SerializeField]
    private GameObject useItemEndConfirm;

    [SerializeField]
    private GameObject useItemDontUse;

    public bool IsStart { get; set; }

    void OnEnable()
    {
        if (IsStart)
        {
            useItemStartConfirm.SetActive(true);
        }
        else
        {
            useItemEndConfirm.SetActive(true);
        }
        useItemDontUse.SetActive(true);
	}
 
    void OnDisable()
    {
        useItemStartConfirm.SetActive(false);
        useItemEndConfirm.SetActive(false);
        useItemDontUse.SetActive(false);
    }
}
