/// <summary>
/// Twenty log categories numbered 0 to 19, followed by Max as 20.
/// </summary>
public enum eLogType
{
	SkillReserve,
	Skill_Projectile,
	CutScene,
	DataParsing,
	BuildInfo,
	Featured,
	System,
	TimeOver,
	SpecialDungeon,
	Mission,
	Trigger,
	Levelup,
	TableNotFound,
	Sound,
	Intro,
	WebProtocol,
	Channeling,
	CashIAP,
	LogNM,
	SDK,
	Max
}
