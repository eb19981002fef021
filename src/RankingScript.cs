/*
 * Switches the ranking screen between a local top-ten list and a Facebook leaderboard. On enable
 * it rebuilds the local list from the PlayerPrefs keys "Rank{i}" and "Rank{i}Time". It reuses
 * rank1 for first place and clones _rankPane for each later place. Facebook login goes through
 * Prime31's FacebookCombo. The session events are subscribed only while the script is enabled. The
 * Facebook list is rebuilt whenever fbController reports leaderboard results.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class RankingScript : MonoBehaviour
{

    public FacebookController fbController;
    public GameController gameController;
    public GameObject FaceboolPane;

    public GameObject LocalPane;

    public tk2dUIScrollableArea LocalScrollView;
    public tk2dUIScrollableArea FBScrollView;
    public RankPane rank1;
    public RankPane _rankPane;

    /// <summary>
    /// Clones made by the last OnEnable. They are destroyed on the next enable so rows don't pile
    /// up.
    /// </summary>
    List<GameObject> addedRows = new List<GameObject>();

    public GameObject fbRankItemPrefab;

    void Start() {
        // Subscribed once, in Start, so leaderboard results refresh the list even while the local
        // panel is shown.
        fbController.NotifyGetLeaderboardComplete += OnGetLeaderboardComplete;
    }

    public void activateFBPanel() {
        FaceboolPane.SetActive(true);
        LocalPane.SetActive(false);

        FBScrollView.gameObject.SetActive(true);
        LocalScrollView.gameObject.SetActive(false);

        fbController.GetLeaderBoard();
    }

    /// <summary>
    /// With a valid session, the Facebook panel opens at once. Otherwise login starts, and the
    /// result arrives later through sessionOpenedEvent or loginFailedEvent.
    /// </summary>
    public void FacebookOnclick() {
        FacebookCombo.init();
        if (FacebookCombo.isSessionValid()) {
            activateFBPanel();
        }
        else {
            var readPermissions = new string[] { "email" };
            FacebookCombo.loginWithReadPermissions(readPermissions);
        }
    }

    /// <summary>
    /// Both login outcomes hide the result panel. Only success goes on to open the Facebook list.
    /// </summary>
    void sessionOpenedEvent() {
        gameController.resultPanel.SetActive(false);
        activateFBPanel();
    }

    void loginFailedEvent(P31Error error) {
        gameController.resultPanel.SetActive(false);
    }

    public void LocalOnclick() {
        FaceboolPane.SetActive(false);
        LocalPane.SetActive(true);

        FBScrollView.gameObject.SetActive(false);
        LocalScrollView.gameObject.SetActive(true);
    }

    void OnDisable() {
        FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
        FacebookManager.loginFailedEvent -= loginFailedEvent;
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps each handler attached at most once.
    /// </summary>
    void OnEnable() {
        for (int i = 0; i < addedRows.Count; i++) {
            if ( addedRows[i] != null ) {
                Destroy(addedRows[i]);
            }
        }

        addedRows.Clear();

        FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
        FacebookManager.loginFailedEvent += loginFailedEvent;

        // Loads all ten entries, so topRank must hold at least ten Rank objects. Missing keys fall
        // back to 0 points and the placeholder date.
        for (int i = 0; i < 10; i++) {
            GameMaster.Instance.topRank[i].point = PlayerPrefs.GetFloat("Rank" + i, 0);
            GameMaster.Instance.topRank[i].dateTime = PlayerPrefs.GetString("Rank" + i + "Time", "dd/mm/yyyy");
        }

        // Stops at the first missing key, so only a run of saved ranks starting from first place
        // is shown.
        for (int i = 0; i < 10; i++) {
            if (!PlayerPrefs.HasKey("Rank" + i))
                break;
            if (i != 0) {
                var row = Instantiate(_rankPane);
                row.transform.parent = rank1.transform.parent;
                // Each row sits 0.7 units below rank1. Third place, at i = 2, lands 1.4 units
                // lower.
                row.transform.position = new Vector3(rank1.transform.position.x, rank1.transform.position.y + i * -0.7f, rank1.transform.position.z);
                row.transform.localScale = new Vector3(1, 1, 1);
                row.name = "Rank No " + (i + 1);
                row._dateTime.text = GameMaster.Instance.topRank[i].dateTime.ToString();
                row._point.text = GameMaster.Instance.topRank[i].point.ToString("N0") + " pts";
                row._rankNo.text = (i+1) + "";
                row.gameObject.SetActive(true);

                addedRows.Add(row.gameObject);
            }
            else {
                rank1._dateTime.text = GameMaster.Instance.topRank[i].dateTime.ToString();
                rank1._point.text = GameMaster.Instance.topRank[i].point.ToString("N0") + " pts";
                rank1._rankNo.text = (i+1) + "";
                rank1.gameObject.SetActive(true);
            }
        }

        // Sets the scrollable length to the measured content plus 2%, leaving a small margin below
        // the last row.
        float maxY = LocalScrollView.MeasureContentLength();
        LocalScrollView.ContentLength = maxY * 1.02f;
    }

    /// <summary>
    /// Each result item is placed at the start-of-next-item marker of the one before it; items from
    /// earlier calls are removed first.
    /// </summary>
    public void OnGetLeaderboardComplete(List<FacebookScore> listScore) {
        // Destroy takes effect at the end of the frame, so old items still exist while the new
        // ones are placed.
        foreach (Transform item in FBScrollView.contentContainer.transform)
            Destroy(item.gameObject);
        GameObject startPointForNextItem = null;
        int i = 0;
        foreach (var score in listScore) {
            GameObject newItemGO = Instantiate(fbRankItemPrefab);
            FacebookRankItem newItemController = newItemGO.GetComponent<FacebookRankItem>();

            newItemGO.transform.parent = FBScrollView.contentContainer.transform;
            if (startPointForNextItem == null) {
                // The first item gets a fixed local position. Each later one is placed at the
                // marker of the item before it.
                newItemGO.transform.localPosition = new Vector3(0.5f, -0.5f, 0);
                startPointForNextItem = newItemController.startOfNextItem;
            }

            else {
                newItemGO.transform.position = startPointForNextItem.transform.position;
                startPointForNextItem = newItemController.startOfNextItem;
            }

            ++i;
            // Ranks count from 1 in the order the scores arrive.
            newItemController.rank = i.ToString();

            newItemController.fullName = score.name;
            newItemController.point = score.score.ToString();
            newItemController.userId = score.id;
            newItemController.GetAvatarTexture();
        }
    }
}
