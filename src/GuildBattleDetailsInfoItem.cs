/*
 * Holds inspector-assigned references for one guild battle detail row: attacker markers, both
 * names, and two content variants, the second with three star sprites.
 */
using UnityEngine;

public class GuildBattleDetailsInfoItem : MonoBehaviour
{
	public GameObject _MyAttack;

	public GameObject _EnemyAttack;

	public UILabel _MyName;

	public UILabel _EnemyName;

	public GameObject _Content1;

	public UILabel _Content1_Label;

	public GameObject _Content2;

	public UILabel _Content2_Label;

	public UISprite _Content2_Star1;

	public UISprite _Content2_Star2;

	public UISprite _Content2_Star3;
}
