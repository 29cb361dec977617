/// <summary>
/// Record of one guild shop entry, with its price in guild money and guild coin, an icon name, a
/// count and a package type.
/// </summary>
public class GuildShopData
{
	public uint id;

	public string name_id;

	public int item;

	public int guild_money;

	public int guild_coin;

	public string iconName;

	public int count;

	public GuildEnum.GuildShopPackageType package;

	/// <summary>
	/// Puts every field back to zero or an empty string and sets the package to DaggerAndAx.
	/// </summary>
	private void CashShopData()
	{
		this.id = 0u;
		this.name_id = string.Empty;
		this.item = 0;
		this.guild_money = 0;
		this.guild_coin = 0;
		this.iconName = string.Empty;
		this.count = 0;
		this.package = GuildEnum.GuildShopPackageType.DaggerAndAx;
	}
}
