/*
 * Stores difficulty-tier attribute factors and per-role aggro multipliers as static values, each
 * kept in a CSecureFloat and reached through a float property whose getter and setter call its get
 * and set. Init overwrites every one of them: the base weight and factors from global content
 * values, the aggro values from local float values. Until Init runs, the aggro properties return
 * their constructor defaults and the factor properties return whatever a parameterless
 * CSecureFloat holds. Terminate does nothing, so values stay in place after it.
 */
using UnityEngine;
using TORRALOR;

public class EntityStatusHelper
{
	/// <summary>
	/// Plain static float, unlike the other values here; it is not held in a CSecureFloat, and Init
	/// does not set it.
	/// </summary>
	public static float ms_iBaseDamageWeight = 0.0f;
	
	/// <summary>
	/// Backing store for BaseWeight; Init fills it from the global attribute base factor.
	/// </summary>
	static private CSecureFloat hBaseWeight = new CSecureFloat();
	
	/// <summary>
	/// Upper and lower factor pairs for the Normal, Hard and VeryHard tiers, each filled by Init
	/// from its own global value.
	/// </summary>
	static private CSecureFloat hPropertyUpperFactorNormal = new CSecureFloat();
	static private CSecureFloat hPropertyLowerFactorNormal = new CSecureFloat();
	static private CSecureFloat hPropertyUpperFactorHard = new CSecureFloat();
	static private CSecureFloat hPropertyLowerFactorHard = new CSecureFloat();
	static private CSecureFloat hPropertyUpperFactorVeryHard = new CSecureFloat();
	static private CSecureFloat hPropertyLowerFactorVeryHard = new CSecureFloat();
	
	/// <summary>
	/// Starting values, returned only until Init replaces them with local values; for example
	/// AggroKnight reads 70 before Init and the loaded value after.
	/// </summary>
	static private CSecureFloat hAggroKnight = new CSecureFloat(70f);
	static private CSecureFloat hAggroArcher = new CSecureFloat(2f);
	static private CSecureFloat hAggroMage = new CSecureFloat(0.9f);
	static private CSecureFloat hAggroAttacker = new CSecureFloat(0.7f);
	static private CSecureFloat hAggroDefender = new CSecureFloat(1.5f);
	static private CSecureFloat hAggroRanger = new CSecureFloat(1f);
	static private CSecureFloat hAggroWizard = new CSecureFloat(0.8f);
	static private CSecureFloat hAggroHealer = new CSecureFloat(0.7f);


	/// <summary>
	/// Must run before these properties are read if the loaded values, not the defaults, are
	/// wanted; calling it again reloads every value and discards anything set since.
	/// </summary>
	public static void Init()
	{
		BaseWeight					= GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Attribute_Factor_Base);

		PropertyUpperFactorNormal	= GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Attribute_Factor_Upper_Normal);
		PropertyLowerFactorNormal	= GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Attribute_Factor_Lower_Normal);
		PropertyUpperFactorHard		= GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Attribute_Factor_Upper_Hard);
		PropertyLowerFactorHard		= GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Attribute_Factor_Lower_Hard);
		PropertyUpperFactorVeryHard	= GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Attribute_Factor_Upper_VeryHard);
		PropertyLowerFactorVeryHard = GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Attribute_Factor_Lower_VeryHard);
		
		AggroKnight		= LocalValueFloat.Get(LVKey.AggroKnight);
		AggroArcher		= LocalValueFloat.Get(LVKey.AggroArcher);
		AggroMage		= LocalValueFloat.Get(LVKey.AggroMage);
		AggroAttacker	= LocalValueFloat.Get(LVKey.AggroAttacker);
		AggroDefender	= LocalValueFloat.Get(LVKey.AggroDefender);
		AggroRanger		= LocalValueFloat.Get(LVKey.AggroRanger);
		AggroWizard		= LocalValueFloat.Get(LVKey.AggroWizard);
		AggroHealer		= LocalValueFloat.Get(LVKey.AggroHealer);
	}
	
	/// <summary>
	/// Intentionally empty; nothing is reset, so properties keep their last values.
	/// </summary>
	public static void Terminate()
	{
	}
	
	/// <summary>
	/// Every property below follows this pattern, so a value assigned from elsewhere stays until it
	/// is assigned again or Init reruns.
	/// </summary>
	static public float BaseWeight
	{
		get { return hBaseWeight.get(); }
		set { hBaseWeight.set(value); }
	}
	
	
	static public float PropertyUpperFactorNormal
	{
		get { return hPropertyUpperFactorNormal.get(); }
		set { hPropertyUpperFactorNormal.set(value); }
	}
	
	static public float PropertyLowerFactorNormal
	{
		get { return hPropertyLowerFactorNormal.get(); }
		set { hPropertyLowerFactorNormal.set(value); }
	}
	
	static public float PropertyUpperFactorHard
	{
		get { return hPropertyUpperFactorHard.get(); }
		set { hPropertyUpperFactorHard.set(value); }
	}
	
	static public float PropertyLowerFactorHard
	{
		get { return hPropertyLowerFactorHard.get(); }
		set { hPropertyLowerFactorHard.set(value); }
	}
	
	static public float PropertyUpperFactorVeryHard
	{
		get { return hPropertyUpperFactorVeryHard.get(); }
		set { hPropertyUpperFactorVeryHard.set(value); }
	}
	
	static public float PropertyLowerFactorVeryHard
	{
		get { return hPropertyLowerFactorVeryHard.get(); }
		set { hPropertyLowerFactorVeryHard.set(value); }
	}
	
	
	/// <summary>
	/// Aggro multipliers per role, backed by the fields above and replaced in Init.
	/// </summary>
	static public float AggroKnight
	{
		get { return hAggroKnight.get(); }
		set { hAggroKnight.set(value); }
	}
	
	static public float AggroArcher
	{
		get { return hAggroArcher.get(); }
		set { hAggroArcher.set(value); }
	}
	
	static public float AggroMage
	{
		get { return hAggroMage.get(); }
		set { hAggroMage.set(value); }
	}
	
	static public float AggroAttacker
	{
		get { return hAggroAttacker.get(); }
		set { hAggroAttacker.set(value); }
	}
	
	static public float AggroDefender
	{
		get { return hAggroDefender.get(); }
		set { hAggroDefender.set(value); }
	}
	
	static public float AggroRanger
	{
		get { return hAggroRanger.get(); }
		set { hAggroRanger.set(value); }
	}
	
	static public float AggroWizard
	{
		get { return hAggroWizard.get(); }
		set { hAggroWizard.set(value); }
	}
	
	static public float AggroHealer
	{
		get { return hAggroHealer.get(); }
		set { hAggroHealer.set(value); }
	}
};
