/// <summary>
/// One owned pet. CTownPetDirection matches its itemindex against the pet prefabs and names its
/// town copy with it.
/// </summary>
public class UserPet
{
	public string name = string.Empty;
	public string itemindex = string.Empty;
	public int maxstrength = 0;
	public int strength = 0;
	public UserPet(string name, string itemindex, int maxstrength, int strength)
	{
		this.name = name;
		this.itemindex = itemindex;
		this.maxstrength = maxstrength;
		this.strength = strength;
	}
}
