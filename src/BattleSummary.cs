/*
 * Tallies battle statistics for each entity: the controlled player and its friends.
 * buildCountingUser must run first to register who is counted. The add methods then look each
 * entity up through getInfo and add to its Info. An entity that fails the team check or was never
 * registered is ignored without error.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleSummary {

	#region Inner class Info

	/// <summary>
	/// Running totals for one entity; all start at zero and change only by the values passed to the
	/// add methods.
	/// </summary>
	public class Info {
		public int killCount;
		public int skillFireCount;
		public float givenDamagePoint;
		public float receivedDamagePoint;
		public float givenHealPoint;

		public Info() {
			killCount = 0;
			skillFireCount = 0;
			givenDamagePoint = 0f;
			receivedDamagePoint = 0f;
			givenHealPoint = 0f;
		}
	}
	#endregion

	private Dictionary<Entity, Info> battleSummaryMap = new Dictionary<Entity, Info>();

	public BattleSummary() {
	}

	/// <summary>
	/// Rebuilds the set from scratch: the player from GetControlTarget, then each non-null entry of
	/// its m_friends. With no controlled player the map stays empty. Dictionary.Add throws
	/// ArgumentException on a repeated key, such as a friend listed twice or the player among its
	/// own friends.
	/// </summary>
	public void buildCountingUser() {
		this.battleSummaryMap.Clear();

		Entity player = GameManager.instance.GetControlTarget();
		if(player != null) {
			this.battleSummaryMap.Add(player, new Info());
			int maxEntitySize = player.m_friends.Count;
			for(int i = 0; i < maxEntitySize; i++) {
				Entity curEntity = player.m_friends[i];
				if(curEntity == null) {
					continue;
				}

				this.battleSummaryMap.Add(curEntity, new Info());

			}
		} 
	}


	public Info getInfo(Entity target) {
		if(isValidTarget(target) == false) {
			return null;
		}
		Info targetInfo = null;
		this.battleSummaryMap.TryGetValue(target, out targetInfo);
		return targetInfo;
	}

	/// <summary>
	/// Only Team.B entities pass. Null, ThirdPower and every other team return false, so getInfo
	/// yields null for them even if they are registered.
	/// </summary>
	private bool isValidTarget(Entity target) {
		if(target == null) {
			return false;
		}
		if(target.team == Team.ThirdPower) {
			return false;
		}
		if(target.team != Team.B) {
			return false;
		}
		return true;
	}


	public void addKillCount(Entity target, int countingValue) {
		Info targetInfo = this.getInfo(target);
		if(targetInfo != null) {
			targetInfo.killCount += countingValue;
		}
	}

	public void addSkillFireCount(Entity target, int countingValue) {
		Info targetInfo = this.getInfo(target);
		if(targetInfo != null) {
			targetInfo.skillFireCount += countingValue;
		}
	}

	public void addGivenDamagePoint(Entity target, float countingValue) {
		Info targetInfo = this.getInfo(target);
		if(targetInfo != null) {
			targetInfo.givenDamagePoint += countingValue;
		}
	}

	public void addReceivedDamagePoint(Entity target, float countingValue) {
		Info targetInfo = this.getInfo(target);
		if(targetInfo != null) {
			targetInfo.receivedDamagePoint += countingValue;
		}
	}

	public void addGivenHealPoint(Entity target, float countingValue) {
		Info targetInfo = this.getInfo(target);
		if(targetInfo != null) {
			targetInfo.givenHealPoint += countingValue;
		}
	}
}
