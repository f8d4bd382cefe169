/// <summary>
/// One owned weapon as CWeaponFrame lists it. Its itemindex is compared with the default weapon's
/// object name to find the equipped entry; the other fields are stored as given.
/// </summary>
public class UserWeapon
{
	public string name = string.Empty;
	public string itemindex = string.Empty;
	public int price = 0;
	public int maxstrength = 0;
	public int strength = 0;
	public int atk = 0;
	public int tableindex = 0;
	public UserWeapon(string name, string itemindex, int price, int maxstrength, int strength, int atk, int tableindex)
	{
		this.name = name;
		this.itemindex = itemindex;
		this.price = price;
		this.maxstrength = maxstrength;
		this.strength = strength;
		this.atk = atk;
		this.tableindex = tableindex;
	}
}
