using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the finish table.
/// </summary>
public class RankPosition : MonoBehaviour
{
    public Text textRank;
    public Text textName;
    public Text textScores;
    public Text textDestructions;
}
