/*
 * Holds Inspector-assigned widgets for one battle log entry: attacker and defender name labels for
 * each side, a text content block, and a content block with three star sprites.
 */
using UnityEngine;

public class BattleLog : MonoBehaviour
{
    public GameObject _My;
    public UILabel _My_AttakerName;
    public UILabel _My_DefenseName;
    public GameObject _Enemy;
    public UILabel _Enemy_AttakerName;
    public UILabel _Enemy_DefenseName;
    public GameObject _Content1;
    public UILabel _Content1_Label;
    public GameObject _Content2;
    public UILabel _Content2_Label;
    public UISprite _Content2_Star1;
    public UISprite _Content2_Star2;
    public UISprite _Content2_Star3;
}
