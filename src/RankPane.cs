/*
 * Holds the three text meshes of one ranking row: rank number, points and date-time.
 */
using UnityEngine;

public class RankPane : MonoBehaviour
{
    public tk2dTextMesh _rankNo;
    public tk2dTextMesh _point;
    public tk2dTextMesh _dateTime;
}
